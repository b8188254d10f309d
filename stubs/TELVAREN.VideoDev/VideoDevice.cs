// Stand-in for the maker's UVC camera library: a virtual camera whose properties are kept per camera path.
using System.Collections.Generic;
using TELVAREN.VideoDev.Enums;

namespace TELVAREN.VideoDev
{
    public class VideoDevice
    {
        public const int MinValue = 0;
        public const int MaxValue = 255;
        public const int DefaultValue = 128;
        private static readonly Dictionary<string, Dictionary<PropertyValue, int>> values = new Dictionary<string, Dictionary<PropertyValue, int>>();

        public VideoDevice(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        public string Path { get; }

        public int GetPropertyValue(PropertyValue property, PropertyType type)
        {
            switch (type)
            {
                case PropertyType.Min:
                    return MinValue;
                case PropertyType.Max:
                    return MaxValue;
                case PropertyType.Default:
                    return DefaultValue;
                default:
                    lock (values)
                    {
                        return Values().TryGetValue(property, out int value) ? value : DefaultValue;
                    }
            }
        }

        public void SetPropertyValue(PropertyValue property, int value)
        {
            lock (values)
            {
                Values()[property] = value < MinValue ? MinValue : value > MaxValue ? MaxValue : value;
            }
        }

        public object GetNativeDevice()
        {
            return null;
        }

        private Dictionary<PropertyValue, int> Values()
        {
            if (!values.TryGetValue(Path, out var device))
            {
                values[Path] = device = new Dictionary<PropertyValue, int>();
            }
            return device;
        }
    }
}
