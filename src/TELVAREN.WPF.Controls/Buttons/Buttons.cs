/*
 * Thin subclasses of WPF buttons and a thumb that add Press and UnPress hooks and a cursor
 * setting. NButton shows a press by dimming its opacity to 0.6. NToggleButton's Press checks it,
 * while UnPress only releases mouse capture. It raises Hovered on every preview mouse-down, not on
 * hover. Setting NThumb.Icon always switches to the diagonal resize cursor, whatever the value.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TELVAREN.WPF.Controls.Buttons
{
    public class NButton : Button
    {
        public void Press()
        {
            Opacity = 0.6;
        }

        public void UnPress()
        {
            Opacity = 1;
        }
    }

    public class NToggleButton : ToggleButton
    {
        public event EventHandler Hovered;

        public void Press()
        {
            IsChecked = true;
        }

        public void UnPress()
        {
            ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            Hovered?.Invoke(this, e);
        }
    }

    public class NRadioButton : RadioButton
    {
    }

    public class NormalButton : Button
    {
    }

    public enum ThumbIcon
    {
        ScaleDiagonal
    }

    public class NThumb : Thumb
    {
        private ThumbIcon _icon;

        public ThumbIcon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                Cursor = Cursors.SizeNWSE;
            }
        }
    }
}
