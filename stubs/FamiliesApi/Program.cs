// Stands in for the photo app's REST server: the calls of Families.Core/src/Services, served on
// 127.0.0.1 from memory. `dotnet run --project stubs/FamiliesApi -- 5080`, or
// FamiliesApiServer.StartAsync() inside a test (a free port when none is given).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace FamiliesApi
{
    public sealed class FamiliesApiServer : IAsyncDisposable
    {
        private static readonly JsonSerializerOptions BodyOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
        };

        private readonly WebApplication _app;

        private FamiliesApiServer(WebApplication app, Store store, string address)
        {
            _app = app;
            Store = store;
            Address = address;
        }

        /// <summary>The host root, ending in a slash, as the client's ApiBase takes it.</summary>
        public string Address { get; }

        public Store Store { get; }

        public static async Task Main(string[] args)
        {
            await using var server = await StartAsync(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("Now listening on: " + server.Address.TrimEnd('/'));
            await server._app.WaitForShutdownAsync();
        }

        public static async Task<FamiliesApiServer> StartAsync(int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            var store = new Store();
            var gate = new SemaphoreSlim(1);
            app.Use(async (context, next) =>
            {
                // One call at a time: the store is plain collections.
                await gate.WaitAsync();
                try
                {
                    await next(context);
                }
                catch (ApiException e)
                {
                    context.Response.Clear();
                    context.Response.StatusCode = e.Status;
                    await context.Response.WriteAsJsonAsync(e.Body);
                }
                finally
                {
                    gate.Release();
                }
            });
            Map(app, store);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new FamiliesApiServer(app, store, address.TrimEnd('/') + "/");
        }

        public Task StopAsync() => _app.StopAsync();

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }

        private static void Map(WebApplication app, Store s)
        {
            // A handler gets the signed-in member (401 without a valid token); null answers 200 with no body.
            void On(string method, string path, Func<HttpContext, Member, Task<object>> handle, bool anonymous = false) =>
                app.MapMethods(path, new[] { method }, async (HttpContext c) =>
                {
                    var result = await handle(c, anonymous ? null : s.Caller(Token(c)));
                    return result as IResult ?? (result == null ? Results.Ok() : Results.Json(result));
                });

            // Accounts (AuthenticationService, ContactService, PushNotificationService)
            On("POST", "/oauth/token", async (c, _) =>
            {
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : throw new ApiException(400, "The token request must be a form");
                return new { access_token = s.SignIn(form["grant_type"], form["username"], form["password"]) };
            }, true);
            On("POST", "/api/register", async (c, _) =>
            {
                var b = await Body<RegisterBody>(c);
                var member = s.Register(b.Email, b.Username, b.Password, b.ConfirmPassword);
                return s.Json(member, member, true);
            }, true);
            // No sign-in service here can check an external token: every external sign-in is refused.
            On("POST", "/api/authenticate/{provider}", (c, _) => throw new ApiException(401, "External sign-in cannot be checked by this server"), true);
            On("POST", "/api/profiles/passwords/forgot", async (c, _) => { s.RequestPasswordReset(await Text(c)); return null; }, true);
            On("GET", "/api/members", async (c, me) => s.Json(me, me, true));
            On("PUT", "/api/profiles/passwords", async (c, me) =>
            {
                var b = await Body<PasswordBody>(c);
                s.ChangePassword(me, b.CurrentPassword, b.NewPassword, b.NewConfirmPassword);
                return null;
            });
            On("PUT", "/api/profiles/notifications", async (c, me) => { s.SetNotificationLevel(me, c.Request.Query["notificationLevel"]); return null; });
            On("GET", "/api/logout", async (c, me) => { s.SignOut(me, Token(c), c.Request.Query["deviceId"]); return null; });
            On("POST", "/api/members/register", async (c, me) =>
            {
                var b = await Body<PushBody>(c);
                s.RegisterDevice(me, b.PushNotificationToken, b.PushNotificationProtocol);
                return null;
            });
            On("POST", "/api/members/contact", async (c, me) =>
            {
                var b = await Body<ContactBody>(c);
                s.Contact(me, b.Subject, b.Message);
                return null;
            });

            // Albums (AlbumService) and events, the family albums (EventService)
            foreach (var (resource, isEvent) in new[] { ("albums", false), ("familyAlbums", true) })
            {
                var root = "/api/" + resource;
                var item = root + "/{id:int}";
                On("GET", root, async (c, me) => Store.Page(s.Visible(me, isEvent), Number(c, "page"), Number(c, "pageSize"), x => s.Json(x, me)));
                On("GET", item, async (c, me) => s.Json(s.Find(me, Id(c), isEvent), me));
                On("DELETE", item, async (c, me) => { s.Delete(me, Id(c), isEvent); return null; });
                On("GET", item + "/pictures", async (c, me) =>
                    Store.Page(s.PicturesOf(s.Find(me, Id(c), isEvent)), Number(c, "page"), Number(c, "pageSize"), p => s.Json(p, me)));
                On("GET", item + "/comments", async (c, me) =>
                    Store.Page(s.CommentsOf(s.Find(me, Id(c), isEvent)), Number(c, "page"), Number(c, "pageSize"), x => s.Json(x, me)));
                On("POST", item, async (c, me) =>
                {
                    var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                    var file = form?.Files["attachment"] ?? throw new ApiException(400, "The photo must come in the multipart field \"attachment\"");
                    using var bytes = new MemoryStream();
                    await file.CopyToAsync(bytes);
                    return s.Json(s.Upload(me, Id(c), isEvent, file.FileName, file.ContentType, bytes.ToArray()), me);
                });
                On("PUT", item + "/cover/{pictureId:int}", async (c, me) => { s.SetCover(me, Id(c), isEvent, Id(c, "pictureId")); return null; });
                On("DELETE", item + "/pictures/{pictureId:int}", async (c, me) => { s.RemovePicture(me, Id(c), isEvent, Id(c, "pictureId")); return null; });
                foreach (var families in new[] { false, true })
                {
                    var path = item + (families ? "/families/{ids}" : "/members/{ids}");
                    On("POST", path, async (c, me) => { s.Share(me, Id(c), isEvent, families, Ids((string)c.Request.RouteValues["ids"]), true); return null; });
                    On("DELETE", path, async (c, me) => { s.Share(me, Id(c), isEvent, families, Ids((string)c.Request.RouteValues["ids"]), false); return null; });
                }
            }
            On("POST", "/api/albums", async (c, me) =>
            {
                var b = await Body<AlbumBody>(c);
                return s.Json(s.Create(me, false, b.Name, Date(b.Date), false), me);
            });
            On("PUT", "/api/albums/{id:int}", async (c, me) =>
            {
                var b = await Body<AlbumBody>(c);
                return s.Json(s.Update(me, Id(c), b.Name, Date(b.Date)), me);
            });
            On("GET", "/api/albums/shared", async (c, me) =>
                Store.Page(s.Visible(me, false).Where(a => a.OwnerId == Number(c, "memberId")), Number(c, "page"), Number(c, "pageSize"), x => s.Json(x, me)));
            On("POST", "/api/familyAlbums", async (c, me) =>
            {
                var b = await Body<AlbumBody>(c);
                return s.Json(s.Create(me, true, b.Name, Date(b.Date), b.QRCodeEnabled), me);
            });
            On("POST", "/api/familyAlbums/code/{code}", async (c, me) => s.Json(s.Join(me, (string)c.Request.RouteValues["code"]), me));
            On("GET", "/api/familyAlbums/{id:int}/members", async (c, me) =>
                s.Viewers(s.Find(me, Id(c), true)).Select(id => s.Json(s.MemberById(id), me)).ToList());

            // Pictures (DocumentService) and comments (CommentService); Picasso sends ?access_token=
            On("GET", "/api/files", async (c, me) => Store.Page(s.Files(me), Number(c, "page"), Number(c, "pageSize"), p => s.Json(p, me)));
            On("GET", "/api/documents/{id:int}", async (c, me) => s.Json(s.Document(me, Id(c)), me));
            On("DELETE", "/api/documents/{id:int}", async (c, me) => { s.DeleteDocument(me, Id(c)); return null; });
            foreach (var stream in new[] { "/stream", "/stream/miniature" })
            {
                On("GET", "/api/documents/pictures/{id:int}" + stream, async (c, me) =>
                {
                    var picture = s.Document(me, Id(c));
                    return Results.Bytes(picture.Bytes, picture.ContentType);
                });
            }
            var comments = "/api/comments/{albumId:int}/{pictureId:int}";
            On("GET", comments, async (c, me) =>
                Store.Page(s.CommentsOf(me, Id(c, "albumId"), Id(c, "pictureId")), Number(c, "page"), Number(c, "pageSize"), x => s.Json(x, me)));
            On("POST", comments, async (c, me) => s.Json(s.AddComment(me, Id(c, "albumId"), Id(c, "pictureId"), await Text(c)), me));

            // Families, relatives and invitations (RelativeService, InvitationService)
            On("GET", "/api/families", async (c, me) =>
            {
                var shared = c.Request.Query.ContainsKey("albumId") ? s.Find(me, Number(c, "albumId"), null) : null;
                return s.FamiliesOf(me).Select(f =>
                {
                    var json = s.Json(f, me);
                    if (shared != null) json["albumAlreadyShared"] = shared.Families.Contains(f.Id);
                    return json;
                }).ToList();
            });
            On("POST", "/api/families", async (c, me) => s.Json(s.CreateFamily(me, await Text(c)), me));
            On("GET", "/api/families/{id:int}", async (c, me) => s.Json(s.FamilyOf(me, Id(c)), me));
            On("DELETE", "/api/families/{id:int}", async (c, me) => { s.DeleteFamily(me, Id(c)); return null; });
            On("GET", "/api/families/{id:int}/members", async (c, me) => s.FamilyOf(me, Id(c)).Members.Select(id =>
            {
                var json = s.Json(s.MemberById(id), me);
                json["inFamily"] = true;
                return json;
            }).ToList());
            On("POST", "/api/families/{id:int}/members", async (c, me) => { s.AddToFamily(me, Id(c), Ids(await Text(c))); return null; });
            On("DELETE", "/api/families/{id:int}/members", async (c, me) => { s.RemoveFromFamily(me, Id(c), Ids(await Text(c))); return null; });
            On("GET", "/api/members/relatives", async (c, me) =>
            {
                var query = c.Request.Query;
                var shared = query.ContainsKey("albumId") ? s.Find(me, Number(c, "albumId"), false)
                    : query.ContainsKey("familyAlbumId") ? s.Find(me, Number(c, "familyAlbumId"), true) : null;
                var family = query.ContainsKey("familiesId[]") ? s.FamilyOf(me, Number(c, "familiesId[]")) : null;
                return Store.Page(s.RelativesOf(me), Number(c, "page"), Number(c, "pageSize"), m =>
                {
                    var json = s.Json(m, me);
                    if (shared != null) json["albumAlreadyShared"] = shared.Members.Contains(m.Id);
                    if (family != null) json["inFamily"] = family.Members.Contains(m.Id);
                    return json;
                });
            });
            On("GET", "/api/members/{id:int}", async (c, me) => s.Json(s.MemberById(Id(c)), me));
            On("DELETE", "/api/members/{id:int}/delete", async (c, me) => { s.Unlink(me, Id(c)); return null; });
            On("POST", "/api/invitations/email", async (c, me) => { s.InviteByEmail(me, await Text(c)); return null; });
            On("POST", "/api/invitations/code", async (c, me) => s.Json(s.InviteByCode(me, await Text(c)), me));
            On("GET", "/api/invitations/unseen", async (c, me) => s.PendingInvitations(me).Select(n => s.Json(n, me)).ToList());
            On("POST", "/api/invitations/{id:int}", async (c, me) => { s.Answer(me, Id(c), true); return null; });
            On("DELETE", "/api/invitations/{id:int}", async (c, me) => { s.Answer(me, Id(c), false); return null; });

            // Feed (FeedService; its page size is "size") and notifications (NotificationService)
            On("GET", "/api/publications", async (c, me) =>
                Store.Page(s.Feed(me), Number(c, "page"), Number(c, "size"), p => s.Json(p, me)));
            On("GET", "/api/publications/{id:int}", async (c, me) => s.Json(s.PublicationOf(me, Id(c)), me));
            On("GET", "/api/events", async (c, me) =>
                Store.Page(s.NotificationsOf(me), Number(c, "page"), Number(c, "pageSize"), n =>
                {
                    // Read once, a notification is seen.
                    var json = s.Json(n, me);
                    n.Seen = true;
                    return json;
                }));
        }

        private static string Token(HttpContext c)
        {
            var header = c.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : (string)c.Request.Query["access_token"];
        }

        private static int Id(HttpContext c, string name = "id") => int.Parse((string)c.Request.RouteValues[name]);

        private static int Number(HttpContext c, string name) =>
            int.TryParse(c.Request.Query[name], out var value) ? value : 0;

        private static long? Date(double? date) => date.HasValue ? (long)Math.Round(date.Value) : null;

        private static async Task<T> Body<T>(HttpContext c) where T : new()
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(c.Request.Body, BodyOptions) ?? new T();
            }
            catch (JsonException)
            {
                throw new ApiException(400, "The request body is not valid JSON");
            }
        }

        /// <summary>A raw text body (an e-mail, a name, a code, a comment), sent with a JSON content type
        /// but not quoted; a quoted one is taken too.</summary>
        private static async Task<string> Text(HttpContext c)
        {
            using var reader = new StreamReader(c.Request.Body);
            var text = (await reader.ReadToEndAsync()).Trim();
            if (text.StartsWith("\""))
            {
                try
                {
                    text = JsonSerializer.Deserialize<string>(text);
                }
                catch (JsonException)
                {
                }
            }
            return text;
        }

        /// <summary>Ids as the client sends them: "3,7" in a path, 5 or [3,7] in a body.</summary>
        private static int[] Ids(string text)
        {
            text = text.Trim();
            try
            {
                return JsonSerializer.Deserialize<int[]>(text.StartsWith("[") ? text : "[" + text + "]");
            }
            catch (JsonException)
            {
                throw new ApiException(400, "Ids must be numbers");
            }
        }
    }
}
