/*
 * Builds a help page as HTML and shows it in a WebView. The text comes from the localized string
 * "Help_" plus the title with spaces removed. The constructor cuts that text at the first '§' that
 * begins a line: the lines before it form a heading, and the lines after it are "term|description"
 * rows of a two-column table. Heading lines and terms go through Filter, which can drop a line
 * depending on a context prefix and on the database's Gedcom and ReadOnly flags. They then go
 * through Substitute, which expands brace markers into the app name, localized text, icons and
 * coloured spans. A Done toolbar item closes the page with PopModalAsync.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;

using Xamarin.Forms;

namespace Families
{
    public class HelpView: ContentPage
    {
        WebView webView;

        public HelpView(string title)
        {
            Title = SR.Get(title);
            ToolbarItems.Add(new ToolbarItem(SR.Get("Done"), null, async () => { await Navigation.PopModalAsync(); }));

            webView = new WebView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Spaces are removed to form the key, so the title "Master Source" looks up
            // "Help_MasterSource".
            string txt = SR.Get("Help_" + title.Replace(" ", ""));
            // Appends the HTML character reference for a zero-width space after every slash, which
            // lets long slash-separated text wrap inside the table cells.
            txt = txt.Replace("/", "/&#8203");

            Database db = AppContext.DB;

            // Split title block from any table lines
            string titleText = "";
            string tableText = "";
            int indexTable = 0;
            // Scans for a '§' whose previous character is a newline and steps over any '§' found
            // inside a line. If none is found, indexTable ends at -1 and the whole text becomes
            // the heading.
            while (true)
            {
                indexTable = txt.IndexOf('§', indexTable);
                if (indexTable < 0)
                {
                    titleText = txt;
                    break;
                }
                if (txt[indexTable - 1] == '\n')
                {
                    break;
                }
                indexTable++;
            }
            // The heading stops one character before the '§', which drops its newline, and the
            // table is everything after the '§'. For "Intro\n§A|B" the '§' is at 6, so titleText
            // is "Intro" and tableText is "A|B".
            if (indexTable >= 0)
            {
                titleText = txt.Substring(0, indexTable - 1);
                tableText = txt.Substring(indexTable + 1).Trim();
            }

            // Format title block
			StringBuilder sb = new StringBuilder();
			// Filter returns "" for lines that do not apply, so those lines, like empty ones,
			// leave no blank line in the heading.
			foreach (string s in titleText.Split('\n'))
            {
                string titleLine = Filter(s);
                if (titleLine.Length > 0)
                {
                    sb.AppendLine(titleLine);
                }

            }
            // Markers are expanded once on the joined heading; the builder is then emptied and
            // reused for the whole document.
            string titleHTML = Substitute(sb.ToString());
            sb.Length = 0;

            // Format table
            sb.AppendLine("<!DOCTYPE html><html><head>");
            sb.AppendLine("<meta content=\"text/html; charset=UTF-8\"); http-equiv=\"content-type\">");
            sb.AppendLine("<style type=\"text/css\">");
            sb.AppendLine("th {font-weight: normal; text-align:left; padding: 10px 5px 10px 5px; border: 2px solid gray; background: #e8f0f0; }");
            sb.AppendLine("td {vertical-align: baseline; padding: 2px 2px 2px 5px; background: #f4f6f6; }");
            sb.AppendLine("</style>");
            // The raw title, not the localized one, goes into the HTML title element.
            sb.AppendLine(string.Format("<title>{0}</title>", title));
            sb.AppendLine("</head><body>");
            sb.AppendLine("<table style=\"width:100%; font-family:verdana; font-size:medium; border:1px; table-layout:fixed; \">");
            // The heading fills a single header cell that spans both columns.
            sb.AppendLine("<tbody><tr><th style=\"width: 100%;\" colspan=\"2\">");
            sb.AppendLine(titleHTML);
            sb.AppendLine("</th></tr>");

            // A row needs at least one '|'. Lines without one, blank lines included, are skipped,
            // and any text after a second '|' is ignored.
            foreach (string entry in tableText.Split('\n'))
            {
                string[] terms = entry.Split('|');
                if (terms.Length >= 2)
                {
                    // Only the term goes through Filter, so a context prefix on the term decides
                    // whether the whole row is shown; the description is only substituted.
                    titleHTML = Filter(terms[0].Trim());
                    if(titleHTML.Length == 0)
                    {
                        continue;
                    }
                    titleHTML = Substitute(titleHTML);
                    sb.AppendLine(string.Format("<tr><td><strong>{0}</strong></td>", titleHTML));
                    string descriptionHTML = terms[1].Trim();
                    descriptionHTML = Substitute(descriptionHTML);
                    sb.AppendLine(string.Format("<td>{0}</td></tr>", descriptionHTML));
                }
            }

            sb.AppendLine("</tbody></table><p><br></p></body></html>");
            string html = sb.ToString();

            // The page is given to the WebView as an inline HTML source; icon images point at the
            // Android asset file URLs built in Substitute.
            webView.Source = new HtmlWebViewSource
            {
                Html = html
            };

            // Keeps the WebView's requested size equal to the page's size each time the page is
            // resized.
            this.SizeChanged += (sender, arg) =>
            {
                webView.HeightRequest = Height;
                webView.WidthRequest = Width;
            };
            StackLayout layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    webView
                }
            };
            this.Content = layout;
        }

        string Substitute(string text)
        {
            text = text.Replace("{N}", AppContext.AppName);
            // {:key} becomes the localized text for key inside a blue span, so "{:Save}" turns
            // into a span holding SR.Get("Save").
            while (text.Contains("{:"))
            {
                int i1 = text.IndexOf("{:");
                // For "ab{:Cd}e", i1 is 2 and the '}' is 4 further on, so i2 is 6 and the key is
                // the 2 characters from index 4, "Cd".
                int i2 = i1 + text.Substring(i1).IndexOf("}");
                string start = text.Substring(0, i1);
                string sr = text.Substring(i1 + 2, i2 - i1 - 2);
                string end = text.Substring(i2 + 1);
                text = string.Format("{0}<span  style=\"color: rgb(46, 145, 254);\">{1}</span>{2}", start, SR.Get(sr), end);
            }
            // {#key} becomes plain localized text. A key that starts with "X" and contains a comma
            // instead uses SR.GetForGender on the part before the comma: "{#Xabc,1}" passes false
            // as the second argument, and any other suffix passes true.
            while (text.Contains("{#"))
            {
                int i1 = text.IndexOf("{#");
                int i2 = i1 + text.Substring(i1).IndexOf("}");
                string start = text.Substring(0, i1);
                string sr = text.Substring(i1 + 2, i2 - i1 - 2);
                string end = text.Substring(i2 + 1);
                string msg = SR.Get(sr);
                if (sr.StartsWith("X"))
                {
                    string[] sp = sr.Split(',');
                    if (sp.Length > 1)
                    {
                        bool substitute = sp[1] != "1";
                        msg = SR.GetForGender(sp[0], substitute);
                    }
                }
                text = string.Format("{0}{1}{2}", start, msg, end);
            }
            // {=name} becomes a 20px inline image loaded from the Help folder of the Android
            // assets.
            while (text.Contains("{="))
            {
                int i1 = text.IndexOf("{=");
                // Finds the '}' after the marker, so an earlier '}' elsewhere does not count.
                int i2 = i1 + text.Substring(i1).IndexOf("}");
                string start = text.Substring(0, i1);
                string icon = text.Substring(i1 + 2, i2 - i1 - 2);
                string end = text.Substring(i2 + 1);
                string path = "file:///android_asset/Help/";
                // The base path already ends in '/', so Path.Combine just appends the icon name to
                // it.
                path = Path.Combine(path, icon);
                text = string.Format("{0}<img  style=\"width: 20px; height: 20px; vertical-align: middle;\" src=\"{1}\">{2}", start, path, end);
            }
            // at is where the next search starts. It only moves past markers that are left in
            // place, so the loop ends once none remain after it.
            int at = 0;
            while (text.IndexOf("{@", at) >= 0)
            {
                int i1 = text.IndexOf("{@", at);
                int i2 = i1 + text.Substring(i1).IndexOf("}");
                string start = text.Substring(0, i1);
                string sr = text.Substring(i1 + 2, i2 - i1 - 2);
                string end = text.Substring(i2 + 1);
                // Only "{@1}" is replaced. Any other {@...} is left as it is and skipped.
                if (sr == "1")
                {
                    text = string.Format("{0}<span  style=\"color: rgb(46, 145, 254);\">{1}</span>{2}", start, AppContext.HelpText1, end);
                }
                else
                {
                    at = i2 + 1;
                }
            }
            return text;
        }

        /// <summary>
        /// Decides whether a heading line or table term is shown. Lines starting with '&lt;' pass
        /// through untouched as raw HTML. In other lines, {N} and {n} become the app name and its
        /// lower-case form. A line of the form "context¬text" returns text only if every letter of
        /// context allows it, and a line with no '¬' is returned whole.
        /// </summary>
        string Filter(string text)
        {
            if (text.StartsWith("<"))
            {
                return text;
            }
            text = text.Replace("{N}", AppContext.AppName);
            text = text.Replace("{n}", AppContext.AppName.ToLower());

            // Only the part between the first and second '¬' is returned; anything after a second
            // '¬' is dropped.
            string[] sp = text.Split('¬');
            if (sp.Length < 2)
            {
                return text;
            }
            string context = sp[0];
            string result = sp[1];
            foreach (char ch in context)
            {
                switch (ch)
                {
                    case 'X':
                        return "";
                    case 'I':
                        return "";
                }
                Database db = AppContext.DB;
                switch (ch)
                {
                    case 'F':
                        {
                            if (db != null && db.Gedcom)
                            {
                                return "";
                            }
                        }
                        continue;
                    case 'G':
                        {
                            if (db != null && !db.Gedcom)
                            {
                                return "";
                            }
                        }
                        continue;
                    case 'U':
                        {
                            if (db != null && db.ReadOnly)
                            {
                                return "";
                            }
                        }
                        continue;
                    case 'R':
                        {
                            if (db != null && !db.ReadOnly)
                            {
                                return "";
                            }
                        }
                        continue;
                }
            }
            return result;
        }

    }

	/// <summary>
	/// An observable list of T that also exposes a Key of type S through a read-only property.
	/// </summary>
	public class ObservableGroupCollection<S, T> : ObservableCollection<T>
	{
		private readonly S _key;

		public S Key
		{
			get { return _key; }
		}
	}

}
