/*
 * Drives the sync page of a FamiliesApp, then talks to the HTTP server it starts on port 5050,
 * through a shared HttpClient and once through a raw socket. Get retries until the server's thread
 * is listening. Upload builds the multipart body by hand, so a test can pick the file name, drop
 * it, or send arbitrary bytes. The tests cover listing (HTML and XML), downloading, uploading, a
 * download cut off by the client, and uploads that leave nothing behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Families.Tests
{
    /// <summary>The sync page: its web server on port 5050 lists, serves and takes family files.</summary>
    public class SyncTests
    {
        /// <summary>
        /// Relative paths such as "" or "family.sqlite" resolve against this loopback base address,
        /// so every request reaches the app's server.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:5050/") };

        /// <summary>GET from the server, which the page starts on a thread of its own.</summary>
        private static HttpResponseMessage Get(string path)
        {
            // Failures on the first 50 tries are caught, each followed by 100 ms, so the server
            // has about 5 seconds to start; the 51st failure escapes because the filter is then
            // false.
            for (int i = 0; ; i++)
            {
                try
                {
                    // Blocking on Result wraps a refused connection in an AggregateException,
                    // which is why the catch names that type.
                    return Client.GetAsync(path).Result;
                }
                catch (AggregateException) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>Uploads as the page's form does in a browser: the file, then the button.</summary>
        private static string Upload(string filename, byte[] data, bool withFilename = true)
        {
            // The boundary XyZ must match the one declared in the Content-Type header below;
            // without withFilename the part carries no filename parameter.
            var head = "--XyZ\r\nContent-Disposition: form-data; name=\"file\"" + (withFilename ? "; filename=\"" + filename + "\"" : "")
                + "\r\nContent-Type: application/octet-stream\r\n\r\n";
            // The CRLF before "--XyZ" ends the file's bytes; a second field, button=Upload,
            // follows, and "--XyZ--" closes the body.
            var tail = "\r\n--XyZ\r\nContent-Disposition: form-data; name=\"button\"\r\n\r\nUpload\r\n--XyZ--\r\n";
            // Only the headers go through ASCII; the file's bytes are joined in unchanged, so
            // binary data survives.
            var content = new ByteArrayContent(Encoding.ASCII.GetBytes(head).Concat(data).Concat(Encoding.ASCII.GetBytes(tail)).ToArray());
            // Set without validation so the boundary parameter is kept exactly as written.
            content.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=XyZ");
            return Client.PostAsync("", content).Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void TheServerListsServesAndTakesFamilyFiles()
        {
            using (var app = new FamiliesApp())
            {
                var family = Path.Combine(AppContext.DocumentsRoot, "family.sqlite");
                app.Do("tap", SR.Get("Sync"));
                // The page shows the device's address with the port, for typing into a PC.
                Assert.Contains(Util.GetCurrentIPAddress() + ":5050", app.Text);
                Assert.Contains("<a href=\"family.sqlite\">", Get("").Content.ReadAsStringAsync().Result);
                Assert.Contains("<File>family.sqlite</File>", Get("?format=xml").Content.ReadAsStringAsync().Result);
                var data = Get("family.sqlite").Content.ReadAsByteArrayAsync().Result;
                Assert.Equal(File.ReadAllBytes(family), data);
                // Sending the downloaded bytes back under a new name; the answer page already
                // lists the new file.
                Assert.Contains("<a href=\"copy.sqlite\">", Upload("copy.sqlite", data));
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(AppContext.DocumentsRoot, "copy.sqlite")));
                // The message names the file without its extension, so "copy" rather than
                // "copy.sqlite".
                Assert.Contains(string.Format(SR.Get("ReadFromPC"), "copy"), app.Screen.Render());
                app.Run("back");
                Assert.Contains("copy", app.Text);
            }
        }

        [Fact]
        public void ADownloadCutOffMidwayIsTold()
        {
            using (var app = new FamiliesApp())
            {
                // A file far larger than the connection holds, and a PC that goes away after its start.
                using (var file = File.Create(Path.Combine(AppContext.DocumentsRoot, "big.sqlite")))
                    file.SetLength(256L * 1024 * 1024);
                app.Do("tap", SR.Get("Sync"));
                // Waits until the server answers before the raw socket connects.
                Get("");
                using (var pc = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    pc.Connect(IPAddress.Loopback, 5050);
                    pc.Send(Encoding.ASCII.GetBytes("GET /big.sqlite HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n"));
                    pc.Receive(new byte[4096]);
                    // A zero linger time makes closing the socket reset the connection at once, so
                    // the server's next write fails mid-transfer.
                    pc.LingerState = new LingerOption(true, 0);
                }
                // Runs "help" up to 100 times, 100 ms apart, about 10 seconds, until the error
                // dialog shows.
                for (int i = 0; i < 100 && !app.Run("help").Contains("Exception while transferring file"); i++)
                    Thread.Sleep(100);
                Assert.Contains("Exception while transferring file", app.Text);
                app.Answer(SR.Get("OK"));
                app.Run("back");
            }
        }

        [Fact]
        public void AnUploadIsCutAtItsBoundaryAndRefusedWhenBadOrOutsideTheFolder()
        {
            using (var app = new FamiliesApp())
            {
                app.Do("tap", SR.Get("Sync"));
                Get("");
                // Any bytes come through; a file whose status can't be read is listed, for the PC too.
                var data = Encoding.ASCII.GetBytes("notes\r\n--\r\n").Concat(new byte[] { 0, 255, 13, 10 }).ToArray();
                Upload("notes.sqlite", data);
                Assert.Equal(data, File.ReadAllBytes(Path.Combine(AppContext.DocumentsRoot, "notes.sqlite")));
                Assert.Contains("notes.sqlite", Get("").Content.ReadAsStringAsync().Result);
                Assert.Contains("<File>notes.sqlite</File>", Get("?format=xml").Content.ReadAsStringAsync().Result);
                // A part with no filename is refused as an invalid format.
                Upload("bad.sqlite", data, false);
                // A name leading out of the documents folder is refused as an invalid file name.
                Upload("../outside.sqlite", data);
                Assert.False(File.Exists(Path.Combine(AppContext.DocumentsRoot, "..", "outside.sqlite")));
                // Sorted by name so the check does not rest on directory order; neither refused
                // upload left a file.
                Assert.Equal(new[] { "family.sqlite", "notes.sqlite" }, Directory.GetFiles(AppContext.DocumentsRoot, "*.sqlite").Select(Path.GetFileName).OrderBy(n => n));
                var text = app.Screen.Render();
                Assert.Contains(SR.Get("Error unpacking file") + ": Invalid file upload format", text);
                Assert.Contains(SR.Get("Error unpacking file") + ": Invalid file name", text);
                app.Run("back");
            }
        }
    }
}
