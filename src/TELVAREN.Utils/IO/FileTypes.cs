/*
 * Two enumerations: the file kinds carried by export events, and plain or image backgrounds.
 */
namespace TELVAREN.Utils.IO
{
    public enum FileTypes
    {
        PDF,
        KWB,
        ENB
    }

    public enum KBackgroundTypes
    {
        Plain,
        Image
    }
}
