/*
 * Table view that carries a scroll trigger flag and target row index.
 */
using Xamarin.Forms;

namespace Families
{
    public class CustomScrollToTableView : TableView
	{
		public bool TriggerScroll { get; set; }

        public int ScrollToRow { get; set; }

        public CustomScrollToTableView()
		{
		}
	}
}
