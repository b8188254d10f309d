/*
 * A draggable menu button that fans out sub-buttons in a circle and offers a ruler, a protractor
 * and a compass. Mouse events are watched on the root window: hovering MainBtn arms dragging, a
 * mouse-down records the start point, each move translates the widget by the delta, and a mouse-up
 * disarms dragging. Each tool button creates a fresh tool, centers it on screen, closes the menu
 * and raises FunctionSelected. Reference drops from the tools are re-raised as PathRefDropped.
 */
using TELVAREN.NUI.ScratchPad.Config;
using TELVAREN.NUI.ScratchPad.Toolbars.Picker.EventArguments;
using TELVAREN.NUI.ScratchPad.Widgets.Tools;
using TELVAREN.WPF.Controls.Buttons;
using TELVAREN.WPF.Controls.DropLayer;
using TELVAREN.WPF.Controls.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TELVAREN.NUI.ScratchPad.Widgets
{
    /// <summary>
    /// Interaction logic for GeoToolWidget.xaml
    /// </summary>
    public partial class GeoToolWidget : UserControl
    {
        /// <summary>
        /// Holds the latest instance of each tool so its drop handler can be detached when a new
        /// instance replaces it.
        /// </summary>
        private Ruler RulerFunc;
        private Protractor ProtractorFunc;
        private Compass CompassFunc;

        public event FunctionSelectedEventHandler FunctionSelected;
        public event DropLayerEventHandler PathRefDropped;

        /// <summary>
        /// Set by hovering MainBtn and cleared only by a mouse-up anywhere in the root window.
        /// </summary>
        private bool DoMove = false;
        private Window RootWindow;

        /// <summary>
        /// Last mouse position in root-window coordinates; each move is measured from it.
        /// </summary>
        protected Point LastPosition;
        /// <summary>
        /// Negative half of the extra width, using integer division. For example, a ResizedWidth of
        /// 2000 and a ScreenWidth of 1920 give -40. Every tool receives this value in its
        /// constructor.
        /// </summary>
        private int Offset;

        /// <summary>
        /// Align must follow InitializeComponent because it reads SubWidgets' children. Preview
        /// handlers on the root window keep a drag going even when the pointer leaves the widget.
        /// </summary>
        public GeoToolWidget(Window root)
        {
            InitializeComponent();
            Offset = -(StaticHelper.ResizedWidth - StaticHelper.ScreenWidth) / 2;
            RootWindow = root;
            Align();
            MainBtn.Hovered += MainBtn_Hovered;

            RootWindow.PreviewMouseMove += RootWindow_MouseMove;
            RootWindow.PreviewMouseUp += RootWindow_MouseUp;
            RootWindow.PreviewMouseDown += RootWindow_MouseDown;
        }

        /// <summary>
        /// Records the position on every press in the window, dragging or not, so a drag measures
        /// from the last press.
        /// </summary>
        void RootWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LastPosition = e.GetPosition(RootWindow);
        }

        void RootWindow_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DoMove = false;
        }

        /// <summary>
        /// Moves by the delta since the previous event, then stores the new point so deltas stay
        /// incremental. For example, going from (100, 100) to (104, 97) moves the widget by (4,
        /// -3).
        /// </summary>
        void RootWindow_MouseMove(object sender, MouseEventArgs e)
        {
            if (DoMove)
            {
                Point mPos = e.GetPosition(RootWindow);

                double offsetX = mPos.X - LastPosition.X;
                double offsetY = mPos.Y - LastPosition.Y;

                TransformHelper.Transform(this, offsetX, offsetY);

                LastPosition = mPos;
            }
        }

        private void MainBtn_Hovered(object sender, EventArgs e)
        {
            DoMove = true;
        }

        /// <summary>
        /// Hit-tests the release point. If it lands on an Image inside an NButton, that button's
        /// Click is raised, so releasing over a sub-button selects it. The ring is hidden in every
        /// case.
        /// </summary>
        private void MainBtn_Releasing(object sender, EventArgs e)
        {
            if (e is MouseButtonEventArgs)
            {
                Point p = (e as MouseButtonEventArgs).GetPosition(this);
                IInputElement el = this.InputHitTest(p);
                if (el != null && el is Image)
                {
                    var img = el as FrameworkElement;
                    if (img.Parent is NButton)
                    {
                        (img.Parent as NButton).RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                    }
                }
            }
            SubWidgets.Visibility = Visibility.Hidden;
        }

        private void MainBtn_Pressing(object sender, EventArgs e)
        {
            SubWidgets.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Spaces the children evenly on a circle of radius 80 around the widget's origin, with
        /// degrees converted to radians. Because i starts at 1, three children at a 120 degree step
        /// sit at -60, 60 and 180 degrees. That places them at (40, -69.3), (40, 69.3) and (-80,
        /// 0), where negative y is up in WPF.
        /// </summary>
        private void Align()
        {
            if (SubWidgets.Children.Count > 0)
            {
                int count = SubWidgets.Children.Count;
                double angle = 360.0 / count;
                int radius = 80;
                double fullCircle = Math.PI * 2;
                // origins of the circle
                Point origin = new Point(0, 0);
                int i = 1;
                foreach (FrameworkElement el in SubWidgets.Children)
                {
                    Point position = new Point(Math.Cos((angle * i - 180) / 360 * fullCircle) * radius + origin.X, Math.Sin((angle * i - 180) / 360 * fullCircle) * radius + origin.Y);
                    TransformHelper.Transform(el, position.X, position.Y);
                    i++;
                }
            }
        }

        /// <summary>
        /// Re-raises the drop with this widget as the sender. The null check covers the case with
        /// no subscribers. The ruler and compass forwarders below do the same.
        /// </summary>
        void ProtractorFunc_CircleRefDropped(object sender, DropLayerEventArgs args)
        {
            if (PathRefDropped != null)
            {
                PathRefDropped(this, args);
            }
        }

        void RulerFunc_LineRefDropped(object sender, DropLayerEventArgs args)
        {
            if (PathRefDropped != null)
            {
                PathRefDropped(this, args);
            }
        }

        void CompassFunc_CircleRefDropped(object sender, DropLayerEventArgs args)
        {
            if (PathRefDropped != null)
            {   
                PathRefDropped(this, args);
            }
        }


        /// <summary>
        /// Detaches the old ruler before replacing it so its drops stop being forwarded. Each click
        /// builds a new ruler with Offset and centers it before FunctionSelected hands it on.
        /// </summary>
        private void RulerBtn_Click(object sender, RoutedEventArgs e)
        {
            if (RulerFunc != null)
                RulerFunc.LineRefDropped -= RulerFunc_LineRefDropped;
            RulerFunc = new Ruler(Offset);
            RulerFunc.LineRefDropped += RulerFunc_LineRefDropped;
            ResetTransform(RulerFunc);
            if (FunctionSelected != null)
            {
                FunctionSelected(this, new FunctionSelectedEventArgs(RulerFunc));
            }
        }

        private void ProtractorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same replace, subscribe and center sequence as the ruler, for the protractor.
            if (ProtractorFunc != null)
                ProtractorFunc.CircleRefDropped -= ProtractorFunc_CircleRefDropped;
            ProtractorFunc = new Protractor(Offset);
            ProtractorFunc.CircleRefDropped += ProtractorFunc_CircleRefDropped;
            ResetTransform(ProtractorFunc);
            if (FunctionSelected != null)
            {
                FunctionSelected(this, new FunctionSelectedEventArgs(ProtractorFunc));
            }
        }

        private void CompassBtn_Click(object sender, RoutedEventArgs e)
        {
            // Same replace, subscribe and center sequence as the ruler, for the compass.
            if (CompassFunc != null)
                CompassFunc.CircleRefDropped -= CompassFunc_CircleRefDropped;
            CompassFunc = new Compass(Offset);
            CompassFunc.CircleRefDropped += CompassFunc_CircleRefDropped;
            ResetTransform(CompassFunc);
            if (FunctionSelected != null)
            {
                FunctionSelected(this, new FunctionSelectedEventArgs(CompassFunc));
            }
        }


        /// <summary>
        /// Clears any transform, then shifts the element to the screen center using its Width and
        /// Height. For example, a 400 by 300 element on a 1920 by 1080 screen moves by (760, 390).
        /// Unchecking MainBtn returns the menu toggle to closed.
        /// </summary>
        private void ResetTransform(FrameworkElement e)
        {
            e.RenderTransform = Transform.Identity;
            TransformHelper.Transform(e, (StaticHelper.ScreenWidth - e.Width) / 2, (StaticHelper.ScreenHeight - e.Height) / 2);
            MainBtn.IsChecked = false;
        }

        /// <summary>
        /// Visibility.Hidden, used when unchecked, keeps the ring's layout space, whereas Collapsed
        /// would release it.
        /// </summary>
        private void MainBtn_Checked(object sender, RoutedEventArgs e)
        {
            SubWidgets.Visibility = Visibility.Visible;
        }

        private void MainBtn_Unchecked(object sender, RoutedEventArgs e)
        {
            SubWidgets.Visibility = Visibility.Hidden;
        }
    }
}
