/*
 * Gesture-aware button subclass with no added members or behaviour.
 */
using MR.Gestures;
using Xamarin.Forms;

namespace Families
{
    public class CustomPopupButton : MR.Gestures.Button
    {
        public CustomPopupButton()
        {
        }

    }
}
