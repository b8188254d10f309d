/*
 * Turns dropped data into UI elements and raises Dropped with each one, so handlers must be
 * attached before ParserData runs. File lists take priority over bitmaps, and bitmaps over text,
 * and only the first matching format is used.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TELVAREN.NUI.ScratchPad.DropLayer
{
    public class DragDropParser
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };
        private readonly IDataObject _data;

        public DragDropParser(IDataObject data)
        {
            _data = data;
        }

        public event EventHandler<FrameworkElement> Dropped;

        public void ParserData()
        {
            if (_data.GetData(DataFormats.FileDrop) is string[] files)
            {
                // Extensions are compared in lower case, so photo.PNG matches. Other files are
                // skipped, and a list with no images raises nothing and tries no other format.
                foreach (string file in files.Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
                {
                    Dropped?.Invoke(this, ToImage(new BitmapImage(new Uri(file))));
                }
            }
            else if (_data.GetData(DataFormats.Bitmap) is BitmapSource bitmap)
            {
                Dropped?.Invoke(this, ToImage(bitmap));
            }
            else if (_data.GetData(DataFormats.UnicodeText) is string text)
            {
                Dropped?.Invoke(this, new TextBlock { Text = text, FontSize = 24, TextWrapping = TextWrapping.Wrap });
            }
        }

        private static Image ToImage(BitmapSource source)
        {
            // The size is one device-independent unit per pixel, ignoring the image's DPI.
            return new Image { Source = source, Width = source.PixelWidth, Height = source.PixelHeight };
        }
    }
}
