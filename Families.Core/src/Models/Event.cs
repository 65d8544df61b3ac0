/*
 * Event model shared by business and personal events: server metadata, a picture list that grows
 * through AddPicture, nested albums, and a thumbnail URI that raises change notifications.
 * Equality and hashing use Id only, within one runtime type, so an EventBusiness and an
 * EventPersonnal with the same Id are not equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Families.Core.Converters;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;

namespace Families.Core.Models
{
    public class Event : MvxNotifyPropertyChanged, IEntity, IOwnerEntity, IPictureContainer
    {
        private readonly List<Picture> _pictures;
        private readonly List<Album> _albums;
        private Uri _thumbnailUri;

        /// <summary>
        /// codeActivated is optional and is false unless passed; the EventBusiness and
        /// EventPersonnal constructors never pass it.
        /// </summary>
        public Event(int id, int count, string name, IEnumerable<Picture> pictures, DateTime date,
            bool canInvite, List<Album> albums, bool isMine, string invitationCode, bool codeActivated = false)
        {
            Id = id;
            Count = count;
            Name = name;
            // Pictures are copied into a new list, and null becomes an empty one, so AddPicture
            // always has a list to append to.
            _pictures = pictures?.ToList() ?? new List<Picture>();
            Date = date;
            CanInvite = canInvite;

            // Albums keep the caller's list without a copy or a null fallback, so Ablums returns
            // null when null is passed and reflects later changes made through that list.
            _albums = albums;
            IsMine = isMine;
            CodeActivated = codeActivated;
            InvitationCode = invitationCode;
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("canInvite")]
        public bool CanInvite { get; private set; }

        [JsonProperty("invitationCode")]
        public string InvitationCode { get; private set; }

        [JsonProperty("codeActivated")]
        public bool CodeActivated { get; private set; }

        [JsonProperty("ownsAlbum")]
        public bool IsMine { get; private set; }

        [JsonProperty("name")]
        public string Name { get; private set; }

        [JsonProperty("pictures")]
        public IEnumerable<Picture> Pictures
        {
            get { return _pictures; }
        }

        [JsonProperty("albums")]
        public IEnumerable<Album> Ablums
        {
            get { return _albums; }
        }

        [JsonProperty("date"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime Date { get; private set; }

        [JsonProperty("filesNumber")]
        public int Count { get; private set; }

        public Uri ThumbnailUri
        {
            get { return _thumbnailUri; }
            private set { this.SetProperty(ref _thumbnailUri, value); }
        }

        public void SetThumbnailUrl(Uri thumbnailUri)
        {
            ThumbnailUri = thumbnailUri;
        }

        public void AddPicture(Picture pictureToAdd)
        {
            _pictures.Add(pictureToAdd);
            // Count comes from filesNumber and is never recomputed from the list; each call adds
            // one picture and one to Count.
            Count += 1;
        }

        protected bool Equals(Event other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((Event) obj);
        }
    }
}
