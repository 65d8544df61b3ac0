/*
 * Lists the .jpg and .png files in one Dropbox folder. Each row loads its thumbnail when it
 * appears. Tapping a row downloads the full file, passes it as a stream to the caller's callback
 * and pops the page. Layout runs from the constructor as an async void method: it lists the
 * folder, builds ImageItem objects holding the name and lowercase path, and binds them to a
 * ListView whose cells bind an image to each item's Source. Thumbnail fetches run on worker
 * threads and share a semaphore that caps them at twenty at a time.
 */
using System;
using Xamarin.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using ListView = Xamarin.Forms.ListView;
using ViewCell = Xamarin.Forms.ViewCell;
using System.Threading;
using db = Dropbox.Api;
using dbf = Dropbox.Api.Files;
using System.IO;

namespace Families
{
	public class DropboxListView : FamiliesContentPage
	{
        /// <summary>
        /// Each row is a 60-unit-high grid: a fixed 60-unit column holds the image and a star
        /// column takes the rest.
        /// </summary>
        private class CustomImageCell : ViewCell
        {
            public CustomImageCell()
            {
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.White,
                    DownsampleToViewSize = true
                };
                // Binds to the item's Source, so the cell shows the thumbnail once the setter
                // raises its change notification.
                image.SetBinding(CachedImage.SourceProperty, "Source");

                Grid grid = new Grid { HeightRequest = 60 };
                grid.ColumnDefinitions.
                    Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                grid.ColumnDefinitions.
                    Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(image,0,0);

                View = grid;
                StackLayout layout = new StackLayout();
                layout.VerticalOptions = LayoutOptions.Center;
            }
        }

        public class ImageItem : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            private ImageSource _source;
            public ImageSource Source {
                get
                {
                    return _source;
                }
                // Raises the notification on every set, even when the value is the same.
                set
                {
                    _source = value;
                    OnPropertyChanged("Source");
                }
            }
            public string Name { get; set; }
            public string PathLower { get; set; }
            private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private string path;
        private ImageSelected update;
        /// <summary>
        /// Starts with all 20 slots free, so at most twenty thumbnail downloads run at once.
        /// </summary>
        private Semaphore semaphore = new Semaphore(20,20);

        public DropboxListView(string title, string path, ImageSelected update)
        {
            Title = title;
            this.path = path;
            this.update = update;
            // Not awaited, so the constructor returns before the folder is listed, and the page
            // has no content until the list is built.
            Layout();
        }

        public override async void Layout()
        {
            // This client is disposed when Layout ends, so the handlers below each create their
            // own client when they run later.
            using (var dbx = new db.DropboxClient(AppContext.AppSettings.DropboxAccessToken))
            {
                IList<dbf.Metadata> items = (await dbx.Files.ListFolderAsync(path, false, false, false, false, true)).Entries;
                ObservableCollection<ImageItem> matches = new ObservableCollection<ImageItem>();
                List<string> extensions = new List<string> { ".jpg", ".png" };
                foreach (dbf.Metadata item in items)
                {
                    // Lowercasing lets "photo.JPG" match, but "photo.jpeg" gives ".jpeg" and is
                    // skipped, as is any entry with no extension.
                    string ext = Path.GetExtension(item.Name).ToLower();
                    if (extensions.Contains(ext))
                    {
                        matches.Add(new ImageItem { Name = item.Name, PathLower = item.PathLower });
                    }
                }

                ListView lv = new ListView { RowHeight = 64 };
                lv.ItemTemplate = new DataTemplate(typeof(CustomImageCell));
                lv.ItemsSource = matches;
                lv.BindingContext = matches;
                lv.Margin = Util.GetOuterLayoutMargin();

                // The whole file is read into memory before the callback gets a stream over it,
                // and the page pops only after the callback returns.
                lv.ItemTapped += async (sender, e) =>
                {
                    ImageItem item = (ImageItem)e.Item;
                    using (var dropboxClient = new db.DropboxClient(AppContext.AppSettings.DropboxAccessToken))
                    {
                        using (var response = await dropboxClient.Files.DownloadAsync(item.PathLower))
                        {
                            byte[] content = await response.GetContentAsByteArrayAsync();
                            update(new MemoryStream(content));
                        }
                    }
                    await Navigation.PopAsync();
                };

                lv.ItemAppearing += async (sender, e) =>
                {
                    ImageItem item = (ImageItem)e.Item;
                    // Rows whose thumbnail has already loaded are not fetched again when they
                    // reappear.
                    if (item.Source == null)
                    {
                        // by using Task.Run we force a new thread to be started.  
                        // This avoids blocking issues with the web request.
                        await Task.Run(async () =>
                        {
                            // Any failure is swallowed and leaves Source null, so the row tries
                            // again the next time it appears.
                            try
                            {
                                // Blocks this worker thread until one of the twenty slots is free.
                                semaphore.WaitOne();
                                using (var dropboxClient = new db.DropboxClient(AppContext.AppSettings.DropboxAccessToken))
                                {
                                    byte[] content;
                                    using (var response = await dropboxClient.Files.GetThumbnailAsync(item.PathLower))
                                    {
                                        content = await response.GetContentAsByteArrayAsync();
                                        byte[] content2 = content;
                                        // The factory builds a new stream over the same bytes each
                                        // time the image source is read.
                                        item.Source = ImageSource.FromStream(() => new MemoryStream(content2));
                                        return;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                semaphore.Release();
                            }
                        });
                    }
                };

                Content = lv;
            }
        }

    }
}
