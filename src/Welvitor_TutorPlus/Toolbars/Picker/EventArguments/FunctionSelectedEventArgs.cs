/*
 * Event data carrying the element picked as a geometry function, which MainWindow shows in its top
 * layer, replacing the previous one.
 */
using System;
using System.Windows;

namespace TELVAREN.NUI.ScratchPad.Toolbars.Picker.EventArguments
{
    public delegate void FunctionSelectedEventHandler(object sender, FunctionSelectedEventArgs e);

    public class FunctionSelectedEventArgs : EventArgs
    {
        public FunctionSelectedEventArgs(FrameworkElement function)
        {
            Function = function;
        }

        public FrameworkElement Function { get; }
    }
}
