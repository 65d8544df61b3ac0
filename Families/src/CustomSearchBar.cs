/*
 * Extends SearchBar with a bindable Keyboard property, which here only stores its value through
 * KeyboardProperty.
 */
using Xamarin.Forms;

namespace Families
{
	public class CustomSearchBar: SearchBar
	{
		/// <summary>
		/// Registered under the name "Keyboard" with no default value, so it reads null until set.
		/// </summary>
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create("Keyboard", typeof(Keyboard), typeof(CustomSearchBar));

		public Keyboard Keyboard
		{
			get { return (Keyboard)GetValue(KeyboardProperty); }
			set { SetValue(KeyboardProperty, value); }
		}

		public CustomSearchBar()
		{
		}
	}
}
