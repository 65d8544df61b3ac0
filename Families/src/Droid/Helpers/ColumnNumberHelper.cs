using Android.App;

namespace Families.Droid.Helpers
{
    internal static class ColumnNumberHelper
    {
        public static int GetColumnNumber(int? resourceId = null)
        {
            var resources = Application.Context.Resources;

            // Without an argument, the span count comes from the gallery_columns integer resource.
            var spanCount = resourceId.HasValue
                ? resources.GetInteger(resourceId.Value)
                : resources.GetInteger(Resource.Integer.gallery_columns);

            return spanCount;
        }
    }
}
