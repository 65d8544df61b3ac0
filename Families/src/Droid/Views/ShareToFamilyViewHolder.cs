using Android.Views;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;

namespace Families.Droid.Views
{
    /// <summary>
    /// A family to share with: a tap selects it, or unselects it, in the list's selection.
    /// </summary>
    internal class ShareToFamilyViewHolder : MvxRecyclerViewHolder
    {
        private readonly ICoreSelectedIncrementalLoading<FamilyShare> _families;
        private readonly View _selectedOverlay;

        public ShareToFamilyViewHolder(View itemView, IMvxAndroidBindingContext context, ICoreSelectedIncrementalLoading<FamilyShare> families)
            : base(itemView, context)
        {
            _families = families;
            _selectedOverlay = itemView.FindViewById(Resource.Id.ShareToRelatives_Fragment_Family_SelectedOverlay);
            itemView.Click += (sender, args) =>
            {
                if (!_families.SelectedItems.Remove(Model))
                {
                    _families.SelectedItems.Add(Model);
                }
                Bind();
            };
        }

        /// <summary>
        /// The overlay shows whether the family is selected.
        /// </summary>
        public void Bind()
        {
            _selectedOverlay.Visibility = _families.SelectedItems.Contains(Model) ? ViewStates.Visible : ViewStates.Invisible;
        }

        public FamilyShare Model => (FamilyShare)DataContext;
    }
}
