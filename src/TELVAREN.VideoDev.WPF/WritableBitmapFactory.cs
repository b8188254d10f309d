/*
 * Creates a 96-DPI Bgr32 WriteableBitmap of the given pixel size, the same format VideoPreview
 * draws into.
 */
using System.Windows.Media.Imaging;

namespace TELVAREN.VideoDev.WPF
{
    public class WritableBitmapFactory
    {
        public static WriteableBitmap CreateWritableBitmap(int pixelW, int pixelH)
        {
            return new WriteableBitmap(pixelW, pixelH, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
        }
    }
}
