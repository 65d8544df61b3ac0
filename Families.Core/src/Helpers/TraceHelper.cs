/*
 * Writes trace and error log lines prefixed with the caller's runtime type name, resolving IMvxLog
 * from the container on every call.
 */
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;

namespace Families.Core.Helpers
{
    public static class TraceHelper
    {
        public static void ShowDiagnostic(object context, string message)
	    {
		    Mvx.Resolve<IMvxLog>().Trace($"{context.GetType().Name} : {message}");
	    }

		public static void ShowError(object context, string message)
		{
			Mvx.Resolve<IMvxLog>().Error($"{context.GetType().Name} : {message}");
		}
	}
}
