/*
 * A movable drawing aid whose derived tools supply the draw zone, the shape and the event raised.
 * A left press in the draw zone starts a sketch, and a press elsewhere drags the tool within its
 * parent. While sketching, each move replaces the overlay preview with a path from CreateGeometry.
 * The release builds the final path, clears the preview and hands the path to OnShapeDrawn with
 * the tool's position in its parent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TELVAREN.WPF.Controls.DropLayer;
using TELVAREN.WPF.Controls.Helpers;

namespace TELVAREN.NUI.ScratchPad.Widgets.Tools
{
    public abstract class GeoTool : UserControl
    {
        private readonly Canvas _sketch = new Canvas();
        private Point? _drawStart;
        /// <summary>
        /// Last pointer position in parent coordinates during a drag, since the tool itself moves
        /// under the pointer.
        /// </summary>
        private Point? _moveStart;

        protected GeoTool(double width, double height, Geometry body)
        {
            Width = width;
            Height = height;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            var shape = new Path { Data = body, Fill = new SolidColorBrush(Color.FromArgb(0x60, 0x90, 0xA4, 0xAE)), Stroke = Brushes.Gray };
            Content = new Grid { Children = { shape, _sketch } };
        }

        protected abstract bool IsDrawZone(Point point);

        protected abstract Geometry CreateGeometry(Point start, Point end);

        protected abstract void OnShapeDrawn(DropLayerEventArgs args);

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(this);
            if (IsDrawZone(point))
            {
                _drawStart = point;
            }
            else
            {
                _moveStart = e.GetPosition((IInputElement)Parent);
            }
            // Capture routes later moves and the release here even when the pointer is off the
            // tool; Handled keeps the press from reaching the parent.
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_drawStart.HasValue)
            {
                _sketch.Children.Clear();
                _sketch.Children.Add(CreatePath(_drawStart.Value, e.GetPosition(this)));
            }
            else if (_moveStart.HasValue)
            {
                Point point = e.GetPosition((IInputElement)Parent);
                // Moves by the change since the previous event, then makes this point the new
                // reference; e.g. pointer (100,50) then (104,47) passes (4,-3).
                TransformHelper.Transform(this, point.X - _moveStart.Value.X, point.Y - _moveStart.Value.Y);
                _moveStart = point;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            _moveStart = null;
            if (_drawStart.HasValue)
            {
                Path shape = CreatePath(_drawStart.Value, e.GetPosition(this));
                _drawStart = null;
                _sketch.Children.Clear();
                // The path's geometry is in tool coordinates, so DropPosition gives the tool's
                // top-left corner in the parent for placing it.
                OnShapeDrawn(new DropLayerEventArgs(shape) { DropPosition = TranslatePoint(new Point(), (UIElement)Parent) });
            }
        }

        private Path CreatePath(Point start, Point end)
        {
            return new Path { Data = CreateGeometry(start, end), Stroke = Brushes.Black, StrokeThickness = 3 };
        }

        protected static Point OnCircle(Point center, double radius, Point direction)
        {
            // Projects direction onto the circle along its angle; e.g. center (150,150), radius
            // 150, direction (150,50): angle -90°, result (150,0).
            double angle = Math.Atan2(direction.Y - center.Y, direction.X - center.X);
            return new Point(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));
        }
    }

    public class Ruler : GeoTool
    {
        private const double DrawBand = 20;

        public Ruler(int offset) : base(600, 80, new RectangleGeometry(new Rect(0, 0, 600, 80)))
        {
        }

        public event DropLayerEventHandler LineRefDropped;

        protected override bool IsDrawZone(Point point)
        {
            // Only the top 20-unit band of the 600x80 body draws; the rest drags the ruler.
            return point.Y < DrawBand;
        }

        protected override Geometry CreateGeometry(Point start, Point end)
        {
            // Both ends are pinned to the top edge, so only horizontal motion counts: a drag from
            // (40,5) to (300,60) gives a line from (40,0) to (300,0).
            return new LineGeometry(new Point(start.X, 0), new Point(end.X, 0));
        }

        protected override void OnShapeDrawn(DropLayerEventArgs args)
        {
            LineRefDropped?.Invoke(this, args);
        }
    }

    public class Protractor : GeoTool
    {
        private const double Radius = 150;
        private const double DrawBand = 30;

        public Protractor(int offset) : base(2 * Radius, Radius, Geometry.Parse("M0,150 A150,150 0 0 1 300,150 Z"))
        {
        }

        public event DropLayerEventHandler CircleRefDropped;

        private Point Center
        {
            get { return new Point(Radius, Radius); }
        }

        protected override bool IsDrawZone(Point point)
        {
            // True beyond 120 from the center: the 30-wide band under the arc, and the box corners
            // outside it.
            return (point - Center).Length > Radius - DrawBand;
        }

        protected override Geometry CreateGeometry(Point start, Point end)
        {
            Vector from = start - Center;
            Vector to = end - Center;
            // Ends are projected onto the rim; the signed angle sets the direction, positive being
            // clockwise since y grows down: start (0,150), end (150,0) gives +90, clockwise over
            // the upper-left quarter.
            double sweep = Vector.AngleBetween(from, to);
            var arc = new ArcSegment(OnCircle(Center, Radius, end), new Size(Radius, Radius), 0, Math.Abs(sweep) > 180, sweep > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise, true);
            return new PathGeometry(new[] { new PathFigure(OnCircle(Center, Radius, start), new[] { arc }, false) });
        }

        protected override void OnShapeDrawn(DropLayerEventArgs args)
        {
            CircleRefDropped?.Invoke(this, args);
        }
    }

    public class Compass : GeoTool
    {
        private const double Radius = 150;
        private const double PivotRadius = 20;

        public Compass(int offset) : base(2 * Radius, 2 * Radius, new EllipseGeometry(new Point(Radius, Radius), Radius, Radius))
        {
        }

        public event DropLayerEventHandler CircleRefDropped;

        private Point Pivot
        {
            get { return new Point(Radius, Radius); }
        }

        protected override bool IsDrawZone(Point point)
        {
            // Only presses within 20 of the central pivot draw; the rest of the disc drags the
            // compass.
            return (point - Pivot).Length < PivotRadius;
        }

        protected override Geometry CreateGeometry(Point start, Point end)
        {
            // The start point is unused: the circle stays on the pivot with radius equal to the
            // pointer's distance, e.g. (250,150) gives 100.
            double radius = (end - Pivot).Length;
            return new EllipseGeometry(Pivot, radius, radius);
        }

        protected override void OnShapeDrawn(DropLayerEventArgs args)
        {
            CircleRefDropped?.Invoke(this, args);
        }
    }
}
