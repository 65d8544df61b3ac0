using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Families.Droid
{
    /// <summary>
    /// The photo app's Android application. It keeps the application's context for the code that runs
    /// outside an activity: notifications, the upload service and the push service.
    /// </summary>
    [Application]
    public class FamiliesApplication : Application
    {
        public FamiliesApplication(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public static Context AppContext { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            AppContext = ApplicationContext;
        }
    }
}
