using Android.App;

namespace Families.Droid.Helpers
{
    internal static class ColumnNumberHelper
    {
        public static int GetColumnNumber(int? resourceId = null)
        {
            var resources = Application.Context.Resources;

            // Without an argument, the span count comes from a fixed integer resource id.
            var spanCount = resourceId.HasValue
                ? resources.GetInteger(resourceId.Value)
                : resources.GetInteger(2131230731);

            return spanCount;
        }
    }
}
