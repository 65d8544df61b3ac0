/*
 * Lists the comments on one picture and posts new ones. Pages are fetched for an album and picture
 * identifier read from the navigation bundle. The send command is enabled only while NewComment is
 * non-empty. A posted comment is appended and the text is cleared, which disables the command
 * again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Families.Core.Models;
using Families.Core.Services.Comments;
using Families.Plugins.Scrolling.Factories;
using Families.Plugins.Scrolling.Models;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    public class CommentListViewModel : ListViewModelBase<Comment>
    {
        private readonly ICommentService _commentService;

        private int _pictureIdentifier;
        private int _albumIdentifier;

        private readonly MvxAsyncCommand _sendCommentCommand;

        private string _newComment;

        /// <summary>
        /// There is no container fallback here, so the comment service must be injected.
        /// </summary>
        public CommentListViewModel(ICommentService commentService)
        {
            _commentService = commentService;
            _sendCommentCommand = new MvxAsyncCommand(SendCommentAsync, CanSendComment);
        }

        protected override int NumbesrOfItemsToFetch
        {
            get { return 100; }
        }

        public ICommand SendCommentCommand
        {
            get { return _sendCommentCommand; }
        }

        public string NewComment
        {
            get { return _newComment; }
            // Raising CanExecuteChanged on every set lets bound controls re-query CanSendComment:
            // typing a first character enables sending, and clearing the text disables it.
            set
            {
                SetProperty(ref _newComment, value);
                _sendCommentCommand.RaiseCanExecuteChanged();
            }
        }

        protected override Type DetailViewModelType
        {
            // Comments have no detail page, so any base-class path that reads this property
            // throws.
            get { throw new Exception("Not detail page for comments"); }
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            // Both keys are read without a presence check, unlike in CommentListViewModelbase.
            // They choose the comments that GetItemsAsync loads and that SendCommentAsync posts
            // to.
            _albumIdentifier = Convert.ToInt32(parameters.Data["AlbumIdentifier"]);
            _pictureIdentifier = Convert.ToInt32(parameters.Data["PictureIdentifier"]);
        }

        protected override Task<PaginationResult<Comment>> GetItemsAsync(int pageIndex, int pageSize)
        {
            return _commentService.GetPictureCommentsAsync(_albumIdentifier, _pictureIdentifier, pageIndex, pageSize);
        }

        /// <summary>
        /// Posts the current text. On success the server's comment goes to the end of the list, and
        /// NewComment is reset through the property so the command disables. On failure the error
        /// is handled, null is returned and the typed text stays for another try.
        /// </summary>
        private async Task<Comment> SendCommentAsync()
        {
            try
            {
                var comment = await _commentService.PostCommentAsync(_albumIdentifier, _pictureIdentifier, _newComment);
                _items.Add(comment);
                NewComment = string.Empty;
                return comment;
            }
            catch (Exception e)
            {
                await HandleException(e);
                return null;
            }
        }

        private bool CanSendComment()
        {
            return !string.IsNullOrEmpty(_newComment);
        }
    }
}
