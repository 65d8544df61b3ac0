/*
 * Base for screens showing the comments that belong to an item, loaded page by page through an
 * incremental collection from the MvvmCross container. The collection calls the abstract
 * GetAlbumCommentsAsync for each page. ItemIdentifier and IsMine come from the navigation bundle
 * and are kept in one private data object, so the pair is written to and read back from saved
 * state together. Selecting a comment navigates to the picture it belongs to.
 */
using System.Threading.Tasks;
using System.Windows.Input;

using Families.Core.Models;
using Families.Core.Parameters;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    public abstract class CommentListViewModelbase : ViewModelBase
    {
        /// <summary>
        /// Not readonly because ReloadFromBundle replaces it with the saved copy; ItemIdentifier
        /// and IsMine always go through the current instance.
        /// </summary>
        private CommentListBaseData _commentListData;

        private readonly IListSupportIncrementalLoading<Comment> _comments;

        private readonly MvxCommand<Comment> _navigateToPictureCommentCommand;

        protected CommentListViewModelbase() : base(null, null)
        {
            _commentListData = new CommentListBaseData();
            var incrementalFactory = Mvx.Resolve<IIncrementalCollectionFactory>();
            // The page callback is given to the collection once here, and the collection decides
            // when to call it.
            _comments = incrementalFactory.GetCollection<Comment>(GetAlbumCommentsAsync);
            _navigateToPictureCommentCommand = new MvxCommand<Comment>(NavigateToPictureComments);
        }

        public ICoreSupportIncrementalLoading<Comment> Comments
        {
            get { return _comments; }
        }

        public ICommand NavigateToPictureCommentsCommand
        {
            get { return _navigateToPictureCommentCommand; }
        }

        protected int ItemIdentifier
        {
            get { return _commentListData.ItemIdentifier; }
            private set { _commentListData.ItemIdentifier = value; }
        }

        protected bool IsMine
        {
            get { return _commentListData.IsMine; }
            private set { _commentListData.IsMine = value; }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            // Both keys are optional: a missing one leaves the value at its default, 0 or false. A
            // value that is present but malformed makes int.Parse or bool.Parse throw.
            if (parameters.Data.ContainsKey("DetailIdentityIdentifier"))
            {
                ItemIdentifier = int.Parse(parameters.Data["DetailIdentityIdentifier"]);
            }

            if (parameters.Data.ContainsKey("DetailIsMine"))
            {
                IsMine = bool.Parse(parameters.Data["DetailIsMine"]);
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            bundle.Write(_commentListData);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // Restores the identifier and the flag together from the object written in
            // SaveStateToBundle.
            _commentListData = state.Read<CommentListBaseData>();
        }

        protected abstract Task<PaginationResult<Comment>> GetAlbumCommentsAsync(int pageIndex, int pageSize);

        private void NavigateToPictureComments(Comment comment)
        {
            // PictureId is nullable and .Value throws when it is empty, so only comments tied to a
            // picture can be navigated from. The album comes from this screen's ItemIdentifier.
            var pictureData = new PictureData() {PictureId = comment.PictureId.Value, AlbumId = ItemIdentifier};

            NavigationService.Navigate<PictureViewModel, PictureData>(pictureData);
        }

        private class CommentListBaseData
        {
            public int ItemIdentifier { get; set; }
            public bool IsMine { get; set; }
        }
    }
}
