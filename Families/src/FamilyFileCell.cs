/*
 * Defines a list cell for a family file that shows a logo, the display name and a forward arrow,
 * bound to LogoSource, DisplayName and FontAttributes of its FamilyFileInfo context. Its context
 * actions delete after a confirmation alert, rename, email, send, or toggle read-only for that
 * file. Each handler takes the bound item from its CommandParameter, finds the enclosing
 * FamilyFilesView and hands the work to it. When editing is not allowed, the read-only action is
 * removed on first binding.
 */
using Android.OS;
using Microsoft.AppCenter.Crashes;
using Plugin.Messaging;
using System;
using System.IO;
using Xamarin.Forms;

namespace Families {

	public class FamilyFileCell : ViewCell {

		FamilyFileInfo familyFileInfo;

		public FamilyFileCell () {
			StyleId = "Cell";

			var logoImage = new Xamarin.Forms.Image {
				Margin = new Thickness (0, 0, 3, 0),
				HeightRequest = 27,
				HorizontalOptions = LayoutOptions.Start
			};
			logoImage.SetBinding (Image.SourceProperty, "LogoSource");

			var nameLabel = new Label {
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness (0, 0, 5, 0),
				TextColor = Xamarin.Forms.Color.Black,
				FontSize = Device.GetNamedSize (NamedSize.Medium, typeof (Label)),
				LineBreakMode = LineBreakMode.TailTruncation
			};
			nameLabel.SetBinding (Label.TextProperty, "DisplayName");
			nameLabel.SetBinding (Label.FontAttributesProperty, "FontAttributes");
			nameLabel.AutomationId = "FamilyFile";

			var forwardImage = new Xamarin.Forms.Image {
				Source = ImageSource.FromFile ("forward.png"),
				HeightRequest = 12,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};

			var identityView = new Xamarin.Forms.StackLayout {
				Padding = new Thickness (10, 0, 10, 0),
				Children = {
					logoImage,
					nameLabel,
					forwardImage
				},
				Orientation = StackOrientation.Horizontal,
				Spacing = 0.0
			};

			View = identityView;

			var deleteMenu = new MenuItem { Text = SR.Get ("Delete"), IsDestructive = true };
			// Binding to "." passes the row's whole FamilyFileInfo as the parameter, so each
			// handler acts on the tapped row.
			deleteMenu.SetBinding (MenuItem.CommandParameterProperty, new Binding ("."));
			deleteMenu.Clicked += async (sender, e) => {
				var menuItem = (MenuItem)sender;
				familyFileInfo = (FamilyFileInfo) menuItem.CommandParameter;
				// The cast requires the cell to sit inside a FamilyFilesView page.
				var page = (FamilyFilesView)Util.GetContentPage (this);
				var action = await page.DisplayAlert (familyFileInfo.DisplayName, SR.Get ("Delete") + "?", SR.Get ("Yes"), SR.Get ("No"));
				// Nothing is deleted unless the user picks Yes.
				if (!action) return;
				page.DeleteFamilyFile (familyFileInfo);
			};
			ContextActions.Add (deleteMenu);

			var renameMenu = new MenuItem { Text = SR.Get ("Rename") };
			renameMenu.SetBinding (MenuItem.CommandParameterProperty, new Binding ("."));
			renameMenu.Clicked += async (sender, e) => {
				var menuItem = (MenuItem)sender;
				familyFileInfo = (FamilyFileInfo)menuItem.CommandParameter;
				var page = (FamilyFilesView)Util.GetContentPage (this);
				await page.RenameFamilyFile (familyFileInfo);
			};
			ContextActions.Add (renameMenu);

			var emailMenu = new MenuItem { Text = SR.Get ("EmailFile") + " ..." };
			emailMenu.SetBinding (MenuItem.CommandParameterProperty, new Binding ("."));
			emailMenu.Clicked += (sender, e) => {
				var menuItem = (MenuItem)sender;
				familyFileInfo = (FamilyFileInfo)menuItem.CommandParameter;
				var page = (FamilyFilesView)Util.GetContentPage (this);
				var pathname = familyFileInfo.Filename;
				var emailMessenger = CrossMessaging.Current.EmailMessenger;
				// Attaches the file at its path as a Java file to a message with a fixed subject;
				// devices that cannot send mail get an alert instead.
				if (emailMessenger.CanSendEmail) {
					var email = new EmailMessageBuilder ()
					   .Subject ("File from Families app")
					   .WithAttachment (new Java.IO.File (pathname))
					   .Build ();
					emailMessenger.SendEmail (email);
				} else {
					page.DisplayAlert("", SR.Get("CannotSendMail"), SR.Get("OK"));
				}
			};
			ContextActions.Add (emailMenu);

			var sendMenu = new MenuItem { Text = SR.Get ("SendFileTo") + " ..." };
			sendMenu.SetBinding (MenuItem.CommandParameterProperty, new Binding ("."));
			sendMenu.Clicked += (sender, e) => {
				var menuItem = (MenuItem)sender;
				familyFileInfo = (FamilyFileInfo)menuItem.CommandParameter;
				var page = (FamilyFilesView)Util.GetContentPage (this);
				var pathName = familyFileInfo.Filename;
				page.SendTo (pathName);
			};
			ContextActions.Add (sendMenu);

			var readonlyMenu = new MenuItem ();
			// The label is read from EnableText on the bound item rather than fixed.
			readonlyMenu.SetBinding (MenuItem.TextProperty, "EnableText");
			readonlyMenu.SetBinding (MenuItem.CommandParameterProperty, new Binding ("."));
			readonlyMenu.Clicked += (sender, e) => {
				var menuItem = (MenuItem)sender;
				familyFileInfo = (FamilyFileInfo)menuItem.CommandParameter;
				var page = (FamilyFilesView)Util.GetContentPage (this);
				page.ToggleReadonly (familyFileInfo);
			};
			// Added last, so OnBindingContextChanged can remove it with RemoveAt(Count - 1).
			ContextActions.Add (readonlyMenu);
		}

		protected override void OnBindingContextChanged () {
			base.OnBindingContextChanged ();
			// Runs only while familyFileInfo is null; once this or any menu handler has set it,
			// later binding changes skip the check.
			if (familyFileInfo == null) {
				familyFileInfo = (FamilyFileInfo) BindingContext;
				if (familyFileInfo != null) {
					if (!familyFileInfo.AllowEditing) {
						ContextActions.RemoveAt (ContextActions.Count - 1);
					}
				}
			}
		}
	}
}
