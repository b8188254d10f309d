/*
 * Small controls and helpers. DropWidget and its subclasses wrap one button and re-raise its click
 * as their own. GoLiveDropWidget offers one button per live type. UserMousePointer draws a
 * name-labelled cursor arrow coloured by its Foreground. DispUtil converts device pixels back to
 * display units, and AnimationHelper fades an element in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TELVAREN.WPF.Controls.Buttons;
using TELVAREN.WPF.Controls.Dialogs;

namespace TELVAREN.NUI.ScratchPad.Widgets.Controls
{
    public class Trash : UserControl
    {
    }

    public class TextEditingToolbox : UserControl
    {
    }

    public class DropWidget : UserControl
    {
        /// <summary>
        /// Protected so subclasses can change the label, as PublishDropWidget does.
        /// </summary>
        protected readonly NormalButton Button = new NormalButton();

        public DropWidget(string text)
        {
            Button.Content = text;
            // Re-raising from the widget makes it the sender instead of the inner button.
            Button.Click += (sender, e) => Click?.Invoke(this, e);
            Content = Button;
        }

        public event RoutedEventHandler Click;
    }

    public class ShareDropWidget : DropWidget
    {
        public ShareDropWidget() : base("Share")
        {
        }
    }

    public class PublishDropWidget : DropWidget
    {
        public PublishDropWidget() : base("Publish")
        {
        }

        public void UpdateStatus(bool isPublished)
        {
            Button.Content = isPublished ? "Published" : "Publish";
        }
    }

    public class GoLiveDropWidget : UserControl
    {
        public GoLiveDropWidget()
        {
            var panel = new StackPanel();
            foreach (KGoLiveType type in Enum.GetValues(typeof(KGoLiveType)))
            {
                // LiveTypeDict needs an entry for every KGoLiveType value, or this constructor
                // throws KeyNotFoundException.
                var button = new NormalButton { Content = "Go live: " + KGoLive.LiveTypeDict[type] };
                button.Click += (sender, e) => Click?.Invoke(this, type);
                panel.Children.Add(button);
            }
            Content = panel;
        }

        public event EventHandler<KGoLiveType> Click;
    }

    public class UserMousePointer : UserControl
    {
        public UserMousePointer()
        {
            // The arrow's tip is at (0, 0), so the control's top-left position is where the
            // pointer points.
            var pointer = new Path { Data = Geometry.Parse("M0,0 L0,16 L4,12 L8,20 L10,19 L6,11 L12,11 Z") };
            // Fill is bound to the control's own Foreground, so setting Foreground recolours the
            // arrow.
            pointer.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("Foreground") { Source = this });
            // The offset places the name below and to the right of the arrow.
            _name = new TextBlock { Margin = new Thickness(14, 16, 0, 0) };
            Content = new Grid { Children = { pointer, _name } };
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            // Not hit-testable, so clicks pass through the pointer to whatever lies beneath.
            IsHitTestVisible = false;
        }

        private readonly TextBlock _name;

        public string UserId { get; set; }

        public string UserName
        {
            get { return _name.Text; }
            set { _name.Text = value; }
        }
    }

    public static class DispUtil
    {
        public static Tuple<double, double> DevicePixelsToDisplayPixels(double x, double y)
        {
            // Dispatcher.Invoke lets this run from any thread, such as FlowManager's polling
            // events. For example, (150, 75) at a 1.5 scale gives (100, 50).
            DpiScale dpi = Application.Current.Dispatcher.Invoke(() => VisualTreeHelper.GetDpi(Application.Current.MainWindow));
            return Tuple.Create(x / dpi.DpiScaleX, y / dpi.DpiScaleY);
        }
    }

    public static class AnimationHelper
    {
        public static void AppearSmoothly(UIElement element)
        {
            // Fades opacity from 0 to 1 over 300 ms.
            element.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300)));
        }
    }
}
