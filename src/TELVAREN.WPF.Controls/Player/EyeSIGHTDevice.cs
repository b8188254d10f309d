/*
 * An immutable pairing of an index with two device objects, displayed by Dev.Name. ToString throws
 * NullReferenceException when Dev is null.
 */
using TELVAREN.VideoDev;
using WPFMediaKit.DirectShow.Interop;

namespace TELVAREN.WPF.Controls.Player
{
    public class EyeSIGHTDevice
    {
        public EyeSIGHTDevice(int index, VideoDevice dev, DsDevice dsDevice)
        {
            Index = index;
            Dev = dev;
            DsDevice = dsDevice;
        }

        public int Index { get; }

        public VideoDevice Dev { get; }

        public DsDevice DsDevice { get; }

        public override string ToString()
        {
            return Dev.Name;
        }
    }
}
