/*
 * Provides a base page for the family views, with a bottom toolbar for history navigation, search,
 * bookmarks, a menu and view switching, and loads the current family group. Button handlers change
 * the current couple through AppContext and then call the stored updateView delegate so the page
 * can redraw. AdjustUI dims the buttons whose action is unavailable. SetCurrentCouple builds a new
 * FamilyGroup with husband and wife, and GetParentsAndChildren then adds grandparents and
 * children, merging in children from duplicate marriages of the same pair and, when enabled,
 * half-siblings. Pages pushed from Search and Add return the chosen person through SelectPerson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Families.Data;
using Xamarin.Forms;
using Database = Families.Database;

namespace Families
{
  public class TopView : FamiliesContentPage
  {
    /// <summary>
    /// Holds the group being displayed; GetParentsAndChildren reads Husband and Wife from it, so
    /// SetCurrentCouple must fill it first.
    /// </summary>
    internal FamilyGroup family;

    /// <summary>
    /// Callback from the owning page, stored so every handler and SelectPerson can ask that page to
    /// redraw after the current couple changes.
    /// </summary>
    UpdateView updateView;

    Database db = AppContext.DB;

    /// <summary>
    /// These three buttons are kept as fields because AdjustUI changes their opacity after each
    /// navigation.
    /// </summary>
    ToolbarImageButton homeButton;
    ToolbarImageButton backButton;
    ToolbarImageButton forwardButton;

    /// <summary>
    /// Builds the toolbar for the given page and wires each button's Up event; it must run before
    /// AdjustUI, which dereferences the button fields.
    /// </summary>
    public StackLayout AddBottomToolbar(ContentPage page, UpdateView updateView, string helpTitle)
    {
      this.updateView = updateView;

      homeButton = new ToolbarImageButton("home");
      homeButton.Up += (sender, e) =>
      {
        // Already at home: the button is only dimmed again and no navigation happens.
        if (AppContext.IsHome())
        {
          homeButton.Opacity = 0.5;
          return;
        }

        // If no home couple is available, the user gets an alert and the current view stays
        // unchanged.
        if (AppContext.GetHomeCouple() == null)
        {
          page.DisplayAlert("", SR.Get("NoStartupFamily"), SR.Get("OK"));
          return;
        }

        AppContext.GoHome();

        if (this.updateView != null)
          this.updateView();

        AdjustUI();
      };

      backButton = new ToolbarImageButton("backward");
      backButton.Up += (sender, e) =>
      {
        // History is indexed so that a larger index is further back; at the last entry there is
        // nowhere to go back to.
        if (AppContext.HistoryIndex >= AppContext.HistoryList.Count - 1)
        {
          backButton.Opacity = 0.5;
          return;
        }

        AppContext.GoBack();

        if (this.updateView != null)
          this.updateView();

        AdjustUI();
      };

      forwardButton = new ToolbarImageButton("forward");
      forwardButton.Up += (sender, e) =>
      {
        // Index 0 is the newest entry, so forward has nothing to move to.
        if (AppContext.HistoryIndex == 0)
        {
          forwardButton.Opacity = 0.5;
          return;
        }

        AppContext.GoForward();

        if (this.updateView != null)
          this.updateView();

        AdjustUI();
      };

      var searchButton = new ToolbarImageButton("search");
      searchButton.Up += async (sender, e) =>
      {
        await Search();
      };

      var bookmarkButton = new ToolbarImageButton("bookmark");
      bookmarkButton.Up += async (sender, e) =>
      {
        // The bookmark view calls this delegate with the chosen Bookmark as the sender object.
        BookmarksView bookmarksView = new BookmarksView((o, a) =>
        {
          Bookmark bookmark = (Bookmark)o;
          Couple couple = this.db.GetMarriage(bookmark.IDMR);

          // For stale bookmarks fetch the couple using the individual
          if (couple == null)
            couple = db.GetMarriage(db.GetPerson(bookmark.IDIR));

          // The bookmarked person id is passed along with the couple so that person becomes
          // current within that family.
          AppContext.UpdateCurrentCouple(couple, bookmark.IDIR);
        });

        await PushPageAsync(bookmarksView);
      };

      var menuButton = new ToolbarImageButton("more");
      menuButton.Up += async (sender, e) =>
      {
        await Add(updateView);
      };

      var selectViewButton = new ToolbarImageButton("selectview");
      selectViewButton.Up += (sender, e) =>
      {
        SelectView(page);
      };

      // Label children with FillAndExpand act as spacers, spreading the buttons evenly across the
      // toolbar.
      toolbar = Util.BottomToolbar(this);

      toolbar.Children.Add(homeButton);
      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

      toolbar.Children.Add(backButton);
      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

      toolbar.Children.Add(forwardButton);
      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

      toolbar.Children.Add(searchButton);
      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

      toolbar.Children.Add(bookmarkButton);
      toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

      // The add/menu button appears only on the family view.
      if (page is FamilyView)
        {
        toolbar.Children.Add(menuButton);
        toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
        }

      toolbar.Children.Add(selectViewButton);

      AdjustUI();

      return toolbar;
    }

    /// <summary>
    /// Opacity 1 marks a usable button and 0.5 a dimmed one. For example, with three history
    /// entries and index 0, back is 1 (0 &lt; 2) and forward is 0.5.
    /// </summary>
    private void AdjustUI()
    {
      backButton.Opacity = AppContext.HistoryIndex < AppContext.HistoryList.Count - 1 ? 1 : 0.5;

      forwardButton.Opacity = AppContext.HistoryIndex > 0 ? 1 : 0.5;

      homeButton.Opacity = AppContext.IsHome() == false ? 1 : 0.5;

    }

    /// <summary>
    /// Offers every view except the current one; the person-based views are offered only when a
    /// current person id is positive.
    /// </summary>
    private async void SelectView(ContentPage page)
      {
      List<string> options = new List<string>();

      if ((page is FamilyView) == false)
        options.Add(SR.Get("FamilyView"));

      if (AppContext.CurrentPersonId > 0)
        {
        if ((page is PedigreeView) == false)
        options.Add(SR.Get("PedigreeView"));

      if ((page is DescendantView) == false)
        options.Add(SR.Get("DescendantView"));

      if ((page is TimelineView) == false)
        options.Add(SR.Get("TimelineView"));
      }

      // Cancel or a tap outside the sheet returns text that matches no view label, so the final
      // else returns without switching.
      string action = await DisplayActionSheet(SR.Get("SelectView"), SR.Get("Cancel"), null, options.ToArray());

      if (action == SR.Get("FamilyView"))
        AppContext.ViewType = typeof(FamilyView);
      else if (action == SR.Get("PedigreeView"))
        AppContext.ViewType = typeof(PedigreeView);
      else if (action == SR.Get("DescendantView"))
        AppContext.ViewType = typeof(DescendantView);
      else if (action == SR.Get("TimelineView"))
        AppContext.ViewType = typeof(TimelineView);
      else
        return;

      DisplayView(true);
      }

    /// <summary>
    /// In the TopView Search() is handled differently than the other child classes
    /// because it does not call a child object.
    /// </summary>
    private async Task Search()
    {
      // Each label is the localized text of a SearchType name, and the chosen sheet entry is later
      // compared with these same strings.
      string detailedSearch = SR.Get(AppContext.SearchType.DetailedSearch.ToString());
      string surnameList = SR.Get(AppContext.SearchType.SurnameList.ToString());
      string searchByLocation = SR.Get(AppContext.SearchType.SearchByLocation.ToString());
      string searchByHashtag = SR.Get(AppContext.SearchType.SearchByHashtag.ToString());
      string previousSearch = SR.Get(AppContext.SearchType.PreviousSearch.ToString());
      string searchList = SR.Get(AppContext.SearchType.SearchList.ToString());

      List<string> options = new List<string>();
      
      options.Add(detailedSearch);
      options.Add(surnameList);
      options.Add(searchByLocation);

      // Hashtag search is offered only for databases whose LegacyVersion is at least 9.
      if (this.db.LegacyVersion >= 9)
        options.Add(searchByHashtag);

      string lastSearchType = this.db.GetSetting("FAMILIES_LastSearchType");
      string lastSearch = this.db.GetSetting("FAMILIES_LastSearch");
      
     // "Previous search" appears only when a saved search type other than None exists together
     // with a saved search text.
     if (lastSearchType != AppContext.SearchType.None.ToString() && lastSearch != null)
        options.Add(previousSearch);

      // The saved search list is offered only when its table has at least one row.
      if (this.db.GetRowCount("SearchList") > 0)
        options.Add(searchList);

      string action = await DisplayActionSheet(SR.Get("SelectSearch"), SR.Get("Cancel"), null, options.ToArray());

      if (action == detailedSearch)
      {
        // Every search page receives SelectPerson, so a person picked there becomes the current
        // couple here.
        await PushPageAsync(new DetailedSearchView(null, SelectPerson));
      }
      else if (action == surnameList)
      {
        await PushPageAsync(new SurnameIndexView(Database.PersonFilter.All, null, this.GetType(), SelectPerson));
      }
      else if (action == searchByLocation)
      {
        await PushPageAsync(new LocationListView("", SelectPerson));
      }
      else if (action == searchByHashtag)
      {
        await PushPageAsync(new HashtagListView(null, SelectPerson));
      }
      else if (action == previousSearch)
      {
        await ReturnToPreviousSearch();
      }
      else if (action == searchList)
      {
        await PushPageAsync(new SearchListView("", null, this.GetType(), SelectPerson));
      }
    }

    /// <summary>
    /// Reopens the page for the saved search type with the saved text prefilled; an unsaved type,
    /// or any type not matched below, does nothing.
    /// </summary>
    private async Task ReturnToPreviousSearch()
    {
      string lastSearchType = this.db.GetSetting("FAMILIES_LastSearchType");
      string lastSearch = this.db.GetSetting("FAMILIES_LastSearch");

      if (lastSearchType != null)
      {
        if (lastSearchType == AppContext.SearchType.DetailedSearch.ToString())
        {
          await PushPageAsync(new DetailedSearchView(lastSearch, SelectPerson));
        }
        else if (lastSearchType == AppContext.SearchType.SurnameList.ToString())
        {
          await PushPageAsync(new SurnameIndexView(Database.PersonFilter.All, lastSearch, this.GetType(), SelectPerson));
        }
        else if (lastSearchType == AppContext.SearchType.SearchByLocation.ToString())
        {
          await PushPageAsync(new LocationListView(lastSearch, SelectPerson));
        }
        else if (lastSearchType == AppContext.SearchType.SearchByHashtag.ToString())
        {
          await PushPageAsync(new HashtagListView(lastSearch, SelectPerson));
        }
      }
    }

    /// <summary>
    /// Builds the menu from the database mode: the list entries need a non-GEDCOM database and
    /// adding a person needs a writable one.
    /// </summary>
    private async Task Add(UpdateView updateView)
    {
      List<String> options = new List<string>();

      if (this.db.Gedcom == false)
      {
        options.Add(SR.Get("MasterLists"));
        options.Add(SR.Get("GeneralToDoList"));
        options.Add(SR.Get("AllToDoList"));
      }

      if (this.db.ReadOnly == false)
      {
        options.Add(SR.Get("AddUnlinkedIndividual"));
      }

      // A GEDCOM database that is also read-only leaves no options, so no sheet is shown.
      if (options.Count == 0)
        return;

      var action = await DisplayActionSheet("", SR.Get("Cancel"), null, options.ToArray());

      if (action == SR.Get("MasterLists"))
        {
        await PushPageAsync(new MasterListsView(SelectPerson));
      }
      else if (action == SR.Get("GeneralToDoList"))
      {
        await PushPageAsync(new ToDoListView(SR.Get("General"), 0, null));
      }
      else if (action == SR.Get("AllToDoList"))
      {
        await PushPageAsync(new ToDoListView(SR.Get("All"), -1, null));
      }

      // Checked separately from the chain above; only one label can match, so the result is the
      // same.
      if (action == SR.Get("AddUnlinkedIndividual"))
      {
        AddNewPerson(Data.Person.Action.AddUnlinked, null, updateView);
      }
    }
   
    /// <summary>
    /// Target of the search, list and bookmark pages: looks up the person's marriage, makes it
    /// current with that person, then redraws.
    /// </summary>
    internal void SelectPerson(Person person)
    {
      if (person == null)
        return;

      AppContext.UpdateCurrentCouple(AppContext.DB.GetMarriage(person), person.IDIR);

      if (updateView != null)
        updateView();
    }

    /// <summary>
    /// Reads Husband and Wife from family, so it depends on SetCurrentCouple having set them;
    /// Marriage is taken from AppContext.CurrentCouple.
    /// </summary>
    internal void GetParentsAndChildren()
    {
      family.Marriage = AppContext.CurrentCouple;

      // A missing spouse or a parents marriage that is not found leaves both grandparents null.
      Couple mrParent = family.Husband != null ? db.GetMarriage(family.Husband.IDMRParents) : null;
      family.HusbandsFather = mrParent != null ? db.GetPerson(mrParent.IDIRHusb) : null;
      family.HusbandsMother = mrParent != null ? db.GetPerson(mrParent.IDIRWife) : null;

      mrParent = family.Wife != null ? db.GetMarriage(family.Wife.IDMRParents) : null;
      family.WifesFather = mrParent != null ? db.GetPerson(mrParent.IDIRHusb) : null;
      family.WifesMother = mrParent != null ? db.GetPerson(mrParent.IDIRWife) : null;

      List<Child> childList = new List<Child>();

      // GetChildren returns the people and fills childList with the matching Child records in
      // parallel; family.ChildList then shares that same list object.
      family.Children = AppContext.CurrentCouple != null ? db.GetChildren(AppContext.CurrentCouple.IDMR, out childList) : new List<Person>();

      family.ChildList = childList;

      // Check for parents that have 2 different marriages -- combine children
        {
        // Gathers the marriages of both spouses, so a duplicate marriage of the same pair can be
        // visited twice; the found check keeps its children from being added twice.
        List<Couple> marriages = db.GetMarriages(family.Husband);
        marriages.AddRange(db.GetMarriages(family.Wife));

        foreach (Couple mr in marriages)
        {
          // See first if we've found another marriage for the exact same parent pair
          if (mr.IDMR != family.Marriage.IDMR &&
              mr.IDIRHusb == family.Marriage.IDIRHusb &&
              mr.IDIRWife == family.Marriage.IDIRWife)
          {
            List<Child> childList2;
            List<Person> children2 = db.GetChildren(mr.IDMR, out childList2);

            // So now look for any of these children that are not already in our list
            for (int i = 0; i < children2.Count; i++)
            {
              Person child = children2[i];

              bool found = false;

              foreach (Person child2 in family.Children)
              {
                if (child2.IDIR == child.IDIR)
                  found = true;
              }

              if (found == false)
              {
                // We found a new child so go ahead and append it to our list
                family.Children.Add(child);
                // childList2 runs parallel to children2, so index i picks the Child record for the
                // same person.
                family.ChildList.Add(childList2[i]);
              }
            }
          }
        }
      }

      // With the half-kids setting on, children from each spouse's other marriages are added and
      // marked as half-siblings.
      if (AppContext.AppSettings.ShowHalfKids)
        {
        if (family.Husband != null)
        {
          List<Couple> marriages = db.GetMarriages(family.Husband);

          foreach (Couple mr in marriages)
            if (mr.IDMR != family.Marriage.IDMR)
            {
              List<Child> childList2;
              List<Person> children2 = db.GetChildren(mr.IDMR, out childList2);

              for (int i = 0; i < children2.Count; i++)
              {
                Person child = children2[i];

                bool found = false;

                foreach (Person child2 in family.Children)
                {
                  if (child2.IDIR == child.IDIR)
                  {
                    found = true;
                    break;
                  }
                }

                if (found == false)
                {
                  // The flag and the other parent's given name are set on the fetched child before
                  // it is cloned, and the clone is what goes into the list.
                  child.HalfKid = true;
                  child.OtherParent = mr.WifeGivenName;

                  family.Children.Add((Person)Util.Clone(child));
                  // childList is the same list as family.ChildList, so this keeps the Child
                  // records aligned with family.Children.
                  childList.Add(childList2[i]);
                }
              }
            }
        }

        if (family.Wife != null)
          {
          List<Couple> marriages = db.GetMarriages(family.Wife);

          foreach (Couple mr in marriages)
            if (mr.IDMR != family.Marriage.IDMR)
              {
              List<Child> childList2;
              List<Person> children2 = db.GetChildren(mr.IDMR, out childList2);

              for (int i = 0; i < children2.Count; i++)
                {
                Person child = children2[i];

                bool found = false;

                foreach (Person child2 in family.Children)
                  {
                  if (child2.IDIR == child.IDIR)
                    {
                    found = true;
                    break;
                    }
                  }

                if (found == false)
                  {
                  child.HalfKid = true;
                  // For the wife's other marriages the other parent is that marriage's husband.
                  child.OtherParent = mr.HusbGivenName;

                  family.Children.Add((Person)Util.Clone(child));
                  childList.Add(childList2[i]);
                  }
                }
              }
          }
        }
    }

    // Used by DescendantView and SelectView to set current couple
    internal void SetCurrentCouple(Couple couple)
    {
      // Husband and Wife are then read from AppContext.CurrentCouple, not from the argument, so
      // this update has to come first.
      AppContext.SetCurrentCouple(couple);

      // A fresh group keeps grandparents and children from the previous couple out of the new one;
      // a null couple gives a null husband and wife.
      family = new FamilyGroup();

      family.Husband = couple != null ? db.GetPerson(AppContext.CurrentCouple.IDIRHusb) : null;
      family.Wife = couple != null ? db.GetPerson(AppContext.CurrentCouple.IDIRWife) : null;

      GetParentsAndChildren();
    }
  }
}
