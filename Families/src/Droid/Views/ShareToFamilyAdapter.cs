/*
 * Fills a RecyclerView with family-share rows that all use one cell layout. Each holder gets its
 * own binding context and a reference to the items source as
 * ICoreSelectedIncrementalLoading<FamilyShare>. Binding runs the base item binding first and then
 * the holder's own Bind.
 */
using System.Collections;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Families.Core.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace Families.Droid.Views
{
    internal class ShareToFamilyAdapter : MvxRecyclerAdapter
    {
        public override IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector(Resource.Layout.cell_share_to_family);

        public ShareToFamilyAdapter(IMvxAndroidBindingContext bindingContext) :
            base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A fresh context per holder keeps each row's bindings separate while sharing the
            // adapter's inflater holder.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = this.InflateViewForHolder(parent, viewType, context);
            // The cast throws unless ItemsSource implements
            // ICoreSelectedIncrementalLoading<FamilyShare>.
            return new ShareToFamilyViewHolder(view, context, (ICoreSelectedIncrementalLoading<FamilyShare>)this.ItemsSource);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base binding runs first, so the holder's data is set before its Bind uses it.
            base.OnBindViewHolder(holder, position);
            ((ShareToFamilyViewHolder)holder).Bind();
        }

        public override int GetItemViewType(int position)
        {
            object dataContext = this.GetItem(position);
            // The default selector has a single layout, so every item gets the same view type.
            return this.ItemTemplateSelector.GetItemViewType(dataContext);
        }

        public override long GetItemId(int position)
        {
            if (this.ItemsSource is IList list)
            {
                // The item's hash code becomes a stable id, widened from int to long. Items with
                // equal hash codes share an id, and sources that aren't an IList fall back to the
                // base id.
                return list[position].GetHashCode();
            }

            return base.GetItemId(position);
        }
   }
}
