/*
 * Renders an element's current visual into a 96 DPI bitmap whose size is ActualWidth and
 * ActualHeight truncated to whole pixels. The element must already be laid out.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TELVAREN.WPF.Controls.IO
{
    public static class UIConverter
    {
        public static BitmapSource ConvertToBitmapSource(FrameworkElement element)
        {
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            return bitmap;
        }
    }
}
