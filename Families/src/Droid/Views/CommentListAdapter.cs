/*
 * Lists comments in a RecyclerView. The adapter builds holders wired to its click commands. After
 * the base binding sets each row's Comment, the holder writes the text, poster name and short
 * date, then loads the poster avatar with Picasso.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Families.Core.Models;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace Families.Droid.Views
{
    class CommentListAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// One item layout is used for all comments.
        /// </summary>
        public override IMvxTemplateSelector ItemTemplateSelector { get; set; } = new MvxDefaultTemplateSelector(Resource.Layout.ItemCommentList);

        /// <summary>
        /// Creates the adapter without passing a binding context to the base.
        /// </summary>
        public CommentListAdapter() { }

        public CommentListAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }
        public CommentListAdapter(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context plus the adapter's click and long-click
            // commands.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new CommentListViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The base call assigns the Comment as DataContext before OnBind reads Model.
            base.OnBindViewHolder(holder, position);
            var commentViewHolder = (CommentListViewHolder)holder;
            commentViewHolder.OnBind();
        }

        public override int GetItemViewType(int position)
        {
            var item = GetItem(position);
            return ItemTemplateSelector.GetItemViewType(item);
        }

        public override long GetItemId(int position)
        {
            // With an IList source, row ids are the items' hash codes. Otherwise the base id is
            // used.
            var actualList = ItemsSource as System.Collections.IList;
            if (actualList != null)
                return actualList[position].GetHashCode();

            return base.GetItemId(position);
        }
    }

    class CommentListViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _commentText;
        private readonly ImageView _posterAvatar;
        private readonly TextView _posterName;
        private readonly TextView _commentDate;

        public CommentListViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _commentText = itemView.FindViewById<TextView>(Resource.Id.comment_text);
            _posterAvatar = itemView.FindViewById<ImageView>(Resource.Id.comment_poster_avatar);
            _posterName = itemView.FindViewById<TextView>(Resource.Id.comment_poster_name);
            _commentDate = itemView.FindViewById<TextView>(Resource.Id.comment_date);
        }

        public void OnBind()
        {
            _commentText.Text = Model.Text;
            _posterName.Text = Model.Poster.Name;
            // Uses the current culture's short date pattern.
            _commentDate.Text = Model.Date.ToShortDateString();
            // The avatar is fitted and center-cropped into the ImageView's measured size.
            Square.Picasso.Picasso.With(ItemView.Context)
                .Load(Model.Poster.AvatarUri.AbsoluteUri)
                .Fit()
                .CenterCrop()
                .Into(_posterAvatar);
        }

        /// <summary>
        /// Casts the bound item to Comment.
        /// </summary>
        public Comment Model => (Comment)DataContext;
    }
}
