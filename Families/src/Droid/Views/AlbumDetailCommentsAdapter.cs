/*
 * Shows an album's comments in a RecyclerView. The adapter inflates one item layout per row and
 * hands each row's Comment to a view holder through MvvmCross binding. The holder then fills in
 * the poster avatar, name, text and long date by hand. When a row is recycled, its pending image
 * load is cancelled and every field is cleared, so a reused row shows no stale content.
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
    class AlbumDetailCommentsAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Every item maps to the single comment layout, so GetItemViewType returns the same type
        /// for all rows.
        /// </summary>
        public override IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector(Resource.Layout.ItemAlbumDetailComments);

        public AlbumDetailCommentsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }
        public AlbumDetailCommentsAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built from the parent's Android context
            // and the adapter's shared layout inflater holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // The adapter's click and long-click commands are handed to every holder, so taps on
            // any row reach them.
            return new AlbumDetailCommentsViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base call assigns the item as the holder's DataContext. OnBind must come after
            // it because Model reads that DataContext.
            base.OnBindViewHolder(holder, position);
            var commentsViewHolder = (AlbumDetailCommentsViewHolder)holder;
            commentsViewHolder.OnBind();
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }

        public override long GetItemId(int position)
        {
            // When ItemsSource is an IList, the id is the item's own GetHashCode. Otherwise the
            // base id is used.
            var actualList = ItemsSource as System.Collections.IList;
            if (actualList != null)
                return actualList[position].GetHashCode();

            return base.GetItemId(position);
        }
    }

    class AlbumDetailCommentsViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _posterImageView;
        private readonly TextView _posterNameTextView;
        private readonly TextView _commentTextView;
        private readonly TextView _dateTextView;
        /// <summary>
        /// One converter per holder, reused on every bind to format the comment date.
        /// </summary>
        private readonly Core.Converters.DateToLongDateConverter _dateConverter;

        public AlbumDetailCommentsViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _posterImageView = itemView.FindViewById<ImageView>(Resource.Id.commentItem_posterImageView);
            _posterNameTextView = itemView.FindViewById<TextView>(Resource.Id.commentItem_posterName);
            _commentTextView = itemView.FindViewById<TextView>(Resource.Id.commentItem_textView);
            _dateTextView = itemView.FindViewById<TextView>(Resource.Id.commentItem_dateView);
            _dateConverter = new Core.Converters.DateToLongDateConverter();
        }

        public void OnBind()
        {
            Square.Picasso.Picasso.With(ItemView.Context)
                .Load(Model.Poster.AvatarUri.AbsoluteUri)
                .Fit()
                .CenterCrop()
                .Into(_posterImageView);

            _posterNameTextView.Text = Model.Poster.Name;
            _commentTextView.Text = Model.Text;
            // The converter's object result is cast to string and formatted for the current
            // culture.
            _dateTextView.Text = (string)_dateConverter.Convert(Model.Date, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
        }

        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
            // Cancelling first stops an image still loading for the previous comment from landing
            // in this reused row after it has been cleared.
            Square.Picasso.Picasso.With(ItemView.Context).CancelRequest(_posterImageView);
            ImageViewHelper.Clear(_posterImageView);

            _posterNameTextView.Text = string.Empty;
            _commentTextView.Text = string.Empty;
            _dateTextView.Text = string.Empty;
        }

        /// <summary>
        /// Casts the bound item; a DataContext that is not null and not a Comment makes this throw.
        /// </summary>
        public Comment Model => (Comment)DataContext;
    }
}
