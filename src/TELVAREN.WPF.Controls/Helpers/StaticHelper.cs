/*
 * Primary screen size in device-independent units, truncated to int, plus the width a 16:9 area of
 * full screen height needs.
 */
using System.Windows;

namespace TELVAREN.WPF.Controls.Helpers
{
    public static class StaticHelper
    {
        public static int ScreenWidth
        {
            get { return (int)SystemParameters.PrimaryScreenWidth; }
        }

        public static int ScreenHeight
        {
            get { return (int)SystemParameters.PrimaryScreenHeight; }
        }

        public static int ResizedWidth
        {
            // Multiplying before dividing keeps integer precision: 1080 * 16 / 9 = 1920, and 768
            // gives 1365.
            get { return ScreenHeight * 16 / 9; }
        }
    }
}
