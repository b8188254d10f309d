/*
 * Selects which of two screens SwitchUI shows in a view model.
 */
namespace TELVAREN.NUI.ScratchPad.Helpers
{
    public enum WINDOW_TYPE
    {
        PRODUCT_REGISTER,
        PRODUCT_LICENSE
    }
}
