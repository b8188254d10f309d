// Stand-in for the maker's camera enumeration: lists the virtual cameras named by the setting VirtualCameras.
using System.Configuration;
using System.Linq;

namespace TELVAREN.VideoDev
{
    public class DeviceExplorer
    {
        public const string DefaultCameras = "EyeSIGHT Virtual Camera|usb#vid_0000&pid_0001#virtual";

        public VideoDevice[] EnumerateAllDevices()
        {
            string setting = ConfigurationManager.AppSettings["VirtualCameras"] ?? DefaultCameras;
            return setting.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(camera => camera.Split('|'))
                .Select(pair => new VideoDevice(pair[0].Trim(), pair.Length > 1 ? pair[1].Trim() : pair[0].Trim()))
                .ToArray();
        }

        public VideoDevice GetByNameAndPathContains(string name, string path)
        {
            return EnumerateAllDevices().FirstOrDefault(device => device.Name == name && device.Path.Contains(path ?? ""));
        }
    }
}
