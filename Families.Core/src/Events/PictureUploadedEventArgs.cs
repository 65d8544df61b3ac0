/*
 * Event data that carries the Picture that finished uploading, fixed at construction.
 */
using System;
using Families.Core.Models;

namespace Families.Core.Events
{
    public class PictureUploadedEventArgs : EventArgs
    {
        public PictureUploadedEventArgs(Picture uploadedPicture)
        {
            UploadedPicture = uploadedPicture;
        }

        public Picture UploadedPicture { get; }
    }
}
