/*
 * Horizontal tool strip of fixed width 562. The seven radio buttons share the "Tools" group, so
 * checking one unchecks the rest, while Geometry and Snip are plain buttons. The controls are
 * public properties so the window can attach handlers directly, as MainWindow does with
 * GeometryBtn.Click and SelectBtn.IsChecked.
 */
using System.Windows;
using System.Windows.Controls;
using TELVAREN.WPF.Controls.Buttons;

namespace TELVAREN.NUI.ScratchPad.Toolbars
{
    public class KToolbar : UserControl
    {
        public NRadioButton SelectBtn { get; } = new NRadioButton { Content = "Select", GroupName = "Tools" };
        public NRadioButton BrushBtn { get; } = new NRadioButton { Content = "Brush", GroupName = "Tools" };
        public NRadioButton HighlightBtn { get; } = new NRadioButton { Content = "Highlight", GroupName = "Tools" };
        public NButton GeometryBtn { get; } = new NButton { Content = "Geometry" };
        public NButton SnippingBtn { get; } = new NButton { Content = "Snip" };
        public NRadioButton KPenColorSizePickerTool { get; } = new NRadioButton { Content = "Pen", GroupName = "Tools" };
        public NRadioButton KEraserSizePickerTool { get; } = new NRadioButton { Content = "Eraser", GroupName = "Tools" };
        public NRadioButton KTextPickerTool { get; } = new NRadioButton { Content = "Text", GroupName = "Tools" };
        public NRadioButton KShapePickerTool { get; } = new NRadioButton { Content = "Shape", GroupName = "Tools" };

        public KToolbar()
        {
            Width = 562;
            var panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            // This array's order sets the on-screen order, whatever order the properties are
            // declared in.
            foreach (Control control in new Control[] { SelectBtn, KPenColorSizePickerTool, BrushBtn, HighlightBtn, KEraserSizePickerTool, KTextPickerTool, KShapePickerTool, GeometryBtn, SnippingBtn })
            {
                panel.Children.Add(control);
            }
            Content = panel;
        }
    }
}
