/*
 * Base page for the app's Xamarin.Forms screens that gives them shared navigation, orientation
 * handling, person-linking logic and builders for editable table cells. Pages open other pages
 * through PushPageAsync, which refuses to stack a second page of the same type as the one on top,
 * except for EventView and StoryView. OnAppearing and OnDisappearing save the navigation context
 * and subscribe or unsubscribe to orientation messages that call the Layout hook. The add and link
 * methods open an edit or search page and, in its completion callback, call IntegratePerson, which
 * writes the person into AppContext.CurrentCouple or a parents' marriage through AppContext.DB and
 * then marks AppContext.DataValid false. The cell builders add a LabelValueCell at a remembered
 * index and, after an edit, swap in a new cell at that index whose tap handler is wired to the
 * same editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using DeviceOrientation.Forms.Plugin.Abstractions;
using Families.Data;
using Families.Droid;
using Java.IO;

namespace Families {
	public class FamiliesContentPage : ContentPage {
		/// <summary>
		/// Set to true when the Help item opens its modal page; nothing in this class sets it back
		/// to false.
		/// </summary>
		internal bool viewingHelp = false;
		/// <summary>
		/// Orientation recorded when this page last pushed another page; OnAppearing compares it
		/// with the current orientation on return.
		/// </summary>
		internal bool landscape = false;

		/// <summary>
		/// Optional bar that subclasses may assign; when it is set, its height is recalculated on
		/// every size allocation.
		/// </summary>
		protected StackLayout toolbar = null;

		/// <summary>
		/// Convenience overload that always animates the push.
		/// </summary>
		public async Task PushPageAsync (ContentPage page) {
			await PushPageAsync(page, true);
		}

		public async Task PushPageAsync (ContentPage page, bool animated) {
			// Because && binds tighter than ||, the push is skipped when the stack is empty, or
			// when the top page has the same type as the new page and that type is neither
			// EventView nor StoryView. For example, pushing a FamilyView over a FamilyView does
			// nothing, while an EventView over an EventView is pushed.
			if (Navigation.NavigationStack.Count == 0 || Navigation.NavigationStack.Last().GetType() == page.GetType () && page.GetType() != typeof(EventView) && page.GetType() != typeof(StoryView)) {
				await Task.CompletedTask;
				return;
			}
			// Records the orientation before leaving, so that OnAppearing can tell whether it
			// changed while this page was covered.
			landscape = Util.IsLandscape(this);
			await Navigation.PushAsync(page, animated);
		}

		/// <summary>
		/// Hook for subclasses to rebuild their content; the base version does nothing. It is
		/// called on orientation messages and when a notched device returns to this page in a
		/// different orientation.
		/// </summary>
		public virtual void Layout () {
		}

		protected override void OnAppearing () {
			base.OnAppearing ();
			// The context is saved both on appearing and on disappearing, so it reflects the
			// latest page transition.
			AppContext.SaveNavigationContext(this);
			// The subscription is keyed on this page, so the Unsubscribe in OnDisappearing removes
			// only this page's handler and only visible pages react to rotation.
			MessagingCenter.Subscribe<DeviceOrientationChangeMessage> (
				this, DeviceOrientationChangeMessage.MessageId, message => {
					// SyncView, TopView and GeoLocationView are left out of relayout on rotation.
					if (!(this is SyncView) && !(this is TopView) && !(this is GeoLocationView)) {
						Layout ();
					}
				}, null);
			// While the page was hidden it had no subscription, so a rotation could have been
			// missed. On notched devices the layout is rebuilt if the current orientation differs
			// from the one stored at the last push.
			if (Util.HasNotch() && landscape != Util.IsLandscape(this)) {
				Layout();
			}
		}
		
		protected override void OnDisappearing () {
			base.OnDisappearing ();
			AppContext.SaveNavigationContext(this);
			MessagingCenter.Unsubscribe<DeviceOrientationChangeMessage> (
				this, DeviceOrientationChangeMessage.MessageId);
		}

        /// <summary>
        /// Runs on every size change, including rotation, so the toolbar height follows the current
        /// orientation.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);
            if (toolbar != null) {
                toolbar.HeightRequest = Util.GetToolbarHeight(this);
			}
        }

		/// <summary>
		/// Instantiates the page type held in AppContext.ViewType through its parameterless
		/// constructor, falling back to FamilyView when no type is set. With replace true this page
		/// is removed from the stack after the push, so Back skips it. The method is async void, so
		/// callers cannot await it.
		/// </summary>
		public async void DisplayView (bool replace) {
			if (AppContext.ViewType == null) {
				AppContext.ViewType = typeof (FamilyView);
			}
			TraceIt.WriteLine("ViewType = " + AppContext.ViewType.ToString());
			ContentPage page = (ContentPage)Activator.CreateInstance (AppContext.ViewType);
			await PushPageAsync (page);
			if (replace) {
				Navigation.RemovePage(this);
			}
		}

		public void AddHelp (string title) {
			// The item goes to the Secondary (overflow) menu. It opens HelpView for the given
			// title modally inside its own NavigationPage tinted with the configured toolbar
			// color, and shows an alert if anything in that step throws.
			ToolbarItem toolbarItem = new ToolbarItem("Help", "help.png", async () => {
				try {
					viewingHelp = true;
					NavigationPage helpPage = new NavigationPage(new HelpView(title)) {BarBackgroundColor = Util.ColorFromInt(AppContext.AppSettings.ToolbarColor)};
					await Navigation.PushModalAsync(helpPage);
				}
				catch (Exception ex) {
					await DisplayAlert("", "Help not available for " + title, SR.Get ("OK"));
				}
			});
			toolbarItem.Order = ToolbarItemOrder.Secondary;
			ToolbarItems.Add (toolbarItem);
		}

		/// <summary>
		/// Hands a local file to another Android app through an ACTION_SEND intent with a file Uri
		/// and a generic binary MIME type, using MainActivity.Instance to start it.
		/// </summary>
		public void SendTo (string filename) {
			try {
				Intent mailIntent = new Intent (Intent.ActionSend);
				mailIntent.SetType ("application/octet-stream");
				mailIntent.PutExtra (Intent.ExtraStream, Android.Net.Uri.FromFile (new Java.IO.File (filename)));
				// If no installed activity can handle the intent, a not-supported alert is shown
				// instead of starting it.
				if (MainActivity.Instance.PackageManager.QueryIntentActivities(mailIntent, PackageInfoFlags.MatchDefaultOnly).Count == 0) {
					DisplayAlert(SR.Get("FileTypeNotSupported"), SR.Get("NoApplicationForFileType"), SR.Get("OK"));
					return;
				}
				if (mailIntent != null) {
					MainActivity.Instance.StartActivity (mailIntent);
				}
			}
			catch (Exception ex) {
				// Any exception while building or starting the intent is reported as an alert with
				// its message.
				DisplayAlert(SR.Get ("Error"), ex.Message, SR.Get ("OK"));
			}
		}

		/// <summary>
		/// Starts from the database's default person, sets ID to 0, copies IDAR into IDIR and
		/// zeroes IDAR, and clears the text fields so none of the defaults carry over. It then
		/// opens PersonEditView; the record is only stored when that view invokes its callback.
		/// </summary>
		public async void AddNewPerson (Data.Person.Action action, Data.Person relatedPerson, UpdateView updateView) {
			Data.Person person = AppContext.DB.GetDefaultPerson ();
			person.ID = 0;
			person.IDIR = person.IDAR;
			person.IDAR = 0;
			person.GivenName = "";
			person.Surname = "";
			person.Prefix = "";
			person.Title = "";
			person.Notes = "";
			person.Medical = "";
			person.ReferencesX = "";
			// Chooses the gender from the action. Only fathers inherit the related person's
			// surname; mothers keep the cleared surname. Actions not listed keep the default
			// person's gender.
			switch (action) {
				case Data.Person.Action.AddHusband:
					person.Gender = (byte)Families.Data.Person.GenderType.Male;
					break;
				case Data.Person.Action.AddWife:
					person.Gender = (byte)Families.Data.Person.GenderType.Female;
					break;
				case Data.Person.Action.AddFatherToHusband:
					person.Gender = (byte)Families.Data.Person.GenderType.Male;
					person.Surname = relatedPerson.Surname;
					break;
				case Data.Person.Action.AddFatherToWife:
					person.Gender = (byte)Families.Data.Person.GenderType.Male;
					person.Surname = relatedPerson.Surname;
					break;
				case Data.Person.Action.AddMotherToHusband:
					person.Gender = (byte)Families.Data.Person.GenderType.Female;
					break;
				case Data.Person.Action.AddMotherToWife:
					person.Gender = (byte)Families.Data.Person.GenderType.Female;
					break;
				case Data.Person.Action.AddUnlinked:
					person.Gender = (byte)Families.Data.Person.GenderType.Unknown;
					break;
			}
			Data.Person newPerson = null;
			// The await covers only the push. The callback runs later, when the editor reports the
			// edited person: AddPerson stores it, IntegratePerson links it, and updateView
			// refreshes the caller.
			await PushPageAsync (new PersonEditView (person, action, (o, a) => {
				newPerson = AppContext.DB.AddPerson ((Data.Person)o);
				IntegratePerson (newPerson, relatedPerson, action);
				updateView ();
		}));
		}

		public async void LinkExistingPerson (Data.Person.Action action, Data.Person relatedPerson, UpdateView updateView) {
			// Only databases with LegacyVersion 8 or lower narrow the search by sex: Female for
			// wife and mother actions, Male for every other action, AddUnlinked included. Newer
			// databases list everyone.
			Database.PersonFilter filter = Database.PersonFilter.All;
			if (AppContext.DB.LegacyVersion <= 8) {
				if (action == Data.Person.Action.AddMotherToHusband || action == Data.Person.Action.AddMotherToWife ||
				    action == Data.Person.Action.AddWife) {
					filter = Database.PersonFilter.Female;
				} else {
					filter = Database.PersonFilter.Male;
				}
			}
			// The calling page's type is passed along with the filter. The chosen person is linked
			// in the selection callback, not when the push completes.
			await PushPageAsync (new SurnameIndexView (filter, null, GetType (), person => {
				IntegratePerson (person, relatedPerson, action);
				updateView ();
			}));
		}

		public async void AddNewChild (Data.Person.Action action, int idmr, UpdateView updateView) {
			// AddDaughter gives Female and every other action gives Male.
			Families.Data.Person.GenderType gender = action == Data.Person.Action.AddDaughter ? Families.Data.Person.GenderType.Female : Families.Data.Person.GenderType.Male;
			
			Data.Person person = AppContext.DB.GetDefaultPerson ();
			person.ID = 0;
			person.IDIR = person.IDAR;
			person.IDAR = 0;
			// Requires AppContext.CurrentCouple to be non-null. If the couple has no marriage yet,
			// IDMR is 0 here and IntegratePerson fills in the new marriage's ID later.
			person.IDMRParents = AppContext.CurrentCouple.IDMR;
			person.Gender = (byte)gender;
			person.GivenName = "";
			// The child takes the husband's surname only when the couple has a husband (IDIRHusb >
			// 0).
			person.Surname = AppContext.CurrentCouple.IDIRHusb > 0 ? AppContext.CurrentCouple.HusbSurname : "";
			person.Prefix = "";
			person.Title = "";
			person.Notes = "";
			person.Medical = "";
			person.ReferencesX = "";
			await PushPageAsync (new PersonEditView (person, action, (o, a) => {
				Data.Person newPerson = AppContext.DB.AddPerson ((Data.Person)o);
				// Always integrates as AddChild whatever the requested action, which takes the
				// same branch as AddSon and AddDaughter.
				IntegratePerson (newPerson, null, Data.Person.Action.AddChild);
				updateView ();
			}));
		}

		public async void LinkExistingChild (Data.Person.Action action, int idmr, UpdateView updateView) {
			// Unlike LinkExistingPerson, the search is always filtered by sex: Female for
			// AddDaughter, Male otherwise.
			Database.PersonFilter filter = action == Data.Person.Action.AddDaughter ? Database.PersonFilter.Female : Database.PersonFilter.Male;
			await PushPageAsync (new SurnameIndexView (filter, null, GetType (), person => {
				IntegratePerson (person, null, action);
				updateView ();
			}));
		}

		/// <summary>
		/// Writes the new or chosen person into the family structure according to the action. It
		/// updates the database and the AppContext couple, creating a marriage record when needed.
		/// An empty couple is created first if none is current.
		/// </summary>
		private void IntegratePerson (Data.Person person, Data.Person relatedPerson, Data.Person.Action action) {
			Database database = AppContext.DB;
			if (AppContext.CurrentCouple == null) AppContext.CurrentCouple = new Data.Couple ();

			switch (action) {
				case Data.Person.Action.AddHusband:
					Data.Person husband = person;
					// Read before the husband fields are overwritten: a non-zero value means the
					// wife already had a husband in this couple, so a separate marriage record is
					// created instead of changing the old one.
					bool hasMultipleMar = AppContext.CurrentCouple.IDIRHusb != 0;
					AppContext.CurrentCouple.IDIRHusb = person.IDIR;
					AppContext.CurrentCouple.HusbGivenName = person.GivenName;
					AppContext.CurrentCouple.HusbSurname = person.Surname;
					if (AppContext.CurrentCouple.IDIRWife != 0) {
						Data.Person wife = database.GetPerson (AppContext.CurrentCouple.IDIRWife);
						// A new marriage record is needed when the couple has none yet (IDMR 0) or
						// when the husband is being replaced.
						if (AppContext.CurrentCouple.IDMR == 0 || hasMultipleMar) {
							Data.Couple marriage = database.GetDefaultMarriage ();
							CopyCouple(marriage);
							if (hasMultipleMar) {
								List<Data.Couple> marriages = database.GetMarriages(wife);
								foreach (Data.Couple couple in marriages) {
									// Sets the new marriage's WifeOrder one past the highest
									// existing order at or above the default. For example, with a
									// default of 1 and the wife's marriages at orders 1 and 2, the
									// result is 3.
									if (couple.WifeOrder >= marriage.WifeOrder) {
										marriage.WifeOrder = couple.WifeOrder + 1;
									}
								}
							}
							AppContext.UpdateCurrentCouple (database.AddMarriage (marriage), marriage.IDIRHusb);
						}
						// A spouse without a preferred marriage gets this one, and the couple's
						// flag for that spouse is set to 1.
						if (husband.IDMRPref == 0) {
							AppContext.CurrentCouple.HusbPrefMar = 1;
							husband.IDMRPref = AppContext.CurrentCouple.IDMR;
						}
						if (wife.IDMRPref == 0) {
							AppContext.CurrentCouple.WifePrefMar = 1;
							wife.IDMRPref = AppContext.CurrentCouple.IDMR;
						}
						// The marriage is saved before both persons, so their IDMRPref values
						// point at the couple's current IDMR.
						database.UpdateMarriage (AppContext.CurrentCouple);
						database.UpdatePerson (husband);
						database.UpdatePerson (wife);
					}
					AppContext.SetCurrentCouple (AppContext.CurrentCouple);
					// Marks the cached data as out of date after the change.
					AppContext.DataValid = false;
					break;
				case Data.Person.Action.AddWife:
					Data.Person wife2 = person;
					// Mirrors the husband branch for a wife, with the same meaning for the flag.
					bool hasMultipleMar2 = AppContext.CurrentCouple.IDIRWife != 0;
					AppContext.CurrentCouple.IDIRWife = wife2.IDIR;
					AppContext.CurrentCouple.WifeGivenName = wife2.GivenName;
					AppContext.CurrentCouple.WifeSurname = wife2.Surname;
					if (AppContext.CurrentCouple.IDIRHusb != 0) {
						Data.Person husband2 = database.GetPerson (AppContext.CurrentCouple.IDIRHusb);
						// A husband of unknown gender is set to Male once he has a wife.
						if (husband2.Gender == (byte)Families.Data.Person.GenderType.Unknown) {
							husband2.Gender = (byte)Families.Data.Person.GenderType.Male;
						}
						if (AppContext.CurrentCouple.IDMR == 0 || hasMultipleMar2) {
							Data.Couple marriage = database.GetDefaultMarriage ();
							CopyCouple(marriage);
							if (hasMultipleMar2) {
								List<Data.Couple> marriages = database.GetMarriages(husband2);
								foreach (Data.Couple couple in marriages) {
									// Same numbering as for the wife, but on HusbOrder across the
									// husband's marriages.
									if (couple.HusbOrder >= marriage.HusbOrder) {
										marriage.HusbOrder = couple.HusbOrder + 1;
									}
								}
							}
							marriage = database.AddMarriage (marriage);
							// Unlike the husband branch, this uses the single-argument overload
							// with the stored marriage.
							AppContext.UpdateCurrentCouple (marriage);
						}
						if (husband2.IDMRPref == 0) {
							AppContext.CurrentCouple.HusbPrefMar = 1;
							husband2.IDMRPref = AppContext.CurrentCouple.IDMR;
						}
						if (wife2.IDMRPref == 0) {
							AppContext.CurrentCouple.WifePrefMar = 1;
							wife2.IDMRPref = AppContext.CurrentCouple.IDMR;
						}
						database.UpdateMarriage (AppContext.CurrentCouple);
						// Both spouses are marked as married before they are saved.
						husband2.NeverMarried = 0;
						wife2.NeverMarried = 0;
						database.UpdatePerson (husband2);
						database.UpdatePerson (wife2);
					}
					AppContext.SetCurrentCouple (AppContext.CurrentCouple);
					AppContext.DataValid = false;
					break;
				case Data.Person.Action.AddFatherToHusband:
					Data.Person son = relatedPerson;
					// If the child already has a parents' marriage, the father is added to it.
					// Otherwise a new marriage is built with him as husband and the child is
					// attached to it as a child.
					if (son.IDMRParents > 0) {
						database.AddPersonToMarriage(son.IDMRParents, person.IDIR);
					} else {
						Data.Couple marriage = database.GetDefaultMarriage ();
						marriage.IDIRHusb = person.IDIR;
						marriage.HusbGivenName = person.GivenName;
						marriage.HusbSurname = person.Surname;
						if (person.IDMRPref == 0) {
							marriage.HusbPrefMar = 1;
							person.IDMRPref = marriage.IDMR;
							database.UpdatePerson(person);
						}
						if (person.NeverMarried == 1) {
							person.NeverMarried = 0;
							database.UpdatePerson(person);
						}
						database.AddMarriage (marriage);
						son.IDMRParents = marriage.IDMR;
						database.UpdatePerson(son);
						List<Child> children;
						// The number of existing children becomes the new child's position. The
						// last argument is 1 only when there are none. For example, with no
						// siblings the call passes 0 and 1; with two siblings it passes 2 and 0.
						List<Data.Person> siblings = database.GetChildren(son.IDMRParents, out children);
						database.AddChild (son.IDIR, son.IDMRParents, siblings.Count, siblings.Count == 0 ? 1 : 0);
					}
					break;
				case Data.Person.Action.AddMotherToHusband:
					// Same as the father case, but the new person fills the wife side of the
					// parents' marriage.
					Data.Person son2 = relatedPerson;
					if (son2.IDMRParents > 0) {
						database.AddPersonToMarriage(son2.IDMRParents, person.IDIR);
					} else {
						Data.Couple marriage = database.GetDefaultMarriage ();
						marriage.IDIRWife = person.IDIR;
						marriage.WifeGivenName = person.GivenName;
						marriage.WifeSurname = person.Surname;
						if (person.IDMRPref == 0) {
							marriage.WifePrefMar = 1;
							person.IDMRPref = marriage.IDMR;
							database.UpdatePerson(person);
						}
						if (person.NeverMarried == 1) {
							person.NeverMarried = 0;
							database.UpdatePerson(person);
						}
						database.AddMarriage (marriage);
						son2.IDMRParents = marriage.IDMR;
						database.UpdatePerson(son2);
						List<Child> children;
						List<Data.Person> siblings = database.GetChildren(son2.IDMRParents, out children);
						database.AddChild (son2.IDIR, son2.IDMRParents, siblings.Count, siblings.Count == 0 ? 1 : 0);
					}
					break;
				case Data.Person.Action.AddFatherToWife:
					// Same steps as for the husband's father, applied to the wife as the child.
					Data.Person daughter = relatedPerson;
					if (daughter.IDMRParents > 0) {
						database.AddPersonToMarriage(daughter.IDMRParents, person.IDIR);
					} else {
						Data.Couple marriage = database.GetDefaultMarriage ();
						marriage.IDIRHusb = person.IDIR;
						marriage.HusbGivenName = person.GivenName;
						marriage.HusbSurname = person.Surname;
						if (person.IDMRPref == 0) {
							marriage.HusbPrefMar = 1;
							person.IDMRPref = marriage.IDMR;
							database.UpdatePerson(person);
						}
						if (person.NeverMarried == 1) {
							person.NeverMarried = 0;
							database.UpdatePerson(person);
						}
						database.AddMarriage (marriage);
						daughter.IDMRParents = marriage.IDMR;
						database.UpdatePerson(daughter);
						List<Child> children;
						List<Data.Person> siblings = database.GetChildren(daughter.IDMRParents, out children);
						database.AddChild (daughter.IDIR, daughter.IDMRParents, siblings.Count, siblings.Count == 0 ? 1 : 0);
					}
					break;
				case Data.Person.Action.AddMotherToWife:
					// Same steps as for the husband's mother, applied to the wife as the child.
					Data.Person daughter2 = relatedPerson;
					if (daughter2.IDMRParents > 0) {
						database.AddPersonToMarriage(daughter2.IDMRParents, person.IDIR);
					} else {
						Data.Couple marriage = database.GetDefaultMarriage ();
						marriage.IDIRWife = person.IDIR;
						marriage.WifeGivenName = person.GivenName;
						marriage.WifeSurname = person.Surname;
						if (person.IDMRPref == 0) {
							marriage.WifePrefMar = 1;
							person.IDMRPref = marriage.IDMR;
							database.UpdatePerson(person);
						}
						if (person.NeverMarried == 1) {
							person.NeverMarried = 0;
							database.UpdatePerson(person);
						}
						database.AddMarriage (marriage);
						daughter2.IDMRParents = marriage.IDMR;
						database.UpdatePerson(daughter2);
						List<Child> children;
						List<Data.Person> siblings = database.GetChildren(daughter2.IDMRParents, out children);
						database.AddChild (daughter2.IDIR, daughter2.IDMRParents, siblings.Count, siblings.Count == 0 ? 1 : 0);
					}
					break;
				case Data.Person.Action.AddChild:
				case Data.Person.Action.AddSon:
				case Data.Person.Action.AddDaughter:
					// A couple with no marriage record gets one before the child can be attached.
					// It copies both spouses' IDs, names and preference flags, and sets the
					// preferred marriage of any spouse who has none.
					if (AppContext.CurrentCouple.IDMR == 0) {
						Data.Couple marriage = database.GetDefaultMarriage ();
						marriage.IDIRHusb = AppContext.CurrentCouple.IDIRHusb;
						marriage.HusbGivenName = AppContext.CurrentCouple.HusbGivenName;
						marriage.HusbSurname = AppContext.CurrentCouple.HusbSurname;
						marriage.HusbPrefMar = AppContext.CurrentCouple.HusbPrefMar;
						marriage.IDIRWife = AppContext.CurrentCouple.IDIRWife;
						marriage.WifeGivenName = AppContext.CurrentCouple.WifeGivenName;
						marriage.WifeSurname = AppContext.CurrentCouple.WifeSurname;
						marriage.WifePrefMar = AppContext.CurrentCouple.WifePrefMar;
						if (marriage.IDIRHusb != 0) {
							Data.Person husband3 = database.GetPerson (marriage.IDIRHusb);
							if (husband3.IDMRPref == 0) {
								marriage.HusbPrefMar = 1;
								husband3.IDMRPref = marriage.IDMR;
								database.UpdatePerson (husband3);
							}
						}
						if (marriage.IDIRWife != 0) {
							Data.Person wife = database.GetPerson (marriage.IDIRWife);
							if (wife.IDMRPref == 0) {
								marriage.WifePrefMar = 1;
								wife.IDMRPref = marriage.IDMR;
								database.UpdatePerson (wife);
							}
						}
						AppContext.UpdateCurrentCouple (database.AddMarriage (marriage), marriage.IDIRHusb);
					}
					// A linked existing person keeps their current parents. A new child created
					// while IDMR was 0 gets the marriage created above.
					if (person.IDMRParents == 0) {
						person.IDMRParents = AppContext.CurrentCouple.IDMR;
						database.UpdatePerson (person);
					}
					List<Child> children2;
					// As in the parent cases, the child is appended after the existing siblings
					// and flagged with 1 only when it is the first.
					List<Data.Person> siblings2 = database.GetChildren (AppContext.CurrentCouple.IDMR, out children2);
					database.AddChild (person.IDIR, AppContext.CurrentCouple.IDMR, siblings2.Count, siblings2.Count == 0 ? 1 : 0);
					AppContext.DataValid = false;
					break;
				case Data.Person.Action.AddUnlinked:
					// An unlinked person is only made current; no marriage or child link is
					// created.
					AppContext.UpdateCurrentCouple (person);
					AppContext.DataValid = false;
					break;
			}
		}

		/// <summary>
		/// Copies only the spouses' IDs and names from the current couple. Orders and preference
		/// flags keep the values from the default marriage passed in.
		/// </summary>
		private void CopyCouple (Data.Couple couple) {
			couple.IDIRHusb = AppContext.CurrentCouple.IDIRHusb;
			couple.HusbGivenName = AppContext.CurrentCouple.HusbGivenName;
			couple.HusbSurname = AppContext.CurrentCouple.HusbSurname;
			couple.IDIRWife = AppContext.CurrentCouple.IDIRWife;
			couple.WifeGivenName = AppContext.CurrentCouple.WifeGivenName;
			couple.WifeSurname = AppContext.CurrentCouple.WifeSurname;
		}

		/// <summary>
		/// Stores a photo as an image for the given id and type, picking from the gallery or taking
		/// one with the front camera. Returns the media file, or null when cancelled, when
		/// permission is denied or when an exception occurs.
		/// </summary>
		public async Task<MediaFile> AddPicture (int id, Database.MediaIdType idType, int picOrder, int index, CallbackDelegate callback) {
			// Captured before any await, while still on the UI context, so the camera continuation
			// can show alerts and set mediaFile there.
			TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext ();
			MediaFile mediaFile = null;
			bool choose = false;

			// Without a usable camera the user is not asked and the gallery is used directly.
			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) {
				choose = true;
			} else {
				string[] buttons = {SR.Get("ChoosePhoto"), SR.Get("TakePhoto")};
				string result = await DisplayActionSheet(SR.Get("AddNewPicture"), SR.Get("Cancel"), null, buttons);
				if (result == SR.Get ("ChoosePhoto")) {
					choose = true;
				} else if (result == SR.Get ("TakePhoto")) {
					
				} else {
					// Cancel or dismissing the sheet returns any result other than the two
					// buttons, which ends here with null.
					return null;
				}
			}
			
			// Yields once to the current context before any permission or media UI is started.
			await Task.Yield();

			try {
				if (choose) {
					// Photo library access is requested only when it is not already granted; a
					// refusal shows an alert and returns null.
					if (await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Photos) != PermissionStatus.Granted) {
						Dictionary<Plugin.Permissions.Abstractions.Permission, PermissionStatus> results = await CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Photos);
						if (results[Plugin.Permissions.Abstractions.Permission.Photos] != PermissionStatus.Granted) {
							await DisplayAlert("", "Require permission to access the photo library", SR.Get ("OK"));
							return null;
						}
					}

					if (CrossMedia.Current.IsPickPhotoSupported) {
						// Picked photos are requested at Medium size.
						mediaFile = await CrossMedia.Current.PickPhotoAsync (new PickMediaOptions {
							PhotoSize = PhotoSize.Medium
						});
					}
				} else {
					// Awaiting the ContinueWith task waits until the continuation has run, so
					// mediaFile is set before the check below.
					await CrossMedia.Current.TakePhotoAsync (new StoreCameraMediaOptions {
						DefaultCamera = CameraDevice.Front
					}).ContinueWith(t => {
						if (t.IsFaulted) {
							// Task.Exception is an AggregateException, so the camera's own error
							// is its InnerException.
							DisplayAlert (null, t.Exception.InnerException.Message, SR.Get ("OK"));
						}
						else if (t.IsCanceled) {
						} else {
							mediaFile = t.Result;
						}
					}, scheduler);
				}
			} catch (Exception ex) {
			}
			if (mediaFile != null) {
				// The file's stream is stored at the given picture order, and the optional
				// callback is invoked after it is saved.
				AppContext.DB.AddImage (mediaFile.GetStream (), id, idType, picOrder);
				if (callback != null) {
					callback ();
				}
			}
			return mediaFile;
		}

		private async void GetDropboxImage (int id, Database.MediaIdType idType, int picOrder, CallbackDelegate callback) {
			// Builds a Dropbox client from the stored access token. If a login is needed, it
			// pushes DropboxLoginPage and waits until that page is popped.
			DropboxManager manager = new DropboxManager(AppContext.AppName, "YOUR_DROPBOX_APP_KEY", AppContext.AppSettings.DropboxAccessToken);
			manager.LoginAsync = async (uri, oAuth2State) => {
				DropboxLoginPage logPage = new DropboxLoginPage (manager, oAuth2State, uri);
				await Navigation.PushAsync (logPage);
				// The completion source turns the page's Popped event into an awaitable result.
				// TrySetResult ignores any later pops.
				TaskCompletionSource<string> completion = new TaskCompletionSource<string> ();
				logPage.Popped += (sender, ea) => {
					// The token returned by the page is written to settings before the login task
					// completes.
					AppContext.AppSettings.DropboxAccessToken = logPage.AccessToken;
					Settings.Write (AppContext.AppSettings);
					completion.TrySetResult (logPage.AccessToken);
				};
				return await completion.Task;
			};
			if (await manager.SetupClientAsync ()) {
				// Once the client is set up, the user browses the /Families folder. The chosen
				// file's stream is stored as an image the same way as in AddPicture.
				await PushPageAsync (new DropboxListView (
					SR.Get ("ChoosePhotoFromDropbox"), 
					"/Families",
					stream => {
					AppContext.DB.AddImage (stream, id, idType, picOrder);
					if (callback != null) {
						callback ();
					}
				}));
			}
		}

		/// <summary>
		/// Adds a one-line value cell and returns it. When editable, a tap opens an EntryPopup that
		/// updates the cell, the caller and the captured value.
		/// </summary>
		public LabelValueCell AddLabelValueEntry (TableSection tableSection, string heading, string value, EntryPopup.EditType editType,
			int minLength, int maxLength, CapitalizationType capitalization, bool canEdit, UpdateTextDelegate update) {
			LabelValueCell cell = new LabelValueCell (this, heading, value, 0, canEdit);
			if (canEdit) {
				cell.Tapped += async (a, c) => {
					EntryPopup popup = new EntryPopup (heading, value, editType, minLength, maxLength, capitalization, (text, action) => {
						cell.SetText ((string)text);
						update ((string)text);
						// Assigning the captured parameter updates the variable shared with the
						// Tapped handler, so the next popup starts from the edited text.
						value = (string)text;
					});
					await Navigation.PushPopupAsync (popup);
				};
			}
			tableSection.Add (cell);
			return cell;
		}

		/// <summary>
		/// Date version: the cell and the popup show the formatted date. Both values from the popup
		/// go to the caller, and the raw date is kept for the next edit.
		/// </summary>
		public void AddLabelValueDateEntry (TableSection tableSection, string heading, string value, int minLength, int maxLength, bool canEdit,
			UpdateDelegate update) {
			LabelValueCell cell = new LabelValueCell (this, heading, Date.FormatDate (value, false), 0, canEdit);
			if (canEdit) {
				cell.Tapped += async (a, c) => {
					EntryPopup popup = new EntryPopup (heading, Date.FormatDate (value, false), EntryPopup.EditType.Date, minLength, maxLength,
						(dateD, dateSD) => {
							cell.SetText (Date.FormatDate ((string)dateD, false));
							update (dateD, dateSD);
							value = (string)dateD;
						});
					await Navigation.PushPopupAsync (popup);
				};
			}
			tableSection.Add (cell);
		}

		public void AddLabelValueEditor (TableSection tableSection, string heading, string value, bool web, int minLength, int maxLength, CapitalizationType capitalization,
			bool canEdit, UpdateDelegate update) {
			// The count taken before Add is the cell's position. Later swaps reinsert at this
			// index, which stays correct only if no rows are inserted or removed before it.
			int index = tableSection.Count;
			// HTML is stripped for display; the full value is still what the editor receives.
			LabelValueCell cell = new LabelValueCell (this, heading, Util.StripHtml(value), 0, canEdit);
			if (canEdit) {
				cell.Tapped += (a, c) => {
					LabelValueEdit (cell, tableSection, index, heading, value, web, minLength, maxLength, capitalization, update);
				};
			}
			tableSection.Add (cell);
		}

		/// <summary>
		/// Opens a full-page EditorView. On save, the old cell is removed and a new editable cell
		/// is inserted at the same index.
		/// </summary>
		private async void LabelValueEdit (LabelValueCell cell, TableSection tableSection, int index, string heading, string value, bool web, int minLength, int maxLength,
			CapitalizationType capitalization, UpdateDelegate update) {
			 EditorView editorView = new EditorView (heading, value, web, capitalization, minLength, maxLength, text => {
				// Read before SetText so the update can report the change in length. For example,
				// editing "abc" to "abcdef" passes 3.
				string oldText = cell.ValueText;
				cell.SetText (text);
				value = text;
				tableSection.Remove(cell);
				cell = new LabelValueCell (this, heading, value, 0, true);
				// The new cell is wired back to this method with the new cell and new text, so
				// every later tap edits the latest value.
				cell.Tapped += (a, c) => {
					LabelValueEdit (cell, tableSection, index, heading, value, web, minLength, maxLength, capitalization, update);
				};
				tableSection.Insert(index, cell);
				update (text, text.Length - oldText.Length);
			});
			await PushPageAsync (editorView);
		}

		/// <summary>
		/// Notes cell that is always tappable. Its EditorView is constructed with the owning
		/// record's id and type.
		/// </summary>
		public void AddNotesEditor (TableSection tableSection, string heading, string value, int id, Database.IdType idType, UpdateDelegate update) {
			int index = tableSection.Count;
			LabelValueCell cell = new LabelValueCell (this, heading, Util.StripHtml(value), 0);
			cell.Tapped += (a, c) => {
				NoteEdit (cell, tableSection, index, heading, value, id, idType, update);
			};
			tableSection.Add (cell);
		}

		private async void NoteEdit (LabelValueCell cell, TableSection tableSection, int index, string heading, string value, int id, Database.IdType idType, UpdateDelegate update) {
			EditorView editorView = new EditorView (heading, value, id, idType, (text) => {
				string oldText = cell.ValueText;
				cell.SetText (text);
				// Here the caller is notified before the cell is swapped, unlike LabelValueEdit.
				update(text, text.Length - oldText.Length);
				value = text;
				tableSection.Remove(cell);
				cell = new LabelValueCell (this, heading, value, 0, true);
				cell.Tapped += (a, c) => {
					NoteEdit (cell, tableSection, index, heading, value, id, idType, update);
				};
				tableSection.Insert(index, cell);
			});
			await PushPageAsync (editorView);
		}

		public void AddLabelAddressEditor (TableSection tableSection, string heading, int idar, Address.AddressKind kind, int idir, bool canEdit,
			UpdateDelegate update) {
			// The address is fetched even when idar is 0, but only a non-zero idar uses its text.
			Data.Address address = AppContext.DB.GetAddress (idar);
			string value = idar == 0 ? "" : address.ToString();
			int index = tableSection.Count;
			LabelValueCell cell = new LabelValueCell (this, heading, value);
			// The tap is wired whatever canEdit is. LabelAddressEdit ignores it only when there is
			// no address and editing is off.
			cell.Tapped += (a, c) => {
				LabelAddressEdit (cell, tableSection, index, heading, idar, kind, idir, canEdit, update);
			};
			tableSection.Add (cell);
		}

		private async void LabelAddressEdit (LabelValueCell cell, TableSection tableSection, int index, string heading, int idar, Address.AddressKind kind, int idir, bool canEdit, 
			UpdateDelegate update) {
			// With no address yet, the user chooses between picking a master address and creating
			// one. Cancel returns without changes.
			if (idar == 0) {
				if (!canEdit) {
					return;
				}
				string[] buttons = {SR.Get("SelectMasterAddress"), SR.Get("AddNewAddress")};
				string result = await DisplayActionSheet("Address", SR.Get("Cancel"), null, buttons);
				if (result == SR.Get("SelectMasterAddress")) {
					await PushPageAsync (new AddressListView (kind, address => {
						// A picked address is reported with action 1 and the cell is replaced with
						// its text.
						update (address.IDAR, 1);
						tableSection.Remove (cell);
						cell = new LabelValueCell (this, heading, address.ToString ());
						cell.Tapped += (a, c) => {
							LabelAddressEdit (cell, tableSection, index, heading, address.IDAR, kind, idir, canEdit, update);
						};
						tableSection.Insert (index, cell);
					}));
					return;
				} else if (result != SR.Get("AddNewAddress")) {
					return;
				}
			} 
			// Reached for an existing address or for "add new". An idar of 0 is passed to
			// AddressView, and its action value is forwarded to the caller.
			AddressView addressView = new AddressView (idar, kind, idir, (address, action) => {
				string addressText = ((Data.Address)address).ToString ();
				update (((Data.Address)address).IDAR, action);
				tableSection.Remove (cell);
				cell = new LabelValueCell (this, heading, addressText);
				cell.Tapped += (a, c) => {
					LabelAddressEdit (cell, tableSection, index, heading, ((Data.Address)address).IDAR, kind, idir, canEdit, update);
				};
				tableSection.Insert (index, cell);
			});
			await PushPageAsync (addressView);
		}

		public void AddLabelLocationEditor (TableSection tableSection, string heading, int idlr, bool canEdit,
			UpdateDelegate update) {
			Data.LocationInfo location = AppContext.DB.GetLocationInfo (idlr);
			string value = location.Location;
			// The short name is shown only when the setting is on and a short name exists;
			// replacement cells after an edit show the full location.
			if (AppContext.AppSettings.ShowShortLocations && !string.IsNullOrEmpty (location.ShortName)) {
				value = location.ShortName;
			}
			int index = tableSection.Count;
			LabelValueCell cell = new LabelValueCell (this, heading, value, 0, canEdit);
			if (canEdit) {
				cell.Tapped += async (a, c) => {
					await LabelLocationEdit (cell, tableSection, index, heading, idlr, update);
				};
			}
			tableSection.Add (cell);
		}

		private async Task LabelLocationEdit (LabelValueCell cell, TableSection tableSection, int index, string heading, int idlr,
			UpdateDelegate update) {
			// Both 0 and 1 take the choose-or-add path; larger IDs open the location editor
			// directly.
			if (idlr <= 1) {
				string[] buttons = {SR.Get("SelectMasterLocation"), SR.Get("AddNewLocation")};
				string result = await DisplayActionSheet("Location", SR.Get("Cancel"), null, buttons);
				if (result == SR.Get("SelectMasterLocation")) {
					await PushPageAsync (new LocationListView (locationInfo => {
						update (locationInfo.IDLR, 1);
						tableSection.Remove (cell);
						cell = new LabelValueCell (this, heading, locationInfo.Location);
						cell.Tapped += async (a, c) => {
							await LabelLocationEdit (cell, tableSection, index, heading, locationInfo.IDLR, update);
						};
						tableSection.Insert (index, cell);
					}));
					return;
				} else if (result != SR.Get("AddNewLocation")) {
					return;
				}
			}
			LocationView locationView = new LocationView (idlr, false, (i, a) => {
				// The editor reports the location ID, so the location is loaded again to get its
				// current text.
				Data.LocationInfo locationInfo = AppContext.DB.GetLocationInfo ((int)i);
				string locationValue = locationInfo.Location;
				update (locationInfo.IDLR, a);
				tableSection.Remove (cell);
				cell = new LabelValueCell (this, heading, locationValue);
				cell.Tapped += async (e, c) => {
					await LabelLocationEdit (cell, tableSection, index, heading, locationInfo.IDLR, update);
				};
				tableSection.Insert (index, cell);
			});
			await PushPageAsync (locationView);
		}

		private enum AddPictureType { Gallery, Dropbox, Clipboard, Camera};

		public void AddLabelPicturesEditor (TableSection tableSection, string title, int ID, Database.MediaIdType idType, List<ImageInfo> imageInfoList, UpdateDelegate update) {
			int cellIndex = tableSection.Count;

			// The caption is always the localized "Pictures"; title is passed only to ImagesView.
			LabelPicturesCell cell = new LabelPicturesCell (SR.Get("Pictures"), imageInfoList);
			cell.Tapped += (a, c) => {
				LabelPictureEdit (cell, tableSection, cellIndex, title, ID, idType, imageInfoList, update);
			};
			tableSection.Add (cell);
		}

		private async void LabelPictureEdit (LabelPicturesCell cell, TableSection tableSection, int cellIndex, string title, int id, Database.MediaIdType idType, 
			List<ImageInfo> imageInfoList, UpdateDelegate update) {
			// ImagesView starts at index -1 for an empty list and at the first image otherwise.
			int index = imageInfoList.Count == 0 ? -1 : 0;
			await PushPageAsync (new ImagesView (title, id, idType, imageInfoList, index, (images, i) => {
				// The returned list replaces the captured one, so the next tap opens ImagesView
				// with the edited images.
				imageInfoList = (List<ImageInfo>)images;
				if (update != null) {
					update (imageInfoList, 0);
				}
				tableSection.Remove (cell);
				cell = new LabelPicturesCell (SR.Get("Pictures"), imageInfoList);
				cell.Tapped += (a, c) => {
					LabelPictureEdit (cell, tableSection, cellIndex, title, id, idType, imageInfoList, update);
				};
				tableSection.Insert (cellIndex, cell);
			}));
		}

		/// <summary>
		/// Builds the ID text shown after a person's name. It is empty when that setting is off,
		/// when the person is not found or when the chosen ID is missing.
		/// </summary>
		public string GetPersonId (int idir) {
			if (!AppContext.AppSettings.ShowIdAfterName) {
				return "";
			}
			if (AppContext.AppSettings.DisplayIdType == Settings.IdType.Rin) {
				// For Rin the record number itself is shown, without a database lookup.
				return idir.ToString ();
			}
			Data.Person person = AppContext.DB.GetPerson (idir);
			if (person == null) {
				return "";
			}
			string s = "";
			switch (AppContext.AppSettings.DisplayIdType) {
				case Settings.IdType.UserId:
					s = person.UserRef;
					break;
				case Settings.IdType.AFN:
					s = person.AncestralRef;
					break;
				case Settings.IdType.FamilySearchId:
					s = AppContext.DB.GetFsid (person);
					break;
				case Settings.IdType.FindAGrave:
					// The Find a Grave value is only read from databases with LegacyVersion 9 or
					// higher; older ones give an empty string.
					if (AppContext.DB.LegacyVersion >= 9) {
						s = AppContext.DB.GetIndividualValue (1, person.ID);
					}
					break;
			}
			// Turns any null reference or lookup result into an empty string, so callers always
			// get a string.
			return s ?? "";
		}
	}
}
