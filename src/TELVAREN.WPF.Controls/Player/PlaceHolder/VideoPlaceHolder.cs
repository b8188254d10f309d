/*
 * A placeholder control that shows only a title as text; the subclass fixes that title to
 * EyeSIGHT.
 */
using System.Windows.Controls;

namespace TELVAREN.WPF.Controls.Player.PlaceHolder
{
    public class VideoPlaceHolder : UserControl
    {
        public VideoPlaceHolder(string title)
        {
            Content = new TextBlock { Text = title };
        }
    }

    public class EyeSIGHTPlaceHolder : VideoPlaceHolder
    {
        public EyeSIGHTPlaceHolder() : base("EyeSIGHT")
        {
        }
    }
}
