/*
 * Decodes a base64 image string into a BitmapImage, scaled during decoding to the given size.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace TELVAREN.WPF.Controls.Images
{
    public static class NImageHelper
    {
        public static BitmapImage GetBitmapImageFromString(string base64, Size size)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = new MemoryStream(Convert.FromBase64String(base64));
            // With both dimensions set, the image is stretched to them rather than keeping its
            // aspect ratio.
            image.DecodePixelWidth = (int)size.Width;
            image.DecodePixelHeight = (int)size.Height;
            // OnLoad reads the whole stream at EndInit, so the image no longer depends on the
            // MemoryStream afterwards.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
    }
}
