/*
 * Builds one radio button per KBackgroundTypes value, each tagged with its value and sharing one
 * group. A click raises BackgroundSelected with that value, and UpdateBtnBackground checks the
 * button whose tag matches.
 */
using System;
using System.Windows.Controls;
using TELVAREN.Utils.IO;
using TELVAREN.WPF.Controls.Buttons;

namespace TELVAREN.NUI.ScratchPad.Toolbars
{
    public class KBackgroundBar : UserControl
    {
        private readonly StackPanel _buttons = new StackPanel { Orientation = Orientation.Horizontal };

        public event EventHandler<KBackgroundTypes> BackgroundSelected;

        public KBackgroundBar()
        {
            foreach (KBackgroundTypes type in Enum.GetValues(typeof(KBackgroundTypes)))
            {
                var button = new NRadioButton { Content = type.ToString(), Tag = type, GroupName = "Background" };
                // Each iteration captures its own value of type, so every button reports its own
                // background type.
                button.Click += (sender, e) => BackgroundSelected?.Invoke(this, type);
                _buttons.Children.Add(button);
            }
            Content = _buttons;
        }

        public void UpdateBtnBackground(KBackgroundTypes backgroundType)
        {
            // The cast relies on every child being an NRadioButton tagged with a KBackgroundTypes,
            // as the constructor builds them.
            foreach (NRadioButton button in _buttons.Children)
            {
                button.IsChecked = (KBackgroundTypes)button.Tag == backgroundType;
            }
        }
    }
}
