// Stand-in for MvvmCross 5's exception helpers (MvvmCross.Platform.Exceptions): an exception as long text.
using System;

namespace MvvmCross.Platform.Exceptions
{
    public static class MvxExceptionExtensions
    {
        /// <summary>The type, message and stack of the exception and of each inner one.</summary>
        public static string ToLongString(this Exception exception)
        {
            return exception == null ? string.Empty : exception.ToString();
        }
    }
}
