/*
 * Internal messenger payload that lists the local pictures the user selected.
 */
using System.Collections.Generic;
using System.Linq;
using Families.Plugins.PictureChooser.Models;
using MvvmCross.Plugins.Messenger;

namespace Families.Core.Messages
{
    internal class PictureSelectedMessage : MvxMessage
    {
        internal PictureSelectedMessage(object sender, IEnumerable<LocalPictureInfo> selectedPictures) : base(sender)
        {
            // ToList takes a snapshot when the message is built: a lazy source is enumerated once,
            // later changes to it do not reach subscribers, and a null source throws.
            SelectedPictures = selectedPictures.ToList();
        }

        public IEnumerable<LocalPictureInfo> SelectedPictures { get; }
    }
}
