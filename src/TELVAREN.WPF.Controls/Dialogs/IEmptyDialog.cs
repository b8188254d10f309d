/*
 * A marker interface with no members, implemented by EmptyDialog.
 */
namespace TELVAREN.WPF.Controls.Dialogs
{
    public interface IEmptyDialog
    {
    }
}
