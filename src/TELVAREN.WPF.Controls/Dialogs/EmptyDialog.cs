/*
 * A tool window that hosts any content, with an X button laid over its top-right corner. It
 * exposes its size and the button's visibility as dialog properties. Both children share one Grid
 * cell, and the button is added last so it draws above the content. Clicking the button closes the
 * window.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public class EmptyDialog : Window, IEmptyDialog
    {
        private readonly ContentControl _host = new ContentControl();
        private readonly Button _closeButton = new Button { Content = "X", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };

        public EmptyDialog()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _closeButton.Click += (sender, e) => Close();
            Content = new Grid { Children = { _host, _closeButton } };
        }

        public object DialogContent
        {
            get { return _host.Content; }
            set { _host.Content = value; }
        }

        public double DialogWidth
        {
            get { return Width; }
            set { Width = value; }
        }

        public double DialogHeight
        {
            get { return Height; }
            set { Height = value; }
        }

        public bool ShowCloseControl
        {
            get { return _closeButton.Visibility == Visibility.Visible; }
            // Collapsed rather than Hidden, so a hidden button takes no layout space.
            set { _closeButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
