/*
 * Image search popup. Its button opens the popup and raises Click. Search sends the text to the
 * configured image search service and adds one thumbnail button per result. Clicking a thumbnail
 * closes the popup and downloads the full image. ImageSearchStarted is raised before the download
 * and ImageResultDropped after it, with the image centred on the canvas. InitializeKSARWidget must
 * run before any thumbnail is clicked, since centring reads the canvas size.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using log4net;
using TELVAREN.NUI.ScratchPad.Composition;
using TELVAREN.NUI.ScratchPad.Config;
using TELVAREN.NUI.ScratchPad.Converters.GoogleSearch;
using TELVAREN.NUI.ScratchPad.Converters.GoogleSearch.GoogleImages;
using TELVAREN.WPF.Controls.Buttons;
using TELVAREN.WPF.Controls.DropLayer;

namespace TELVAREN.NUI.ScratchPad.Widgets.Controls
{
    public class KSARWidget : UserControl
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(KSARWidget));
        /// <summary>
        /// A single client shared by every instance, used for both search and download requests.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        private readonly TextBox _queryText = new TextBox { Width = 240 };
        private readonly WrapPanel _results = new WrapPanel { Width = 360 };
        /// <summary>
        /// With StaysOpen false, a click outside the popup closes it.
        /// </summary>
        private readonly Popup _searchPopup = new Popup { StaysOpen = false };
        private NUICanvas _canvas;

        public event RoutedEventHandler Click;
        public event EventHandler ImageSearchStarted;
        public event DropLayerEventHandler ImageResultDropped;

        public KSARWidget()
        {
            var openButton = new NormalButton { Content = "Image search" };
            openButton.Click += (sender, e) =>
            {
                _searchPopup.IsOpen = true;
                Click?.Invoke(this, e);
            };
            var searchButton = new Button { Content = "Search", IsDefault = true };
            searchButton.Click += SearchButton_Click;
            var searchBar = new StackPanel { Orientation = Orientation.Horizontal, Children = { _queryText, searchButton } };
            _searchPopup.PlacementTarget = openButton;
            _searchPopup.Child = new Border { Background = SystemColors.WindowBrush, Child = new StackPanel { Children = { searchBar, _results } } };
            Content = new Grid { Children = { openButton, _searchPopup } };
        }

        public void InitializeKSARWidget(NUICanvas canvas, Window root)
        {
            _canvas = canvas;
        }

        private async void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // Old results are cleared before the request, so a failed search leaves the list
            // empty.
            _results.Children.Clear();
            string query = GoogleSearchRequest.ImageQuery(Settings.Get("ImageSearchUrl"), Settings.Get("ImageSearchKey"), Settings.Get("ImageSearchEngineId"), _queryText.Text);
            try
            {
                string json = await client.GetStringAsync(query);
                GoogleImageResult result = JsonConvert.DeserializeObject<GoogleImageResult>(json);
                // A response without items is treated as an empty result list.
                foreach (GoogleImageItem item in result.items ?? new List<GoogleImageItem>())
                {
                    // Thumbnails load straight from the result link; the full image is downloaded
                    // again on click.
                    var thumb = new Button { Width = 80, Height = 60, ToolTip = item.title, Content = new Image { Source = new BitmapImage(new Uri(item.link)) } };
                    // Each button captures its own item, so it drops the link it shows.
                    thumb.Click += (s, args) => DropImage(item.link);
                    _results.Children.Add(thumb);
                }
            }
            catch (Exception error)
            {
                log.Error("KSARWidget: image search failed: " + error.Message);
            }
        }

        private async void DropImage(string link)
        {
            _searchPopup.IsOpen = false;
            // Raised before the download so the window can show its loading overlay;
            // ImageResultDropped hides it again.
            ImageSearchStarted?.Invoke(this, EventArgs.Empty);
            Image image = null;
            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = new MemoryStream(await client.GetByteArrayAsync(link));
                // OnLoad decodes the whole image at EndInit, so the stream is not read again
                // later.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                // Pixel size is used as the element size. For example, an 800×600 image becomes
                // 800×600 units.
                image = new Image { Source = bitmap, Width = bitmap.PixelWidth, Height = bitmap.PixelHeight };
            }
            catch (Exception error)
            {
                log.Error("KSARWidget: image download failed: " + error.Message);
            }
            // Centring example: a 1200×800 canvas and an 800×600 image give (200, 100). After a
            // failed download the image is null, so the point is the canvas centre. The event is
            // still raised, which lets the overlay be hidden while the window ignores the null
            // element.
            var center = new Point((_canvas.ActualWidth - (image?.Width ?? 0)) / 2, (_canvas.ActualHeight - (image?.Height ?? 0)) / 2);
            ImageResultDropped?.Invoke(this, new DropLayerEventArgs(image) { DropPosition = center });
        }
    }
}
