/*
 * Builds a read-only page showing when the husband, wife and marriage records of a family were
 * last modified and first added. Each record that is present gets its own table section with two
 * label/value rows, and an absent record gets no section. Sections appear in the order husband,
 * wife, marriage.
 */
using System;
using Xamarin.Forms;

namespace Families
{
	public class InfoView : ContentPage
	{
		public InfoView(FamilyGroup family)
		{
            this.Title = SR.Get("Modifications");

			// Uneven rows let each value row take the height its content needs.
			TableView tv = new TableView
			{
				Intent = TableIntent.Form,
				HasUnevenRows = true,
                BackgroundColor = Color.White,
                Margin = Util.GetOuterLayoutMargin()
			};
            
            tv.Root = new TableRoot();

            TableSection section;

			if (family.Husband != null)
			{
				// Marriage may be null here, as its own check further down allows.
				string name = family.Marriage?.HPhrase;
				// The heading is the marriage's HPhrase when set, otherwise the gendered spouse
				// label, followed by " - " and the husband's name.
				if (String.IsNullOrEmpty(name))
					name = SR.GetForGender("XSpouse", true);
				name += " - " + family.Husband.ToString(true);
				section = new TableSection(name);
				tv.Root.Add(section);

                string d = "";
                // If formatting the date or time throws, the row is still added, with an empty
                // value.
                try
                {
                    d = Date.FormatDate(family.Husband.Updated) + " " + family.Husband.UpdatedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("ModifiedDate"), d, 0, false));

                d = "";
                try
                {
                    d = Date.FormatDate(family.Husband.Added) + " " + family.Husband.AddedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("AddedDate"), d, 0, false));
			}

			if (family.Wife != null)
			{
				// Same as the husband section, using WPhrase and the female spouse label.
				string name = family.Marriage?.WPhrase;
				if (String.IsNullOrEmpty(name))
					name = SR.GetForGender("XSpouse", false);
				name += " - " + family.Wife.ToString(true);
                section = new TableSection(name);
				tv.Root.Add(section);

                string d = "";
                try
                {
                    d = Date.FormatDate(family.Wife.Updated) + " " + family.Wife.UpdatedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("ModifiedDate"), d, 0, false));

                d = "";
                try
                {
                    d = Date.FormatDate(family.Wife.Added) + " " + family.Wife.AddedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("AddedDate"), d, 0, false));
			}

			// The marriage section has a fixed heading and the same two rows.
			if (family.Marriage != null)
			{
				string name = SR.Get("Marriage");
                section = new TableSection(name);
				tv.Root.Add(section);

                string d = "";
                try
                {
                    d = Date.FormatDate(family.Marriage.Updated) + " " + family.Marriage.UpdatedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("ModifiedDate"), d, 0, false));

                d = "";
                try
                {
                    d = Date.FormatDate(family.Marriage.Added) + " " + family.Marriage.AddedTime;
                }
                catch
                {
                }
				section.Add(new LabelValueCell(this, SR.Get("AddedDate"), d, 0, false));
			}


            this.Content = tv;
		}
	}
}
