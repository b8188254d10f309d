/*
 * A mutable rectangle of doubles that can be built from a WPF Rect.
 */
using System.Windows;

namespace TELVAREN.WPF.Controls.Composition
{
    public class NRect
    {
        public NRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// Copies the four fields as they are, so Rect.Empty arrives with infinite values rather
        /// than zeros.
        /// </summary>
        public static NRect ToNRect(Rect rect)
        {
            return new NRect(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
