/*
 * Runs a small HTTP server on the device so that a PC on the same network can list, download and
 * upload files in the app's documents folder, and shows its progress on a Xamarin.Forms page.
 * SyncView builds the page, shows the device address and port, creates a WebServer during layout
 * and closes it when the page disappears. The server reports through a callback that the page
 * marshals onto the UI thread: transient messages replace the progress line and permanent ones are
 * appended to the log. WebServer accepts requests on a background thread and handles each one in
 * ListenerCallback. A POST is first copied to a temporary file and its multipart body cut out into
 * the documents folder; then the URL path chooses between an XML or HTML folder listing and
 * streaming a file back. A static ManualResetEvent, shared by every instance, signals shutdown to
 * both the accept loop and a running upload.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Xamarin.Forms;
using Families.Droid;

namespace Families
{
    public class SyncView : FamiliesContentPage
    {
        /// <summary>
        /// Created in Layout and closed and cleared in OnDisappearing, so a later disappearance
        /// finds null and does not close it again.
        /// </summary>
        private WebServer webServer;
        /// <summary>
        /// Holds transient progress text, which is reset to a run of spaces whenever a permanent
        /// message arrives.
        /// </summary>
        private Label progressLabel;
        /// <summary>
        /// Collects permanent messages, one per line, below the progress line.
        /// </summary>
        private Label logLabel;

        private string helpTitle = "SyncView";
        /// <summary>
        /// Layout runs from the constructor, so the server thread starts as soon as the page is
        /// constructed, before it appears.
        /// </summary>
        public SyncView()
        {
            this.Title = AppContext.AppName + " Sync";
            AddTopToolbarAndMenu();
            Layout();
        }
        private void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        /// <summary>
        /// The WebServer is created before the labels because its constructor sets the static
        /// WebServer.Port that addressLabel reads.
        /// </summary>
        public override void Layout()
        {
            webServer = new WebServer(this, new WebServerCallback(Callback));
            Util.InitBonjour();

            Label addressLabel = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = Util.GetCurrentIPAddress().ToString() + ":" + WebServer.Port.ToString()
            };

            // Uses Small text on the desktop idiom and Micro text elsewhere.
            Label instructionLabel = new Label()
            {
                Text = SR.Get("FamiliesSync1") + "\n" + SR.Get("FamiliesSync2") + "\n\n" + SR.Get("FamiliesSync3"),
                FontSize = Device.GetNamedSize(Device.Idiom == TargetIdiom.Desktop ? NamedSize.Small : NamedSize.Micro, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = new Thickness(20, 10, 20, 10)
            };

            // Starts with spaces and a fixed 50 height request, so the row keeps its place before
            // any progress arrives.
            progressLabel = new Label
            {
                Text = "     ",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                BackgroundColor = Color.FromRgb(0.9375, 0.9375, 0.9375),
                HeightRequest = 50,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start
            };

            // FillAndExpand lets the log take all vertical space left below the other labels.
            logLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                BackgroundColor = Color.FromRgb(0.96875, 0.96875, 0.96875),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 2,
                Children =
                {
                    instructionLabel,
                    addressLabel,
                    progressLabel,
                    logLabel,
                }
            };
            Content = stackLayout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with SetAutoLock(false) in OnDisappearing, so the setting holds only while
            // this page is shown.
            MainActivity.SetAutoLock(true);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (webServer != null)
            {
                // Close only sets the shared event; the listener thread leaves its loop and closes
                // the HttpListener itself.
                webServer.Close();
                webServer = null;
            }
            // Bonjour is stopped even when no server was running.
            Util.StopBonjour();
            MainActivity.SetAutoLock(false);
        }


        /// <summary>
        /// Called from the server's worker threads, so every label change is posted to the main
        /// thread. A permanent message clears the progress line, is appended to the log and is
        /// traced; any other message just replaces the progress line.
        /// </summary>
        void Callback(string message, bool permanent)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (permanent)
                {
                    progressLabel.Text = "     ";
                    if (String.IsNullOrEmpty(logLabel.Text))
                        logLabel.Text = "";
                    logLabel.Text += message + "\n";
                    TraceIt.WriteLine(message);
                }
                else
                {
                    progressLabel.Text = message;
                }
            });
        }
    }

    /// <summary>
    /// Serves the documents folder over HTTP; constructing an instance starts the listener thread
    /// and Close stops it.
    /// </summary>
    class WebServer
    {
        /// <summary>
        /// Used only to show alerts, which are posted to the main thread.
        /// </summary>
        private Page page;
        private HttpListener listener;

        /// <summary>
        /// Static and set by each constructor; read by SyncView for display and by StartListen for
        /// the listener prefix.
        /// </summary>
        public static int Port;
        /// <summary>
        /// Static, so each new instance overwrites it and every handler thread reports to the
        /// callback of the most recently constructed server.
        /// </summary>
        private static WebServerCallback callback = null;

        public WebServer(Page page, WebServerCallback callback)
        {
            this.page = page;
            WebServer.callback = callback;
            // The event is static, so a previous Close leaves it set; without this reset the new
            // accept loop would exit at once.
            closing.Reset();

            if (AppContext.AppName.Equals("GedFamilies"))
                Port = 5051;
            else
                Port = 5050;

            try
            {
                // StartListen runs on its own thread and the constructor returns immediately;
                // failures inside StartListen are reported by that method, not here.
                new Thread(new ThreadStart(StartListen)).Start();
            }
            catch (System.Exception)
            { }
            return;
        }

        /// <summary>
        /// Shared by all instances; once set, the accept loop ends and any upload copy in progress
        /// aborts.
        /// </summary>
        private static ManualResetEvent closing = new ManualResetEvent(false);

        /// <summary>
        /// Does not wait for the listener thread, so the listener may still be open when this
        /// returns.
        /// </summary>
        public void Close()
        {
            closing.Set();
            return;
        }

        public void StartListen()
        {
            try
            {
                // Create a listener on port
                listener = new HttpListener();
                listener.Prefixes.Add(string.Format("http://*:{0}/", Port));
                listener.Start();

                // WaitOne with a zero timeout only polls the event and never blocks.
                while (!closing.WaitOne(0, false))
                {
                    // One accept is queued at a time; WaitAny blocks until a request completes it
                    // or Close sets the event. The loop does not wait for ListenerCallback to
                    // finish before queuing the next accept.
                    IAsyncResult async = listener.BeginGetContext(ListenerCallback, listener);
                    WaitHandle.WaitAny(new WaitHandle[] { async.AsyncWaitHandle, closing });
                }
                listener.Close();
            }
            catch (System.Exception e)
            {
                // DisplayAlert touches the UI, so it is posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    page.DisplayAlert("Exception while initialising web server", e.Message, SR.Get("OK"));
                });
            }
        }

        /// <summary>
        /// Handles one request: an upload when it is a POST, then a listing for a folder path or a
        /// POST, otherwise the named file. Any failure is logged, answered with an error page if
        /// possible and shown in an alert.
        /// </summary>
        public void ListenerCallback(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // When EndGetContext fails, for example on a listener that StartListen has already
                // closed, the call ends quietly without a response.
                context = ((HttpListener)result.AsyncState).EndGetContext(result);
            }
            catch (System.Exception)
            {
                return;
            }
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;

            // Reused in turn for the name from the URL, the name in the multipart header and the
            // name taken from the path for the listing or download.
            string filename = "";
            try
            {
                // After the upload this falls through to the listing code below, so the browser
                // receives the folder listing in reply.
                if (request.HttpMethod == "POST")
                {
                    TraceIt.WriteLine("POST " + request.Url.AbsolutePath);

                    // Multi-part form request is in the InputStream, extract the file from the multi-part
                    filename = Uri.UnescapeDataString(Path.GetFileName(request.Url.AbsolutePath));
                    // The boundary is everything after "boundary=", whose nine characters are
                    // skipped; "multipart/form-data; boundary=--X1" yields "--X1".
                    string type = request.Headers["Content-Type"];
                    int pos = type.IndexOf("boundary=");
                    string boundary = type.Substring(pos + 9);
                    // Content-Length feeds only the progress total; reading continues until the
                    // stream ends.
                    int length = int.Parse(request.Headers["Content-Length"]);

                    // Need to use a temporary file because working with network buffers is too slow in Xamarin.Android
                    TraceIt.WriteLine("Copying network stream to temp file");
                    string tmpPath = Path.Combine(AppContext.DocumentsRoot, "upload.tmp");
                    using (FileStream tmpFile = new FileStream(tmpPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        byte[] tmpBuffer = new byte[4096];
                        using (BinaryReader reader = new BinaryReader(request.InputStream))
                        {
                            int bytesRead = 0;
                            long totalRead = 0;
                            // Sizes are shown as bytes divided by 1024*1000, so 2,048,000 bytes
                            // reads as 2.0.
                            float totalMB = ((float)length) / (1024 * 1000);
                            try
                            {
                                while ((bytesRead = reader.Read(tmpBuffer, 0, tmpBuffer.Length)) > 0)
                                {
                                    // Checked once per 4 KB chunk; the exception goes to the catch
                                    // below, which reports a permanent error and leaves
                                    // ListenerCallback without writing a response.
                                    if (closing.WaitOne(0, false))
                                        throw new Exception("Transfer aborted");
                                    tmpFile.Write(tmpBuffer, 0, bytesRead);
                                    totalRead += bytesRead;
                                    float transferredMB = ((float)totalRead) / (1024 * 1000);
                                    if (callback != null)
                                        callback.Invoke(String.Format(SR.Get("ReadingFromPC"), Path.GetFileNameWithoutExtension(filename), transferredMB, totalMB), false);
                                }
                            }
                            catch (System.Exception e)
                            {
                                TraceIt.WriteLine("Exception while uploading file");
                                ExceptionTrace.Append(e);
                                if (callback != null)
                                    callback.Invoke(SR.Get("Error reading file") + ": " + e.Message, true);
                                return;
                            }
                        }
                    }

                    // The second pass finds where the file data begins and ends inside the saved
                    // multipart body.
                    TraceIt.WriteLine("Parsing temp file to extract uploaded file data");
                    try
                    {
                        using (FileStream file = new FileStream(tmpPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The part headers are searched only in the first 32 KB. ASCII
                            // decoding maps each byte to one character, so string indexes equal
                            // file offsets.
                            byte[] buffer = new byte[32 * 1024];
                            int bytesRead = file.Read(buffer, 0, buffer.Length);
                            string headers = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead);
                            int pos1 = headers.IndexOf("filename=\"");
                            if (pos1 < 0)
                                throw new Exception("Invalid file upload format");
                            // Skips the ten characters of filename=" to reach the name itself.
                            pos1 += 10;
                            int pos2 = headers.IndexOf("\"", pos1);
                            if (pos2 < 0)
                                throw new Exception("Invalid file upload format");
                            // The name from the part header replaces the URL-derived one, e.g.
                            // filename="tree.sqlite" gives tree.sqlite.
                            filename = headers.Substring(pos1, pos2 - pos1);
                            pos1 = headers.IndexOf(boundary);
                            // Data starts after the first blank line (CRLF CRLF) that follows the
                            // first boundary; the +4 skips that blank line.
                            pos1 = headers.IndexOf("\r\n\r\n", pos1) + 4;
                            // Reads the last 32 KB, or the whole file if it is smaller, to find
                            // the closing boundary.
                            file.Seek(-Math.Min(buffer.Length, file.Length), SeekOrigin.End);
                            bytesRead = file.Read(buffer, 0, buffer.Length);
                            string trailers = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead);
                            // The file's data ends where the next boundary line starts.
                            int pos3 = trailers.IndexOf("\r\n--" + boundary);
                            if (pos3 < 0)
                                throw new Exception("Invalid file upload format");
                            // Converts the tail index to a file offset: for a 100,000-byte file
                            // the tail starts at 67,232, and a match at index 32,700 gives end
                            // 99,932.
                            long end = file.Length - bytesRead + pos3;
                            file.Seek(pos1, SeekOrigin.Begin);

                            string outputPath = Path.Combine(AppContext.DocumentsRoot, filename);
                            // Rejects header names such as ../x that resolve outside the documents
                            // folder.
                            if (!IsInsideFolder(AppContext.DocumentsRoot, outputPath))
                                throw new Exception("Invalid file name");
                            using (FileStream output = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                            {
                                int totalRead = 0;
                                // The total is the whole request length, so the extracted count
                                // ends slightly below it.
                                float totalMB = ((float)length) / (1024 * 1000);
                                // Each read is capped at end minus Position, so copying stops
                                // exactly at end and the loop ends when no bytes remain.
                                while ((bytesRead = file.Read(buffer, 0, (int)Math.Min(buffer.Length, end - file.Position))) > 0)
                                {
                                    totalRead += bytesRead;
                                    output.Write(buffer, 0, bytesRead);
                                    float transferredMB = ((float)totalRead) / (1024 * 1000);
                                    if (callback != null)
                                        callback.Invoke(String.Format(SR.Get("Extracting"), Path.GetFileNameWithoutExtension(filename), transferredMB, totalMB), false);

                                }
                                output.Close();
                            }
                            if (callback != null)
                                callback.Invoke(String.Format(SR.Get("ReadFromPC"), Path.GetFileNameWithoutExtension(filename)), true);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        if (callback != null)
                            callback.Invoke(SR.Get("Error unpacking file") + ": " + ex.Message, true);
                    }
                    finally
                    {
                        // The temporary file is removed whether extraction succeeded or failed; a
                        // delete error is ignored.
                        try { File.Delete(tmpPath); }
                        catch { }
                    }
                }
                // format=xml selects the XML listing; filter is a Directory.GetFiles search
                // pattern and defaults to *.sqlite.
                string format = request.QueryString["format"] ?? "";
                string filter = request.QueryString["filter"] ?? "*.sqlite";

                // Only %20 is unescaped in the path.
                string path = request.Url.AbsolutePath.Replace("%20", " ");
                string folder = Path.GetDirectoryName(path);
                filename = Path.GetFileName(path);

                // "/" or an empty folder maps to DocumentsRoot, and "/sub/a.db" maps to
                // DocumentsRoot/sub. The leading slash is removed because Path.Combine returns a
                // rooted second argument alone and would drop the root.
                if (String.IsNullOrEmpty(folder) || folder == "/")
                    folder = AppContext.DocumentsRoot;
                else
                {
                    if (folder.StartsWith("/"))
                        folder = folder.Substring(1);
                    folder = Path.Combine(AppContext.DocumentsRoot, folder);
                }

                if ((filename.Length == 0) || (request.HttpMethod == "POST"))
                {
                    if (format == "xml")
                    {
                        // Return file listing in XML
                        string version = AppContext.AppName + " " + AppContext.AppVersion;
                        MemoryStream xmlStream = new MemoryStream();
                        XmlTextWriter xmlWriter = new XmlTextWriter(xmlStream, Encoding.UTF8);
                        xmlWriter.WriteStartDocument(true);
                        xmlWriter.WriteStartElement("Device");
                        // Spaces in the device name are replaced with hyphens.
                        xmlWriter.WriteElementString("Name", AppContext.DeviceName.Replace(" ", "-"));
                        xmlWriter.WriteElementString("Version", version);
                        xmlWriter.WriteElementString("Model", AppContext.DeviceModel);
                        xmlWriter.WriteStartElement("Files");
                        foreach (string file in Directory.GetFiles(folder, filter))
                        {
                            filename = Path.GetFileName(file);
                            bool GEDCOM = false;
                            try
                            {
                                // Files that Database reports as read-only are left out; when that
                                // check throws, the file is still listed.
                                if (Database.GetFileStatus(file).ReadOnly)
                                    continue;
                            }
                            catch { }
                            xmlWriter.WriteStartElement("File");
                            xmlWriter.WriteString(filename);
                            if (GEDCOM)
                                xmlWriter.WriteElementString("Format", "GEDCOM");
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        // Closing flushes the writer into the stream; MemoryStream.ToArray still
                        // works after the stream is closed.
                        xmlWriter.Close();
                        byte[] data = xmlStream.ToArray();
                        // The length is set before the body is written, as HttpListenerResponse
                        // requires.
                        response.ContentLength64 = data.Length;
                        response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        // If no filename specified return the index of files
                        TraceIt.WriteLine("Returning folder contents in HTML");
                        StringBuilder builder = new StringBuilder();
                        builder.Append("<html><head>");
                        builder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
                        builder.Append("<title>Family Files</title>");
                        builder.Append("<style>");
                        builder.Append("html {background-color:#eeeeee} body { backgroUploadedund-color:#FFFFFF; ");
                        builder.Append("font-family:Tahoma,Arial,Helvetica,sans-serif; font-size:18x; ");
                        builder.Append("margin-left:15%; margin-right:15%; border:3px groove #006600; padding:15px; } ");
                        builder.Append("</style></head>");
                        builder.Append("<body><h1>Family Files</h1><p><br />");
                        foreach (string file in Directory.GetFiles(folder, filter))
                        {
                            filename = Path.GetFileName(file);
                            // The links are bare file names, so they resolve against the requested
                            // folder's URL.
                            builder.Append(string.Format("<a href=\"{0}\">{0}</a><br />", filename));
                        }
                        // An empty action posts the multipart form back to the same URL, which is
                        // handled by the POST branch above.
                        builder.Append("</p><form action=\"\" method=\"post\" enctype=\"multipart/form-data\" name=\"form1\" id=\"form1\">");
                        builder.Append("<label>Upload File:&nbsp;<input type=\"file\" name=\"file\" id=\"file\" size=\"60\"/></label>");
                        builder.Append("<label><input type=\"submit\" name=\"button\" id=\"button\" value=\"Upload\" /></label>");
                        builder.Append("</form></body></html>");

                        byte[] data = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                        response.ContentLength64 = data.Length;
                        response.OutputStream.Write(data, 0, data.Length);
                    }
                }
                else
                {
                    // Otherwise serve the requested file
                    TraceIt.WriteLine("Returning file data");

                    filename = Path.Combine(folder, filename);
                    // A path that resolves outside DocumentsRoot gets the same reply as a missing
                    // file.
                    if (!IsInsideFolder(AppContext.DocumentsRoot, filename) || !File.Exists(filename))
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append("<html><head><title>Error</title></head");
                        builder.Append("<body>Error! File Does Not Exist</body></html>");
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                        response.ContentLength64 = data.Length;
                        response.OutputStream.Write(data, 0, data.Length);
                    }
                    else
                    {
                        // Pending trace output is flushed before any file is read.
                        TraceIt.Flush();
                        // FileShare.ReadWrite lets the file be served while another handle has it
                        // open for writing.
                        using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            response.ContentLength64 = file.Length;
                            using (BinaryReader reader = new BinaryReader(file))
                            {
                                byte[] buffer = new byte[32 * 1024];
                                int bytesRead;
                                long totalRead = 0;
                                float totalMB = ((float)file.Length) / (1024 * 1000);
                                while ((bytesRead = reader.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    response.OutputStream.Write(buffer, 0, bytesRead);
                                    totalRead += bytesRead;
                                    float transferredMB = ((float)totalRead) / (1024 * 1000);
                                    if (callback != null)
                                        callback.Invoke(String.Format(SR.Get("WritingToPC"), Path.GetFileNameWithoutExtension(filename), transferredMB, totalMB), false);
                                }
                            }
                        }
                        if (callback != null)
                            callback.Invoke(String.Format(SR.Get("WrittenToPC"), Path.GetFileNameWithoutExtension(filename)), true);
                    }
                }
                // Closing the output stream completes the response.
                response.OutputStream.Close();
            }
            catch (System.Exception ex)
            {
                ExceptionTrace.Append(ex);
                // After the headers went out (a download cut off midway) no error page can be
                // sent; the alert below still tells of the failure.
                try
                {
                    // Tries to send the message as an HTML page; a failure here, such as headers
                    // already sent, is ignored.
                    StringBuilder builder = new StringBuilder();
                    builder.Append("<html><head><title>Error</title></head");
                    builder.Append(string.Format("<body>{0}</body></html>", ex.Message));
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                    response.ContentLength64 = data.Length;
                    response.OutputStream.Write(data, 0, data.Length);
                    response.OutputStream.Close();
                }
                catch (System.Exception)
                { }

                Device.BeginInvokeOnMainThread(() =>
                {
                    page.DisplayAlert("Exception while transferring file", ex.Message, SR.Get("OK"));
                });
                return;
            }
        }

        /// <summary>
        /// Normalises both paths with GetFullPath and checks an ordinal prefix that ends in a
        /// separator, so /docs/a passes for base /docs while /docs2/a and /docs/../x do not. An
        /// empty base means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Writes the text to the trace and reports it to the page as a permanent log line.
        /// </summary>
        private void TraceLine(string text)
        {
            TraceIt.WriteLine(text);
            if (callback != null)
                callback.Invoke(text, true);
        }
    }

    /// <summary>
    /// Writes an exception's full text to the trace; a failure while tracing is swallowed, so the
    /// error handlers that call it do not throw again.
    /// </summary>
    public class ExceptionTrace
    {
        public static void Append(System.Exception ex)
        {
            try
            {
                TraceIt.WriteLine(ex.ToString());
            }
            catch
            { }
        }
    }
}
