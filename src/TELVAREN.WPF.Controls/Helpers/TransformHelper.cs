/*
 * Adds translation, rotation and scale to an element's current RenderTransform matrix and stores
 * the product as a new MatrixTransform, so repeated calls accumulate instead of replacing each
 * other. The short overloads supply defaults to the six-value overload. The absolute overload also
 * calls it before setting or adding the offset. TransformToCenter measures the transformed bounds
 * and translates the element to the middle of an area.
 */
using System.Windows;
using System.Windows.Media;

namespace TELVAREN.WPF.Controls.Helpers
{
    public static class TransformHelper
    {
        public static void Transform(UIElement element, double x, double y)
        {
            Transform(element, x, y, 0, 1, 1);
        }

        public static void Transform(UIElement element, double x, double y, double angle, double scale)
        {
            Transform(element, x, y, angle, scale, scale);
        }

        public static void Transform(UIElement element, double x, double y, double angle, double scaleX, double scaleY)
        {
            Size size = element.RenderSize;
            // Declared Width and Height take priority over RenderSize, which is zero before
            // layout; the chosen size sets the rotation centre.
            if (element is FrameworkElement fe && !double.IsNaN(fe.Width) && !double.IsNaN(fe.Height))
            {
                size = new Size(fe.Width, fe.Height);
            }
            Matrix m = element.RenderTransform.Value;
            // The prepended scale and rotation act in the element's own space before the old
            // matrix, while the appended translation moves it in parent space afterwards.
            m.ScalePrepend(scaleX, scaleY);
            m.RotateAtPrepend(angle, size.Width / 2, size.Height / 2);
            m.Translate(x, y);
            element.RenderTransform = new MatrixTransform(m);
        }

        public static void Transform(UIElement element, double x, double y, double angle, double scaleX, double scaleY, bool absolute)
        {
            // A zero offset here adds only scale and rotation. Absolute mode then overwrites the
            // offset, so x = 50 places the element at 50 whatever its earlier offset.
            Transform(element, 0, 0, angle, scaleX, scaleY);
            Matrix m = element.RenderTransform.Value;
            if (absolute)
            {
                m.OffsetX = x;
                m.OffsetY = y;
            }
            else
            {
                m.Translate(x, y);
            }
            element.RenderTransform = new MatrixTransform(m);
        }

        public static void Transform(UIElement element, double x, double y, double angle, double scaleX, double scaleY, Point center)
        {
            Matrix m = element.RenderTransform.Value;
            m.ScaleAt(scaleX, scaleY, center.X, center.Y);
            m.RotateAt(angle, center.X, center.Y);
            m.Translate(x, y);
            element.RenderTransform = new MatrixTransform(m);
        }

        public static void TransformToCenter(FrameworkElement element, Size area)
        {
            Rect bounds = element.RenderTransform.TransformBounds(new Rect(0, 0, element.Width, element.Height));
            // Example: with an area of 800x600 and bounds of 200x100 at (0,0), the element is
            // translated by (300, 250).
            Transform(element, (area.Width - bounds.Width) / 2 - bounds.X, (area.Height - bounds.Height) / 2 - bounds.Y);
        }
    }
}
