/*
 * Event data naming the element dropped onto a layer. DropPosition is set separately and stays at
 * (0,0) until something assigns it.
 */
using System;
using System.Windows;

namespace TELVAREN.WPF.Controls.DropLayer
{
    public delegate void DropLayerEventHandler(object sender, DropLayerEventArgs args);

    public class DropLayerEventArgs : EventArgs
    {
        public DropLayerEventArgs(FrameworkElement element)
        {
            Element = element;
        }

        public FrameworkElement Element { get; }

        public Point DropPosition { get; set; }
    }
}
