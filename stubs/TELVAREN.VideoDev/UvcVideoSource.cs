// Stand-in for the maker's UVC capture: generates BGR frames at a fixed rate, lighter or darker with the camera's Brightness; the frame buffer is freed by the finalizer, as UnInit's wait for finalizers expects.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using TELVAREN.VideoDev.Enums;

namespace TELVAREN.VideoDev
{
    public class UvcVideoSource : IDisposable
    {
        private readonly VideoDevice _device;
        private readonly int _width;
        private readonly int _height;
        private readonly IntPtr _frame;
        private readonly object _frameLock = new object();
        private Timer _timer;
        private volatile bool _disposed;
        private int _frameCount;

        public event EventHandler<IntPtr> NewFrame;

        public UvcVideoSource(VideoDevice device, ColorSpace colorSpace, bool hdOn)
        {
            _device = device;
            _width = hdOn ? 1280 : 640;
            _height = hdOn ? 720 : 480;
            _frame = Marshal.AllocHGlobal(_width * _height * 3);
        }

        public int GetWidth()
        {
            return _width;
        }

        public int GetHeight()
        {
            return _height;
        }

        public void Start()
        {
            _timer = new Timer(state => { lock (_frameLock) RenderFrame(); }, null, 0, 66);
        }

        public IntPtr GetImage()
        {
            return _frame;
        }

        private void RenderFrame()
        {
            if (_disposed)
            {
                return;
            }
            double light = (double)_device.GetPropertyValue(PropertyValue.Brightness, PropertyType.Value) / VideoDevice.DefaultValue;
            int bar = (_frameCount++ * 8) % _width;
            byte[] row = new byte[_width * 3];
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                {
                    int shade = Math.Abs(x - bar) < 16 ? 255 : (x + y) * 255 / (_width + _height);
                    row[x * 3] = (byte)Math.Min(255, shade * light);
                    row[x * 3 + 1] = (byte)Math.Min(255, (255 - shade) * light / 2);
                    row[x * 3 + 2] = (byte)Math.Min(255, y * 255 / _height * light);
                }
                Marshal.Copy(row, 0, _frame + y * row.Length, row.Length);
            }
            NewFrame?.Invoke(this, _frame);
        }

        public void Dispose()
        {
            lock (_frameLock)
            {
                _disposed = true;
            }
            _timer?.Dispose();
        }

        ~UvcVideoSource()
        {
            Marshal.FreeHGlobal(_frame);
        }
    }
}
