// Stands in for the photo app's REST server: the in-memory state and the rules behind each call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FamiliesApi
{
    /// <summary>
    /// An error answered as the client reads it (OauthServiceBase.EnsureResponseMessageStatusCode):
    /// {"message":…}, or {"errors":[{"code","message"}]} when a form has several faults.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(int status, string message) : base(message)
        {
            Status = status;
        }

        public ApiException(int status, List<(string Code, string Message)> errors) : base(errors[0].Message)
        {
            Status = status;
            Errors = errors;
        }

        public int Status { get; }
        public List<(string Code, string Message)> Errors { get; }

        public object Body => Errors == null
            ? new { message = Message }
            : new { errors = Errors.Select(e => new { code = e.Code, message = e.Message }) };
    }

    public class Member
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string InvitationCode { get; set; }
        public string NotificationLevel { get; set; } = "TOTAL";
        public HashSet<int> Relatives { get; } = new HashSet<int>();
        public Dictionary<string, string> Devices { get; } = new Dictionary<string, string>();
    }

    /// <summary>An album, or an event (family album) when IsEvent is set.</summary>
    public class Container
    {
        public int Id { get; set; }
        public bool IsEvent { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public long Date { get; set; }
        public int? CoverId { get; set; }
        public List<int> Pictures { get; } = new List<int>();
        public HashSet<int> Members { get; } = new HashSet<int>();
        public HashSet<int> Families { get; } = new HashSet<int>();
        public string Code { get; set; }
        public bool CodeActivated { get; set; }
    }

    public class Picture
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public int ContainerId { get; set; }
        public string Name { get; set; }
        public string ContentType { get; set; }
        public byte[] Bytes { get; set; }
    }

    public class Comment
    {
        public int Id { get; set; }
        public int PictureId { get; set; }
        public int OwnerId { get; set; }
        public string Text { get; set; }
        public long Date { get; set; }
    }

    public class Family
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public string Name { get; set; }
        public List<int> Members { get; } = new List<int>();
    }

    /// <summary>Pictures a member posted into a container; Audience null means all who see it.</summary>
    public class Publication
    {
        public int Id { get; set; }
        public int ContainerId { get; set; }
        public int OriginId { get; set; }
        public long Date { get; set; }
        public List<int> Pictures { get; set; } = new List<int>();
        public HashSet<int> Audience { get; set; }
    }

    /// <summary>Type is Publication, Comment, Simple or Invitation (the client's NotificationType); an
    /// invitation sent is pending until answered, one accepted goes back to its sender as Accepted.</summary>
    public class Notification
    {
        public int Id { get; set; }
        public int? RecipientId { get; set; }
        public string RecipientEmail { get; set; }
        public int OriginId { get; set; }
        public string Type { get; set; }
        public string Text { get; set; }
        public long Date { get; set; }
        public bool Seen { get; set; }
        public int? ContainerId { get; set; }
        public int? PictureId { get; set; }
        public bool Answered { get; set; }
        public bool Accepted { get; set; }
    }

    public partial class Store
    {
        public const int MaxFiles = 1000;
        private static readonly string[] Levels = { "TOTAL", "PARTIAL", "DISABLED" };
        private readonly Dictionary<string, int> _tokens = new Dictionary<string, int>();
        private readonly Random _random = new Random();
        private int _lastId;

        public List<Member> Members { get; } = new List<Member>();
        public List<Container> Containers { get; } = new List<Container>();
        public Dictionary<int, Picture> Pictures { get; } = new Dictionary<int, Picture>();
        public List<Comment> Comments { get; } = new List<Comment>();
        public List<Family> Families { get; } = new List<Family>();
        public List<Publication> Publications { get; } = new List<Publication>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        /// <summary>What the server would have mailed: password resets, invitations, contact messages.</summary>
        public List<string> Mails { get; } = new List<string>();

        /// <summary>One sequence for everything, so an album and an event never share an id
        /// (api/families?albumId= and api/comments/{albumId}/… take either).</summary>
        private int NextId() => ++_lastId;

        /// <summary>Dates travel as milliseconds since 1970 (MicrosecondEpochConverter reads a long).</summary>
        public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        private static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        private void Mail(string to, string text)
        {
            Mails.Add($"To {to}: {text}");
            Console.WriteLine($"[mail to {to}] {text}");
        }

        private string NewCode()
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string code;
            do code = new string(Enumerable.Range(0, 8).Select(_ => letters[_random.Next(letters.Length)]).ToArray());
            while (Members.Any(m => m.InvitationCode == code) || Containers.Any(c => c.Code == code));
            return code;
        }

        public Member MemberById(int id) =>
            Members.FirstOrDefault(m => m.Id == id) ?? throw new ApiException(404, "This member does not exist");

        // Accounts

        public Member Register(string email, string username, string password, string confirmPassword)
        {
            var errors = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) errors.Add(("email", "A valid e-mail address is required"));
            if (string.IsNullOrWhiteSpace(username)) errors.Add(("username", "A user name is required"));
            if (string.IsNullOrEmpty(password)) errors.Add(("password", "A password is required"));
            else if (password != confirmPassword) errors.Add(("confirmPassword", "The two passwords differ"));
            if (errors.Count > 0) throw new ApiException(400, errors);
            if (Members.Any(m => Same(m.Email, email))) throw new ApiException(409, "An account already uses this e-mail address");
            return AddMember(new Member { Email = email.Trim(), Name = username.Trim(), Password = password });
        }

        private Member AddMember(Member member)
        {
            member.Id = NextId();
            member.InvitationCode = NewCode();
            Members.Add(member);
            return member;
        }

        private string NewToken(Member member)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = member.Id;
            return token;
        }

        /// <summary>The OAuth password grant; the client credentials header is taken as sent.</summary>
        public string SignIn(string grantType, string username, string password)
        {
            if (grantType != "password") throw new ApiException(400, "Unsupported grant type");
            var member = Members.FirstOrDefault(m => Same(m.Email, username));
            if (member?.Password == null || member.Password != password) throw new ApiException(400, "Bad credentials");
            return NewToken(member);
        }

        public Member Caller(string token) =>
            token != null && _tokens.TryGetValue(token, out var id)
                ? MemberById(id)
                : throw new ApiException(401, "Full authentication is required to access this resource");

        public void SignOut(Member me, string token, string deviceId)
        {
            _tokens.Remove(token);
            if (!string.IsNullOrEmpty(deviceId)) me.Devices.Remove(deviceId);
        }

        public void ChangePassword(Member me, string current, string password, string confirmPassword)
        {
            if (me.Password == null || me.Password != current) throw new ApiException(400, "The current password is wrong");
            var errors = new List<(string, string)>();
            if (string.IsNullOrEmpty(password)) errors.Add(("newPassword", "A new password is required"));
            else if (password != confirmPassword) errors.Add(("newConfirmPassword", "The two passwords differ"));
            if (errors.Count > 0) throw new ApiException(400, errors);
            me.Password = password;
        }

        public void RequestPasswordReset(string email)
        {
            var member = Members.FirstOrDefault(m => Same(m.Email, email))
                ?? throw new ApiException(404, "No account uses this e-mail address");
            Mail(member.Email, $"Reset your password with the code {NewCode()}");
        }

        public void SetNotificationLevel(Member me, string level)
        {
            me.NotificationLevel = Levels.FirstOrDefault(l => Same(l, level))
                ?? throw new ApiException(400, "The notification level must be TOTAL, PARTIAL or DISABLED");
        }

        public void RegisterDevice(Member me, string token, string protocol)
        {
            if (string.IsNullOrEmpty(token)) throw new ApiException(400, "A push notification token is required");
            me.Devices[token] = protocol;
        }

        public void Contact(Member me, string subject, string message)
        {
            if (string.IsNullOrWhiteSpace(subject) || string.IsNullOrWhiteSpace(message)) throw new ApiException(400, "A subject and a message are required");
            Mail("contact", $"From {me.Name} <{me.Email}>: {subject}: {message}");
        }

        // Albums and events

        public HashSet<int> Viewers(Container c)
        {
            var viewers = new HashSet<int>(c.Members) { c.OwnerId };
            viewers.UnionWith(Families.Where(f => c.Families.Contains(f.Id)).SelectMany(f => f.Members));
            return viewers;
        }

        public IEnumerable<Container> Visible(Member me, bool isEvent) =>
            Containers.Where(c => c.IsEvent == isEvent && Viewers(c).Contains(me.Id)).OrderByDescending(c => c.Id);

        /// <summary>A container the caller sees; isEvent null takes an album or an event.</summary>
        public Container Find(Member me, int id, bool? isEvent)
        {
            var c = Containers.FirstOrDefault(x => x.Id == id && (isEvent == null || x.IsEvent == isEvent));
            if (c == null || !Viewers(c).Contains(me.Id))
                throw new ApiException(404, isEvent == true ? "This family album does not exist" : "This album does not exist");
            return c;
        }

        public Container Owned(Member me, int id, bool isEvent)
        {
            var c = Find(me, id, isEvent);
            if (c.OwnerId != me.Id) throw new ApiException(403, "Only the owner of this album may do this");
            return c;
        }

        public Container Create(Member me, bool isEvent, string name, long? date, bool codeActivated)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ApiException(400, "An album needs a name");
            var c = new Container { Id = NextId(), IsEvent = isEvent, OwnerId = me.Id, Name = name.Trim(), Date = date ?? Now(), CodeActivated = codeActivated };
            if (isEvent) c.Code = NewCode();
            Containers.Add(c);
            return c;
        }

        public Container Update(Member me, int id, string name, long? date)
        {
            var c = Owned(me, id, false);
            if (string.IsNullOrWhiteSpace(name)) throw new ApiException(400, "An album needs a name");
            c.Name = name.Trim();
            c.Date = date ?? c.Date;
            return c;
        }

        /// <summary>The owner deletes; anyone else leaves an event they were added to.</summary>
        public void Delete(Member me, int id, bool isEvent)
        {
            var c = Find(me, id, isEvent);
            if (c.OwnerId != me.Id)
            {
                if (isEvent && c.Members.Remove(me.Id)) return;
                throw new ApiException(403, isEvent ? "This family album was shared with you through a family" : "Only the owner of this album may do this");
            }
            foreach (var pictureId in c.Pictures.ToList()) DropPicture(Pictures[pictureId]);
            Containers.Remove(c);
            Publications.RemoveAll(p => p.ContainerId == c.Id);
            Notifications.RemoveAll(n => n.ContainerId == c.Id);
        }

        public Container Join(Member me, string code)
        {
            var c = Containers.FirstOrDefault(x => x.IsEvent && x.CodeActivated && Same(x.Code, code))
                ?? throw new ApiException(404, "No family album has this code");
            if (!Viewers(c).Contains(me.Id))
            {
                c.Members.Add(me.Id);
                Notify(c.OwnerId, me, "Publication", $"{me.Name} joined your family album \"{c.Name}\"", c.Id);
            }
            return c;
        }

        public void SetCover(Member me, int id, bool isEvent, int pictureId)
        {
            var c = Owned(me, id, isEvent);
            if (!c.Pictures.Contains(pictureId)) throw new ApiException(404, "This photo is not in this album");
            c.CoverId = pictureId;
        }

        /// <summary>Shares or unshares with members or families; each member who can now see the
        /// container gets a notification and a publication of its pictures.</summary>
        public void Share(Member me, int id, bool isEvent, bool families, int[] ids, bool share)
        {
            var c = Owned(me, id, isEvent);
            if (share)
            {
                foreach (var x in ids)
                {
                    if (families && !Families.Any(f => f.Id == x && f.OwnerId == me.Id)) throw new ApiException(400, "This family is not one of yours");
                    if (!families && !me.Relatives.Contains(x)) throw new ApiException(400, "This member is not one of your relatives");
                }
            }
            var before = Viewers(c);
            foreach (var x in ids)
            {
                if (share) (families ? c.Families : c.Members).Add(x);
                else (families ? c.Families : c.Members).Remove(x);
            }
            var newcomers = Viewers(c);
            newcomers.ExceptWith(before);
            if (newcomers.Count == 0) return;
            Publications.Add(new Publication { Id = NextId(), ContainerId = c.Id, OriginId = me.Id, Date = Now(), Pictures = c.Pictures.ToList(), Audience = newcomers });
            foreach (var memberId in newcomers)
                Notify(memberId, me, "Publication", $"{me.Name} shared {(isEvent ? "the family album" : "the album")} \"{c.Name}\" with you", c.Id);
        }

        // Pictures and comments

        /// <summary>Albums take their owner's photos; events take any attendee's.</summary>
        public Picture Upload(Member me, int id, bool isEvent, string name, string contentType, byte[] bytes)
        {
            var c = isEvent ? Find(me, id, true) : Owned(me, id, false);
            if (bytes.Length == 0) throw new ApiException(400, "The photo is empty");
            if (Pictures.Values.Count(p => p.OwnerId == me.Id) >= MaxFiles) throw new ApiException(403, $"You have reached your limit of {MaxFiles} photos");
            var picture = new Picture { Id = NextId(), OwnerId = me.Id, ContainerId = c.Id, Name = name, ContentType = contentType ?? "image/jpeg", Bytes = bytes };
            Pictures[picture.Id] = picture;
            c.Pictures.Add(picture.Id);
            // Photos posted in a row by one member make one publication.
            var last = Publications.LastOrDefault(p => p.ContainerId == c.Id);
            if (last != null && last.OriginId == me.Id && last.Audience == null) last.Pictures.Add(picture.Id);
            else Publications.Add(new Publication { Id = NextId(), ContainerId = c.Id, OriginId = me.Id, Date = Now(), Pictures = { picture.Id } });
            return picture;
        }

        /// <summary>Newest first.</summary>
        public IEnumerable<Picture> PicturesOf(Container c) => Enumerable.Reverse(c.Pictures).Select(id => Pictures[id]);

        public Picture Document(Member me, int pictureId)
        {
            if (!Pictures.TryGetValue(pictureId, out var picture) || !Viewers(Containers.First(c => c.Id == picture.ContainerId)).Contains(me.Id))
                throw new ApiException(404, "This photo does not exist");
            return picture;
        }

        public IEnumerable<Picture> Files(Member me) => Pictures.Values.Where(p => p.OwnerId == me.Id).OrderByDescending(p => p.Id);

        public void DeleteDocument(Member me, int pictureId)
        {
            var picture = Document(me, pictureId);
            if (picture.OwnerId != me.Id) throw new ApiException(403, "Only the owner of this photo may delete it");
            DropPicture(picture);
        }

        public void RemovePicture(Member me, int id, bool isEvent, int pictureId)
        {
            var c = Find(me, id, isEvent);
            if (!c.Pictures.Contains(pictureId)) throw new ApiException(404, "This photo is not in this album");
            var picture = Pictures[pictureId];
            if (picture.OwnerId != me.Id && c.OwnerId != me.Id) throw new ApiException(403, "Only the owner of this photo or album may remove it");
            DropPicture(picture);
        }

        private void DropPicture(Picture picture)
        {
            var c = Containers.First(x => x.Id == picture.ContainerId);
            c.Pictures.Remove(picture.Id);
            if (c.CoverId == picture.Id) c.CoverId = null;
            Pictures.Remove(picture.Id);
            Comments.RemoveAll(x => x.PictureId == picture.Id);
            Notifications.RemoveAll(n => n.PictureId == picture.Id);
            foreach (var publication in Publications) publication.Pictures.Remove(picture.Id);
            Publications.RemoveAll(p => p.Audience == null && p.Pictures.Count == 0);
        }

        private Picture PictureIn(Member me, int containerId, int pictureId)
        {
            var c = Find(me, containerId, null);
            if (!c.Pictures.Contains(pictureId)) throw new ApiException(404, "This photo is not in this album");
            return Pictures[pictureId];
        }

        /// <summary>Oldest first, as the client appends a new comment at the end.</summary>
        public IEnumerable<Comment> CommentsOf(Member me, int containerId, int pictureId)
        {
            var picture = PictureIn(me, containerId, pictureId);
            return Comments.Where(x => x.PictureId == picture.Id);
        }

        public IEnumerable<Comment> CommentsOf(Container c) => Comments.Where(x => c.Pictures.Contains(x.PictureId));

        public Comment AddComment(Member me, int containerId, int pictureId, string text)
        {
            var picture = PictureIn(me, containerId, pictureId);
            if (string.IsNullOrWhiteSpace(text)) throw new ApiException(400, "A comment needs a text");
            var comment = new Comment { Id = NextId(), PictureId = picture.Id, OwnerId = me.Id, Text = text, Date = Now() };
            Comments.Add(comment);
            if (picture.OwnerId != me.Id)
                Notify(picture.OwnerId, me, "Comment", $"{me.Name} commented on your photo: {text}", picture.ContainerId, picture.Id);
            return comment;
        }

        // Families

        public IEnumerable<Family> FamiliesOf(Member me) => Families.Where(f => f.OwnerId == me.Id);

        public Family FamilyOf(Member me, int id) =>
            Families.FirstOrDefault(f => f.Id == id && f.OwnerId == me.Id) ?? throw new ApiException(404, "This family does not exist");

        public Family CreateFamily(Member me, string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ApiException(400, "A family needs a name");
            var family = new Family { Id = NextId(), OwnerId = me.Id, Name = name.Trim() };
            Families.Add(family);
            return family;
        }

        public void DeleteFamily(Member me, int id)
        {
            var family = FamilyOf(me, id);
            Families.Remove(family);
            foreach (var c in Containers) c.Families.Remove(family.Id);
        }

        public void AddToFamily(Member me, int id, int[] memberIds)
        {
            var family = FamilyOf(me, id);
            if (memberIds.Any(x => !me.Relatives.Contains(x))) throw new ApiException(400, "This member is not one of your relatives");
            family.Members.AddRange(memberIds.Where(x => !family.Members.Contains(x)).Distinct());
        }

        public void RemoveFromFamily(Member me, int id, int[] memberIds) => FamilyOf(me, id).Members.RemoveAll(memberIds.Contains);

        // Relatives and invitations

        public IEnumerable<Member> RelativesOf(Member me) => me.Relatives.Select(MemberById).OrderBy(m => m.Name);

        public void Unlink(Member me, int id)
        {
            if (!me.Relatives.Remove(id)) throw new ApiException(404, "This member is not one of your relatives");
            var other = MemberById(id);
            other.Relatives.Remove(me.Id);
            foreach (var (owner, relative) in new[] { (me, other), (other, me) })
            {
                foreach (var family in FamiliesOf(owner)) family.Members.Remove(relative.Id);
                foreach (var album in Containers.Where(c => !c.IsEvent && c.OwnerId == owner.Id)) album.Members.Remove(relative.Id);
            }
        }

        private void Link(Member a, Member b)
        {
            a.Relatives.Add(b.Id);
            b.Relatives.Add(a.Id);
        }

        public void InviteByEmail(Member me, string email)
        {
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@')) throw new ApiException(400, "A valid e-mail address is required");
            if (Same(me.Email, email)) throw new ApiException(400, "You cannot invite yourself");
            var member = Members.FirstOrDefault(m => Same(m.Email, email));
            if (member != null && me.Relatives.Contains(member.Id)) throw new ApiException(409, "This member is already one of your relatives");
            if (Notifications.Any(n => n.Type == "Invitation" && !n.Answered && n.OriginId == me.Id && Same(n.RecipientEmail, email)))
                throw new ApiException(409, "This address has already been invited");
            Notifications.Add(new Notification { Id = NextId(), RecipientEmail = email.Trim(), OriginId = me.Id, Type = "Invitation", Text = $"{me.Name} invites you to join their relatives", Date = Now() });
            Mail(email.Trim(), $"{me.Name} invites you to join their relatives");
        }

        /// <summary>A member's own code, read from them or their QR code, links both at once.</summary>
        public Member InviteByCode(Member me, string code)
        {
            var member = Members.FirstOrDefault(m => Same(m.InvitationCode, code)) ?? throw new ApiException(404, "No member has this code");
            if (member.Id == me.Id) throw new ApiException(400, "This is your own code");
            if (!me.Relatives.Contains(member.Id))
            {
                Link(me, member);
                Notify(member.Id, me, "Simple", $"{me.Name} added you to their relatives");
            }
            return member;
        }

        private bool IsFor(Notification n, Member me) => n.RecipientId == me.Id || (n.RecipientId == null && Same(n.RecipientEmail, me.Email));

        public IEnumerable<Notification> NotificationsOf(Member me) => Notifications.Where(n => IsFor(n, me)).OrderByDescending(n => n.Id);

        public IEnumerable<Notification> PendingInvitations(Member me) =>
            NotificationsOf(me).Where(n => n.Type == "Invitation" && !n.Answered);

        public void Answer(Member me, int id, bool accept)
        {
            var invitation = PendingInvitations(me).FirstOrDefault(n => n.Id == id) ?? throw new ApiException(404, "This invitation does not exist");
            invitation.Answered = true;
            invitation.Seen = true;
            invitation.Accepted = accept;
            if (!accept) return;
            Link(me, MemberById(invitation.OriginId));
            // An answered invitation with "accepted" is what the client opens as the new relative.
            var accepted = Notify(invitation.OriginId, me, "Invitation", $"{me.Name} accepted your invitation");
            accepted.Answered = accepted.Accepted = true;
        }

        private Notification Notify(int recipientId, Member origin, string type, string text, int? containerId = null, int? pictureId = null)
        {
            var notification = new Notification
            {
                Id = NextId(), RecipientId = recipientId, OriginId = origin.Id, Type = type, Text = text,
                Date = Now(), ContainerId = containerId, PictureId = pictureId
            };
            Notifications.Add(notification);
            return notification;
        }

        // Feed

        public IEnumerable<Publication> Feed(Member me) =>
            Publications.Where(p => (p.Audience == null || p.Audience.Contains(me.Id)) && Viewers(Containers.First(c => c.Id == p.ContainerId)).Contains(me.Id))
                .OrderByDescending(p => p.Id);

        public Publication PublicationOf(Member me, int id) =>
            Feed(me).FirstOrDefault(p => p.Id == id) ?? throw new ApiException(404, "This publication does not exist");
    }
}
