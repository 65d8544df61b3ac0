using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Families.Core.Models;
using Families.Core.Parameters;
using Families.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Families.Core.ViewModels
{
    /// <summary>
    /// One picture of an album, opened from comments, notifications and pushes with its PictureData:
    /// the picture and its comments, where a new one can be posted.
    /// </summary>
    public class PictureViewModel : FamiliesViewModelBase<PictureData>
    {
        private readonly IDocumentService _documentService;
        private Picture _picture;

        public PictureViewModel(IDocumentService documentService = null)
        {
            _documentService = documentService ?? Mvx.Resolve<IDocumentService>();
        }

        public Picture Picture
        {
            get => _picture;
            private set => SetProperty(ref _picture, value);
        }

        public CommentListViewModel Comments { get; private set; }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The comment list reads the album and picture from its bundle, as the slideshow hands them.
            Comments = Mvx.IocConstruct<CommentListViewModel>();
            Comments.Init(new MvxBundle(new Dictionary<string, string>
            {
                { Constants.NavigationParameters.AlbumIdentifier, Parameter.AlbumId.ToString() },
                { Constants.NavigationParameters.PictureIdentifier, Parameter.PictureId.ToString() }
            }));

            try
            {
                Picture = await _documentService.GetPictureDocumentAsync(Parameter.PictureId);
            }
            catch (Exception e)
            {
                await HandleException(e);
            }
        }
    }
}
