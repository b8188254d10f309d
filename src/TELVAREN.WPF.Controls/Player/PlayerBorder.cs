/*
 * A frame around player content, with a top-right bar holding a PiP toggle and a close button; the
 * toggle stays hidden until ShowPip is set. The buttons only raise events: Closed, and PipEvt with
 * the toggle's new state. Release just empties PlayerContent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TELVAREN.WPF.Controls.Player
{
    public class PlayerBorder : UserControl
    {
        private readonly ToggleButton _pipButton = new ToggleButton { Content = "PiP", Visibility = Visibility.Collapsed };

        public PlayerBorder()
        {
            var closeButton = new Button { Content = "X" };
            closeButton.Click += (sender, e) => Closed?.Invoke(this, EventArgs.Empty);
            _pipButton.Checked += (sender, e) => PipEvt?.Invoke(this, true);
            _pipButton.Unchecked += (sender, e) => PipEvt?.Invoke(this, false);
            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
            bar.Children.Add(_pipButton);
            bar.Children.Add(closeButton);
            // PlayerContent already exists here because property initializers run before the
            // constructor body. The bar is added after it so it draws on top.
            Content = new Grid { Children = { PlayerContent, bar } };
        }

        public event EventHandler Closed;

        public event EventHandler<bool> PipEvt;

        public Grid PlayerContent { get; } = new Grid { ClipToBounds = true };

        public bool ShowPip
        {
            get { return _pipButton.Visibility == Visibility.Visible; }
            set { _pipButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void Release()
        {
            PlayerContent.Children.Clear();
        }
    }
}
