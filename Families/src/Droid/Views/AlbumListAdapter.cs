/*
 * Shows albums in an MvvmCross RecyclerView, with every row inflated from the ItemAlbumList
 * layout. The adapter creates a holder per row and passes its own click commands to it. On bind,
 * the base adapter sets the holder's data context before the holder fills its name and photo-count
 * labels and starts a Picasso thumbnail load. When a row is recycled, the holder empties its
 * labels and cancels any pending image request.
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
    class AlbumListAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// The default selector maps every item to the single ItemAlbumList layout, so
        /// GetItemViewType returns the same type for all positions unless this property is
        /// replaced.
        /// </summary>
        public override IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector(Resource.Layout.ItemAlbumList);

        public AlbumListAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }
        /// <summary>
        /// This constructor lets the Xamarin runtime wrap an existing Java instance of the adapter.
        /// </summary>
        public AlbumListAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built from the parent's Android context
            // and the adapter's inflater holder, so rows bind independently.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // The holder receives the ItemClick and ItemLongClick values the adapter has when the
            // holder is created.
            return new AlbumListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base call runs first because it assigns the row's item as the holder's data
            // context, which Model reads in OnBind.
            base.OnBindViewHolder(holder, position);
            // The cast holds because OnCreateViewHolder creates only AlbumListViewHolder
            // instances.
            var familyViewHolder = (AlbumListViewHolder)holder;
            familyViewHolder.OnBind();
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }

        /// <summary>
        /// Ids come from GetHashCode, so two equal albums get the same id.
        /// </summary>
        public override long GetItemId(int position)
        {
            // If ItemsSource is not an IList, no item can be read by index, so the base id is
            // used.
            var actualList = ItemsSource as System.Collections.IList;
            if (actualList != null)
                return actualList[position].GetHashCode();

            return base.GetItemId(position);
        }
    }

    class AlbumListViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _nameTextView;
        private readonly TextView _nbPicturesTextView;
        private readonly ImageView _thumbnailImageView;
        private readonly Core.Converters.PhotoCountToStringConverter _photoCountConverter;

        public AlbumListViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.albumItem_nameLabel);
            _nbPicturesTextView = itemView.FindViewById<TextView>(Resource.Id.albumItem_nbPicturesLabel);
            _thumbnailImageView = itemView.FindViewById<ImageView>(Resource.Id.albumItem_albumThumbnail);
            _photoCountConverter = new Core.Converters.PhotoCountToStringConverter();
        }

        public void OnBind()
        {
            _nameTextView.Text = Model.Name;
            // The converter turns the album's Count into the label text using the current culture.
            _nbPicturesTextView.Text = (string)_photoCountConverter.Convert(Model.Count, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);

            // An album with no thumbnail shows the empty-album drawable, with no CenterCrop and no
            // placeholder.
            if (Model.ThumbailUrl == null)
            {
                Square.Picasso.Picasso.With(ItemView.Context)
                    .Load(Resource.Drawable.ic_empty_albums)
                    .Fit()
                    .Into(_thumbnailImageView);

                // Returning here keeps the URL load below from running with a null ThumbailUrl.
                return;
            }

            // Fit sizes the image to the view, and CenterCrop fills it without distortion; the
            // placeholder shows until the download completes.
            Square.Picasso.Picasso.With(ItemView.Context)
                .Load(Model.ThumbailUrl.AbsoluteUri)
                .Placeholder(Resource.Drawable.chat_user_avatar_portrait)
                .Fit()
                .CenterCrop()
                .Into(_thumbnailImageView);
        }

        /// <summary>
        /// Cancelling first keeps a late thumbnail from appearing on a row now bound to another
        /// album.
        /// </summary>
        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
            // Emptying the labels keeps a reused row from showing the previous album's text before
            // it is rebound.
            _nameTextView.Text = string.Empty;
            _nbPicturesTextView.Text = string.Empty;
            Square.Picasso.Picasso.With(ItemView.Context).CancelRequest(_thumbnailImageView);
            ImageViewHelper.Clear(_thumbnailImageView);
        }

        /// <summary>
        /// The model is the data context the base adapter assigned during binding, cast to Album.
        /// </summary>
        public Core.Models.Album Model => (Core.Models.Album)DataContext;
    }
}
