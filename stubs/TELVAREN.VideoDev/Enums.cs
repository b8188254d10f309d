// Stand-in for the enums of the maker's UVC camera library.
namespace TELVAREN.VideoDev.Enums
{
    public enum PropertyValue
    {
        Brightness,
        Gamma,
        Sharpness,
        Contrast,
        Saturation
    }

    public enum PropertyType
    {
        Min,
        Max,
        Default,
        Value,
        Current
    }

    public enum ColorSpace
    {
        Bgr
    }
}
