/*
 * A content page that raises its Popped event when BeingPopped is called, and lets subclasses hook
 * OnPopped.
 */
using System;
using Xamarin.Forms;

namespace Families
{
    public class TrackedContentPage : ContentPage, ITrackedPage
    {
        public event EventHandler Popped;

        protected virtual void OnPopped()
        {
            Popped?.Invoke(this, EventArgs.Empty);
        }

        public void BeingPopped()
        {
            OnPopped();
        }
    }
}
