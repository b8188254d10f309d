/*
 * Asks a top-level window, found by its window class name, to close by posting it the system close
 * command. Nothing happens when no such window exists, and PostMessage returns without waiting for
 * the window to act.
 */
using System;
using System.Runtime.InteropServices;

namespace TELVAREN.Utils.Helpers
{
    public static class WinGadgetsHelper
    {
        private const uint WM_SYSCOMMAND = 0x0112;
        private static readonly IntPtr SC_CLOSE = (IntPtr)0xF060;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr window, uint message, IntPtr wParam, IntPtr lParam);

        public static void HideOnScreenKeyboard()
        {
            // A null window name matches any title, so only the class name is compared.
            IntPtr keyboard = FindWindow("IPTip_Main_Window", null);
            if (keyboard != IntPtr.Zero)
            {
                PostMessage(keyboard, WM_SYSCOMMAND, SC_CLOSE, IntPtr.Zero);
            }
        }
    }
}
