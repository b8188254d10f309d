/*
 * Shows live frames from a UVC camera in a WPF Image control and keeps the latest frame as a
 * bitmap. Init finds the device, replaces any earlier video source, builds a 32-bit BGR
 * WriteableBitmap of the source's size on the UI thread and starts capture. Each NewFrame callback
 * copies the raw 3-byte-per-pixel frame into a managed array, and DrawFrame writes it into the
 * bitmap's back buffer. Play and Pause only set a flag that is checked per frame, so capture keeps
 * running while paused. UnInit disposes the source, after which DrawFrame returns early.
 */
using TELVAREN.VideoDev;
using TELVAREN.VideoDev.Enums;
using TELVAREN.VideoDev.WPF;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TELVAREN.VideoDev.WPF
{
    public partial class VideoPreview : UserControl
    {
        WriteableBitmap FrameBitmapWriter;
        bool IsRendering;
        UvcVideoSource CurrentVideo;
        private BackgroundWorker worker;
        private static System.Threading.SemaphoreSlim semaphoreSlim
                                     = new System.Threading.SemaphoreSlim(1, 1);
        VideoDevice CurrentDevice;
        /// <summary>
        /// Starts true, so frames are dropped until Play is called.
        /// </summary>
        bool _IsPaused = true;
        private bool _IsFlipped = false;
        /// <summary>
        /// Flipping rotates only the displayed image by 180 degrees; the pixels in ImageSource and
        /// Image are not changed.
        /// </summary>
        public bool IsFlipped
        {
            get { return _IsFlipped; }
            set
            {
                _IsFlipped = value;
                if (value)
                {
                    PreviewImage.RenderTransform = new System.Windows.Media.RotateTransform(180.0);
                    // The origin is relative to the element size, so (0.5, 0.5) turns the image
                    // about its centre and keeps it in place instead of swinging it around the
                    // top-left corner.
                    PreviewImage.RenderTransformOrigin = new Point(0.5, 0.5);
                }
                else
                {
                    PreviewImage.RenderTransform = null;
                }
            }
        }

        public VideoPreview()
        {
            this.InitializeComponent();
        }

        private BitmapSource _Image;
        public bool IsPaused
        {
            get { return _IsPaused; }
            private set { _IsPaused = value; }
        }

        /// <summary>
        /// Returns the live bitmap that every frame rewrites, while Image returns a snapshot cloned
        /// after each finished frame.
        /// </summary>
        public BitmapSource ImageSource
        {
            get { return FrameBitmapWriter; }
        }

        public BitmapSource Image
        {
            get { return _Image; }
        }

        bool PauseTriggered = false;
        bool IsPausedDone = false;

        public event EventHandler Paused;
        public event EventHandler ImageCopied;

        bool IsMutex = false;
        bool ImageRequested = false;

        #region Properties
        /// <summary>
        /// These brightness members go straight to CurrentDevice, so they need a successful Init
        /// first.
        /// </summary>
        public int MinBrightness
        {
            get
            {
                return CurrentDevice.GetPropertyValue(PropertyValue.Brightness, PropertyType.Min);
            }
        }

        public int MaxBrightness
        {
            get
            {
                return CurrentDevice.GetPropertyValue(PropertyValue.Brightness, PropertyType.Max);
            }
        }

        public int Brightness
        {
            get
            {
                return CurrentDevice.GetPropertyValue(PropertyValue.Brightness, PropertyType.Value);
            }
            set
            {
                CurrentDevice.SetPropertyValue(PropertyValue.Brightness, value);
            }
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Looks up the device by name and by a part of its path; if none matches, CurrentDevice is
        /// set to null and null is returned before the current video source is touched.
        /// </summary>
        public VideoDevice Init(string deviceName, string devicePath, bool hdOn)
        {
            var dev = new DeviceExplorer();
            VideoDevice device = dev.GetByNameAndPathContains(deviceName, devicePath);

            CurrentDevice = device;
            if (device == null)
            {
                return null;
            }
            // Disposing the earlier source means a repeated Init replaces the capture source
            // instead of adding a second one.
            if (CurrentVideo != null)
            {
                CurrentVideo.Dispose();
                CurrentVideo = null;
            }

            CurrentVideo = new UvcVideoSource(device, ColorSpace.Bgr, hdOn);
            CurrentVideo.NewFrame += CurrentVideo_NewFrame;

            // The bitmap and the Image control belong to the UI thread, so they are created and
            // connected through Dispatcher.Invoke, which also lets Init be called from another
            // thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Bgr32 uses 4 bytes per pixel, and DrawFrame packs each 3-byte source pixel into
                // one 32-bit value.
                FrameBitmapWriter = new WriteableBitmap(CurrentVideo.GetWidth(), CurrentVideo.GetHeight(), 96, 96, PixelFormats.Bgr32, null);
                RenderOptions.SetBitmapScalingMode(PreviewImage, BitmapScalingMode.NearestNeighbor);
                RenderOptions.SetEdgeMode(PreviewImage, EdgeMode.Aliased);
                PreviewImage.Source = FrameBitmapWriter;
            }));

            IsRendering = false;
            CurrentVideo.Start();

            if (device == null || CurrentVideo == null)
            {
                throw new ApplicationException("Device not found!");
            }

            return device;
        }

        /// <summary>
        /// The frame argument is not used; the pixels are read again through GetImage.
        /// </summary>
        private void CurrentVideo_NewFrame(object sender, IntPtr frame)
        {
            if (!IsPaused)
            {
                var img = CurrentVideo.GetImage();
                // Source frames use 3 bytes per pixel, so a 640x480 frame gives 921,600 bytes.
                byte[] pixels = new byte[CurrentVideo.GetWidth() * CurrentVideo.GetHeight() * 3];
                Marshal.Copy(img, pixels, 0, CurrentVideo.GetWidth() * CurrentVideo.GetHeight() * 3);

                DrawFrame(pixels);
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Console.WriteLine("worker completed");
        }

        private void Background_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                IsRendering = true;

                while (IsRendering)
                {
                    if (CurrentVideo == null)
                    {
                        IsRendering = false;
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// FrameBitmapWriter is kept, so ImageSource still returns the last drawn frame after this
        /// call.
        /// </summary>
        public void UnInit()
        {
            IsRendering = false;
            if (worker != null)
            {
                worker.CancelAsync();
            }
            if (CurrentVideo != null)
            {
                CurrentVideo.Dispose();
                CurrentVideo = null;
            }

            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// This only clears the flag, and frames that arrive afterwards are drawn.
        /// </summary>
        public void Play()
        {
            IsPaused = false;
        }

        public void Pause()
        {
            IsPaused = true;
        }
        #endregion

        #region Private functions
        /// <summary>
        /// The lock and the back-buffer pointer are taken on the dispatcher, the pixel loop runs on
        /// the calling thread, and the dirty rect, the unlock and the snapshot go back to the
        /// dispatcher, so the UI thread is held only briefly.
        /// </summary>
        unsafe void DrawFrame(byte[] img)
        {
            if (FrameBitmapWriter == null || CurrentVideo == null)
            {
                return;
            }
            if (img == null)
            {
                return;
            }

            try
            {
                unsafe
                {
                    byte* pBackBuffer = null;
                    int stride = 0;
                    int h = 0, w = 0;
                    WriteableBitmap bitmap = null;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (FrameBitmapWriter == null)
                        {
                            return;
                        }
                        FrameBitmapWriter.Lock();//Lock object
                        bitmap = FrameBitmapWriter;
                        pBackBuffer = (byte*)FrameBitmapWriter.BackBuffer;
                        stride = FrameBitmapWriter.BackBufferStride;
                        w = (int)FrameBitmapWriter.Width;
                        h = (int)FrameBitmapWriter.Height;
                    }));


                    int offset = 0;
                    // Rows are written from the bottom up, so the first source row lands on the
                    // last bitmap row and the frame is flipped vertically.
                    for (int y = h - 1; y >= 0; y--)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            // Each row starts at y * stride, and each pixel takes 4 bytes within
                            // that row.
                            uint* pBuff = (uint*)(pBackBuffer + (y * stride) + (x * 4));

                            // Source bytes come in the order blue, green, red. For example,
                            // B=0x10, G=0x20 and R=0x30 give 0x00302010, which little-endian
                            // memory stores as the Bgr32 byte order with the unused byte set to
                            // zero.
                            int red = (img[offset + 2] << 16);
                            int green = (img[offset + 1] << 8);
                            int blue = (img[offset]);

                            int color_data = red | green;
                            color_data |= blue;

                            *pBuff = (uint)color_data;

                            offset += 3;

                        }
                    }

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (bitmap == null || CurrentVideo == null)
                        {
                            return;
                        }
                        // Marking the whole frame dirty makes WPF copy the back buffer to the
                        // displayed bitmap on Unlock.
                        bitmap.AddDirtyRect(new Int32Rect(0, 0,
                            CurrentVideo.GetWidth(),
                            CurrentVideo.GetHeight()));
                        bitmap.Unlock();
                        // Cloning gives Image a copy that later frames do not overwrite.
                        _Image = FrameBitmapWriter.Clone();
                    }));
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and is not passed back to whoever raised NewFrame.
                Console.WriteLine("Exception:" + ex.Message);
            }
        }
        #endregion
    }
}
