/*
 * An overlay control with a half-transparent black background and a centred, indeterminate
 * progress bar 200 by 12 units in size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public class LoadingScreen : UserControl
    {
        public LoadingScreen()
        {
            // Alpha 0x80 is 128 of 255, about 50% opacity.
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            Content = new ProgressBar { IsIndeterminate = true, Width = 200, Height = 12, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        }
    }
}
