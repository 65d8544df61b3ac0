/*
 * Holds the payload for a custom dialog together with the callback the dialog runs when the user
 * acts. The dialog service builds one per dialog, sets OnAction to complete its waiting task, and
 * hands it to the fragment.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Families.Core.Models;
using Families.Core.Services.Dialog;
using Families.Core.ViewModels;
using Families.Droid.Views;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.Navigation;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.Design;

namespace Families.Droid.Services
{
    internal class DialogConfiguration<T> where T : class
    {
        public DialogConfiguration(T payload)
        {
            _payload = payload;
        }

        /// <summary>
        /// Set after construction by the dialog service; left null, the dialog has nothing to call.
        /// </summary>
        public Action<T> OnAction { get; set; }
        public readonly T _payload;
    }
}
