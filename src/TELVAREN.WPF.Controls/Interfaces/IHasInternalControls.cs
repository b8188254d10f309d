/*
 * A marker interface with no members; implementing it adds no behaviour on its own.
 */
namespace TELVAREN.WPF.Controls.Interfaces
{
    public interface IHasInternalControls
    {
    }
}
