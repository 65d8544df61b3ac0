// Stands in for the photo app's REST server: the JSON it answers, named as the client's models
// read them ([JsonProperty] in Families.Core/src/Models), and the bodies the client sends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FamiliesApi
{
    public partial class Store
    {
        /// <summary>A page as PaginationResult reads it; pages are numbered from 1, as the client asks.</summary>
        public static object Page<T>(IEnumerable<T> items, int page, int size, Func<T, object> view)
        {
            var all = items.ToList();
            size = size > 0 ? size : 20;
            var skip = (Math.Max(page, 1) - 1) * size;
            return new { content = all.Skip(skip).Take(size).Select(view).ToList(), last = skip + size >= all.Count };
        }

        /// <summary>Member; MemberShare adds albumAlreadyShared, MemberFamily inFamily.</summary>
        public Dictionary<string, object> Json(Member m, Member viewer, bool withProfile = false)
        {
            var self = m.Id == viewer.Id;
            return new Dictionary<string, object>
            {
                ["id"] = m.Id,
                ["email"] = m.Email,
                ["name"] = m.Name,
                ["relative"] = viewer.Relatives.Contains(m.Id),
                ["profile"] = self && withProfile ? Profile(m) : null,
                ["invitationCode"] = self ? m.InvitationCode : null,
            };
        }

        private object Profile(Member m) => new
        {
            id = m.Id,
            notificationLevel = m.NotificationLevel,
            files = Pictures.Values.Count(p => p.OwnerId == m.Id),
            maxFiles = MaxFiles,
            emails = m.Email == null ? new object[0] : new object[] { new { email = m.Email, activated = true } },
            nbGodfatherReward = 0,
            premiumAccount = (object)null,
        };

        public object Json(Picture p, Member viewer) => new
        {
            id = p.Id,
            name = p.Name,
            owner = Json(MemberById(p.OwnerId), viewer),
            nbComments = Comments.Count(c => c.PictureId == p.Id),
        };

        /// <summary>An album, or an event with its code, owner and "albums" (which marks it as an
        /// event for the publication converter). The cover leads the pictures: the client takes
        /// the first one as thumbnail.</summary>
        public object Json(Container c, Member viewer)
        {
            var pictures = PicturesOf(c).OrderBy(p => p.Id == c.CoverId ? 0 : 1).Select(p => Json(p, viewer)).ToList();
            var mine = c.OwnerId == viewer.Id;
            if (!c.IsEvent)
                return new { id = c.Id, name = c.Name, date = c.Date, ownsAlbum = mine, filesNumber = c.Pictures.Count, pictures };
            return new
            {
                id = c.Id, name = c.Name, date = c.Date, ownsAlbum = mine, filesNumber = c.Pictures.Count, pictures,
                canInvite = mine, invitationCode = c.CodeActivated ? c.Code : null, codeActivated = c.CodeActivated,
                albums = new object[0], owner = Json(MemberById(c.OwnerId), viewer),
            };
        }

        public object Json(Comment c, Member viewer) => new
        {
            id = c.Id, text = c.Text, owner = Json(MemberById(c.OwnerId), viewer), date = c.Date, pictureId = c.PictureId,
        };

        /// <summary>Family; FamilyShare adds albumAlreadyShared.</summary>
        public Dictionary<string, object> Json(Family f, Member viewer) => new Dictionary<string, object>
        {
            ["id"] = f.Id,
            ["name"] = f.Name,
            ["nbMembers"] = f.Members.Count,
            ["members"] = f.Members.Select(id => Json(MemberById(id), viewer)).ToList(),
        };

        public object Json(Publication p, Member viewer) => new
        {
            id = p.Id,
            album = Json(Containers.First(c => c.Id == p.ContainerId), viewer),
            origin = Json(MemberById(p.OriginId), viewer),
            date = p.Date,
            pictures = p.Pictures.Select(id => Json(Pictures[id], viewer)).ToList(),
        };

        /// <summary>Notification with the fields of its kind only, as the client picks its subtype
        /// (NotificationJsonCreationConverter): "targetFile" and "albumId" for a Comment
        /// (NotificationComment); "accepted" for an Invitation (NotificationAccepted when true, else
        /// NotificationInvitation); "album" for the others that have one (NotificationEvent when the album
        /// has "albums", else NotificationAlbum); nothing more for the rest (Notification).</summary>
        public Dictionary<string, object> Json(Notification n, Member viewer)
        {
            var json = new Dictionary<string, object>
            {
                ["id"] = n.Id,
                ["date"] = n.Date,
                ["seen"] = n.Seen,
                ["origin"] = Json(MemberById(n.OriginId), viewer),
                ["type"] = n.Type,
                ["messages"] = new[] { new { id = n.Id, value = n.Text } },
            };
            if (n.Type == "Comment")
            {
                json["targetFile"] = Json(Pictures[n.PictureId.Value], viewer);
                json["albumId"] = n.ContainerId;
            }
            else if (n.ContainerId != null) json["album"] = Json(Containers.First(c => c.Id == n.ContainerId), viewer);
            if (n.Type == "Invitation") json["accepted"] = n.Accepted;
            return json;
        }
    }

    // Bodies the client sends; names are matched without regard to case ("Name", "QRCodeEnabled"…).

    public class AlbumBody
    {
        public string Name { get; set; }
        public double? Date { get; set; }
        public bool QRCodeEnabled { get; set; }
    }

    public class RegisterBody
    {
        public string Email { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }

    public class PasswordBody
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string NewConfirmPassword { get; set; }
    }

    public class ContactBody
    {
        public string Subject { get; set; }
        public string Message { get; set; }
    }

    public class PushBody
    {
        public string PushNotificationToken { get; set; }
        public string PushNotificationProtocol { get; set; }
    }
}
