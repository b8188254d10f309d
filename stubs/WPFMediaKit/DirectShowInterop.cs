// Stand-in for WPFMediaKit's DirectShow interop: only what EyeSIGHTInterface calls; it lists no DirectShow devices.
using System;
using System.Runtime.InteropServices;

namespace WPFMediaKit.DirectShow.Interop
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("FB6C4281-0353-11D1-905F-0000C0CC16BA");
    }

    public class DsDevice
    {
        public string Name { get; set; }
        public string DevicePath { get; set; }
        public object Mon { get; set; }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            // WPFMediaKit lists the system's devices of that category; this stub always gives
            // none.
            return new DsDevice[0];
        }
    }

    public interface IBaseFilter
    {
    }

    public interface IGraphBuilder
    {
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(object moniker, object context, string name, out IBaseFilter filter);
    }

    public class FilterGraph
    {
    }

    public interface IPin
    {
        int EnumMediaTypes(out IEnumMediaTypes mediaTypes);
    }

    public interface IEnumMediaTypes
    {
        int Next(int count, AMMediaType[] mediaTypes, IntPtr fetched);
    }

    public static class DsFindPin
    {
        public static IPin ByCategory(IBaseFilter filter, Guid category, int index)
        {
            // WPFMediaKit finds the filter's pin of that category; this stub always gives null.
            return null;
        }
    }

    public class AMMediaType
    {
        public IntPtr formatPtr;
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public BitmapInfoHeader BmiHeader;
    }
}
