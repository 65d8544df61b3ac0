/*
 * Shows an album's pictures in a RecyclerView. The adapter creates holders wired to its click
 * commands and lets the base call bind each Picture. The holder then loads that picture's image
 * with Picasso, fitted and center-cropped into its ImageView. When a row is recycled, the pending
 * load is cancelled and the view is cleared.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Families.Core.Models;
using Families.Droid.Helpers;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace Families.Droid.Views
{
    class AlbumDetailPictureAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// A single picture layout serves every item, so all rows share one view type.
        /// </summary>
        public override IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector(Resource.Layout.ItemAlbumDetailPicture);

        public AlbumDetailPictureAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }
        public AlbumDetailPictureAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // Each holder gets a fresh binding context and the adapter's click and long-click
            // commands.
            return new AlbumDetailPictureViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base call sets the holder's DataContext, which OnBind reads through Model, so
            // the order matters.
            base.OnBindViewHolder(holder, position);
            var detailViewHolder = (AlbumDetailPictureViewHolder)holder;
            detailViewHolder.OnBind();
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }

        public override long GetItemId(int position)
        {
            // With an IList source, the row id is the item's hash code. Otherwise the base id
            // applies.
            var actualList = ItemsSource as System.Collections.IList;
            if (actualList != null)
                return actualList[position].GetHashCode();

            return base.GetItemId(position);
        }
    }

    class AlbumDetailPictureViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _picture;

        public AlbumDetailPictureViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _picture = itemView.FindViewById<ImageView>(Resource.Id.albumDetailItem_pictureView);
        }

        public void OnBind()
        {
            Square.Picasso.Picasso.With(ItemView.Context)
                .Load(Model.ImageUri.AbsoluteUri)
                .Placeholder(Resource.Drawable.chat_user_avatar_portrait)
                .Fit()
                .CenterCrop()
                .Into(_picture);
        }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
            // Cancelling before clearing keeps a late image from a previous picture out of the
            // reused row.
            Square.Picasso.Picasso.With(ItemView.Context).CancelRequest(_picture);
            ImageViewHelper.Clear(_picture);
        }

        /// <summary>
        /// Casts the bound item to Picture.
        /// </summary>
        public Picture Model => (Picture)DataContext;
    }
}
