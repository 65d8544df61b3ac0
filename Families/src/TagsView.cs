/*
 * Edits a set of on/off tags for one item, shown as switches labelled "Tag 1", "Tag 2" and so on.
 * Each switch writes into the array this page holds. Only the Save toolbar item hands that array
 * to the update callback and closes the page.
 */
using Xamarin.Forms;

namespace Families
{
  public class TagsView : FamiliesContentPage
  {
    Database db = AppContext.DB;
    string name;
    bool[] tags;
    UpdateDelegate update;

    public TagsView(string name, bool[] tags, UpdateDelegate update)
    {
      this.name = name;
      this.tags = (bool[])Util.Clone(tags);
      this.update = update;

      Title = SR.Get("Tags");

      Layout();
    }

    public override void Layout()
    {
			TableView tableView = new TableView
			{
				Intent = TableIntent.Form,
        BackgroundColor = Color.White,
        Margin = Util.GetOuterLayoutMargin()
			};

      tableView.Root = new TableRoot();

      var tableSection = new TableSection(name);
      tableView.Root.Add(tableSection);

      for (int i=0; i<tags.Length; i++)
			{
				// Each switch handler needs its own copy of the position, because the shared loop
				// variable would equal tags.Length once the loop ends.
				int index = i;
        var switchCell = new LabelSwitchCell(SR.Get("Tag") + " " + (i + 1), tags[index], false, (cell, on) =>
				{
			    tags[index] = on;
				});

        switchCell.Enable(!db.ReadOnly);

        tableSection.Add (switchCell);
      }

      var stackLayout = new StackLayout { BackgroundColor = Color.White };
      stackLayout.Children.Add(tableView);

      ToolbarItems.Clear();
      // With a read-only database, the switches are disabled and no Save item is offered.
      if (!db.ReadOnly)
      {
        ToolbarItems.Add(new ToolbarItem(SR.Get("Save"), null, () => {
					Update();
				}));
      }

      Content = stackLayout;
    }

		async void Update()
		{
			if (update != null)
				update(tags, 0);
			await Navigation.PopAsync();
		}
	}
}
