/*
 * A Grid that clips its children to its bounds and holds one ItemCanvas child, created by the
 * property initializer.
 */
using System.Windows.Controls;

namespace TELVAREN.NUI.ScratchPad.Composition
{
    public class NUICanvas : Grid
    {
        public NUICanvas()
        {
            ClipToBounds = true;
            Children.Add(ItemCanvas);
        }

        public ItemCanvas ItemCanvas { get; } = new ItemCanvas();
    }
}
