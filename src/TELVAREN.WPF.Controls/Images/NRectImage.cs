/*
 * An Image control sized to its bitmap's pixel dimensions, one device-independent unit per pixel,
 * whatever the bitmap's DPI.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TELVAREN.WPF.Controls.Images
{
    public class NRectImage : Image
    {
        public NRectImage(BitmapSource source)
        {
            Source = source;
            Width = source.PixelWidth;
            Height = source.PixelHeight;
        }
    }
}
