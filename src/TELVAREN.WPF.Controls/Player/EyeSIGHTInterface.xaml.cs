/*
 * Hosts a live camera feed in a closable video frame, lets the user pick a capture device, zoom
 * and pan the picture, change brightness, switch HD, and copy a frame out as an image. The
 * constructor lists DirectShow video devices into SourceBox, connects the first one and wires the
 * mini-map and slider handlers. Connect initialises VideoElement, starts it on the UI dispatcher,
 * then reads the device's modes to choose an aspect ratio and resets its picture properties. Zoom
 * is a cumulative render transform on VideoElement driven by ZoomSlider. Panning, by dragging
 * either the video or the mini-map's PosRect, keeps VideoElement's translation and PosRect's
 * position in proportion, and the press flags IsDown, IsDownOnMiniMap and IsDownOnSlider decide
 * both which pan path a mouse move takes and whether the delayed mini-map hide goes ahead.
 */
using TELVAREN.VideoDev;
using TELVAREN.VideoDev.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Linq;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using TELVAREN.VideoDev.Enums;
using System.Diagnostics;
using TELVAREN.WPF.Controls.ViewModels;
using System.Threading.Tasks;
using TELVAREN.WPF.Controls.Buttons;
using TELVAREN.WPF.Controls.Player.PlaceHolder;
using TELVAREN.WPF.Controls.Interfaces;
using TELVAREN.WPF.Controls.Images;
using TELVAREN.WPF.Controls.IO;
using TELVAREN.WPF.Controls.Helpers;
using TELVAREN.WPF.Controls.Composition;
using TELVAREN.WPF.Controls.DropLayer;
using TELVAREN.NUI.ScratchPad.Language;
using WPFMediaKit.DirectShow.Interop;
using System.Windows.Shapes;
using System.Runtime.InteropServices;

namespace TELVAREN.WPF.Controls.Player
{
    /// <summary>
    /// Interaction logic for EyeSIGHTInterface.xaml
    /// </summary>
    public partial class EyeSIGHTInterface : ClosableVideo, IHasInternalControls
    {
        #region Members
        /// <summary>
        /// Shared log4net logger for all instances; device-enumeration, connect and capture
        /// failures are written to it at Debug level.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(EyeSIGHTInterface));

        /// <summary>
        /// Raised by CopyBtn_Click with the captured frame wrapped in an NRectImage centred on the
        /// screen.
        /// </summary>
        public event DropLayerEventHandler ImageDropped;
        /// <summary>
        /// Raised from Frame_PipClicked after the margin and zoom have been adjusted, carrying
        /// whether picture-in-picture is now on.
        /// </summary>
        public event EventHandler<bool> OnPipModeEvt;

        /// <summary>
        /// The zoom value.
        /// </summary>
        private double zoomValue = 0;
        /// <summary>
        /// True while the mouse or a touch is held on the mini-map; mouse moves then pan through
        /// HandleMiniMapMove, unless IsDown is also set.
        /// </summary>
        bool _isDownOnMiniMap;
        /// <summary>
        /// Clearing the flag starts the delayed hide of the mini-map, and setting it does nothing
        /// else. HideMinimap rechecks this flag when the delay ends, so a new press in the meantime
        /// keeps the mini-map shown.
        /// </summary>
        public bool IsDownOnMiniMap
        {
            get { return _isDownOnMiniMap; }
            set
            {
                _isDownOnMiniMap = value;
                if (!_isDownOnMiniMap)
                {
                    HideMinimap();
                }
            }
        }


        bool _isDownOnSlider;
        /// <summary>
        /// True while a slider is held, so a pending delayed hide leaves the mini-map alone during
        /// the drag; the release starts a new delayed hide.
        /// </summary>
        public bool IsDownOnSlider
        {
            get { return _isDownOnSlider; }
            set
            {
                _isDownOnSlider = value;
                if (!_isDownOnSlider)
                {
                    HideMinimap();
                }
            }
        }

        FrameworkElement _HookParent;
        /// <summary>
        /// Element whose MouseMove and MouseUp drive panning, so a drag that leaves VideoHolder
        /// still tracks and ends; MouseDown stays on VideoHolder itself. The setter detaches the
        /// handlers from the previous parent before attaching them to the new one, so reassigning
        /// does not subscribe twice.
        /// </summary>
        public FrameworkElement HookParent
        {
            get { return _HookParent; }
            set
            {
                if (HookParent != null)
                {
                    VideoHolder.MouseDown -= VideoHolder_MouseDown;
                    HookParent.MouseMove -= VideoHolder_MouseMove;
                    HookParent.MouseUp -= VideoHolder_MouseUp;
                }
                _HookParent = value;
                VideoHolder.MouseDown += VideoHolder_MouseDown;
                HookParent.MouseMove += VideoHolder_MouseMove;
                HookParent.MouseUp += VideoHolder_MouseUp;
            }
        }

        bool IsDown = false; //Flag for hooking on an object.
        Point DownPos; // The position on the object where you grabbed it.

        /// <summary>
        /// Device returned by VideoElement.Init in Connect; brightness changes go to it, while
        /// setDefaultValues works on selected.
        /// </summary>
        VideoDevice CurrentDevice;

        /// <summary>
        /// Device names left out of SourceBox when devices are enumerated in the constructor.
        /// </summary>
        List<string> BlackListedDevices;

        Point StartOffset;
        /// <summary>
        /// Set by ZoomSlider_ValueChanged above zoom factor 1.02; CopyBtn_Click then renders the
        /// element instead of taking the raw frame.
        /// </summary>
        private bool isZoomed = false;
        /// <summary>
        /// Last requested mini-map point, unclamped, kept so leaving picture-in-picture can restore
        /// the pan.
        /// </summary>
        Point posRectTarget;
        /// <summary>
        /// Set on any zoom change; Frame_PipClicked restores zoom and pan on leaving
        /// picture-in-picture only when it is set.
        /// </summary>
        bool isZoomChanged = false;

        /// <summary>
        /// Render-transform position of the control's origin at the start of a ScaleThumb drag,
        /// passed to every TransformHelper call during that drag.
        /// </summary>
        System.Windows.Point ItemPosition;
        /// <summary>
        /// Device chosen in SourceBox; setDefaultValues and the gamma trace in PlayPauseBtn_Click
        /// read it.
        /// </summary>
        private VideoDevice selected = null;

        private EyeSIGHTViewModel eyeSightViewModel;

        /// <summary>
        /// Set on touch-down while the drop-down is closed, so the matching touch-up is marked
        /// handled.
        /// </summary>
        private bool IsSourceBoxDown = false;
        /// <summary>
        /// Kept false while the constructor selects the first device, so SourceBox_SelectionChanged
        /// does not start a second connect on a pool thread.
        /// </summary>
        private bool iniSource;
        #endregion
        #region Constructor
        /// <summary>
        /// Default constructor...
        /// </summary>
        public EyeSIGHTInterface()
            : base("")
        {
            eyeSightViewModel = new EyeSIGHTViewModel();

            // The view model's HD toggle is routed through EnableHD, which reconnects the selected
            // device.
            eyeSightViewModel.HdEnabledEvt += EyeSightViewModel_HdEnabledEvt;
            this.DataContext = eyeSightViewModel;

            InitializeComponent();

            BlackListedDevices = new List<string>();

            BlackListedDevices.Add("Solvenex 3-D Visual Touch");
            BlackListedDevices.Add("UScreenCapture");
            BlackListedDevices.Add("screen-capture-recorder");

            // A WPF element can have only one parent, so VideoHolder is removed from VideoGrid
            // before it is placed in the frame's player area.
            VideoGrid.Children.Remove(VideoHolder);
            Frame.PlayerContent.Children.Add(VideoHolder);

            MiniMap.MouseDown += MiniMap_MouseDown;
            MiniMap.TouchDown += MiniMap_TouchDown;
            MiniMap.TouchUp += MiniMap_TouchUp;

            var dev = new DeviceExplorer();
            Frame.Closed += Frame_Closed;
            Frame.PipEvt += new EventHandler<bool>(Frame_PipClicked);
            Frame.ShowPip = true;
            SourceBox.Items.Clear();
            // The array index is stored in each EyeSIGHTDevice; a device that throws while being
            // wrapped is logged and skipped without stopping the loop.
            VideoDevice[] devices = dev.EnumerateAllDevices();
            for (int i = 0; i < devices.Length; i++)
            {
                try
                {
                    var deviceToAdd = devices[i];
                    if (deviceToAdd != null && deviceToAdd.Name != null && !BlackListedDevices.Contains(deviceToAdd.Name))
                        SourceBox.Items.Add(new EyeSIGHTDevice(i, deviceToAdd, deviceToAdd.GetNativeDevice() as DsDevice));
                }
                catch (Exception error)
                {
                    log.Debug("Error while searching for Devices for the scan:");
                    log.Debug(error.Message);
                    log.Debug(error.StackTrace);
                }
            }
            // With at least one device, the first is connected synchronously with HD off, and the
            // chooser is shown only when there is more than one to pick from.
            if (SourceBox.Items.Count > 0)
            {
                iniSource = false;
                SourceBox.SelectedIndex = 0;
                var dv = SourceBox.SelectedValue as EyeSIGHTDevice;
                selected = dv.Dev;
                if (selected != null)
                    Connect(selected.Name, selected.Path, false);
                if(SourceBox.Items.Count > 1)
                {
                    SourceBox.Visibility = Visibility.Visible;
                }
                iniSource = true;
            }
            else
            {
                // When no device was listed and none is selected, a localized warning is shown.
                if (this.selected == null)
                {
                    MessageBox.Show(LangSource.Get("EyeSIGHTCouldNotConnect"), LangSource.Get("EyeSIGHTCouldNotConnectCap"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    Connect(selected.Name, selected.Path,eyeSightViewModel.IsHDState);
                }
            }

            // Both sliders share the press handlers, so either held slider keeps the mini-map from
            // hiding.
            BrightnessSlider.MouseDown += Slider_MouseDown;
            ZoomSlider.MouseDown += Slider_MouseDown;

            ZoomSlider.MouseUp += Slider_MouseUp;
            BrightnessSlider.MouseUp += Slider_MouseUp;
        }
        #endregion
        #region Events

        private void EyeSightViewModel_HdEnabledEvt(object sender, bool enable)
        {
            EnableHD(enable);
        }
        /// <summary>
        /// Looks up the DirectShow capture device whose name and path both match, walks the media
        /// types on its first capture pin, and uses the widest mode to choose 4:3 or 16:9 for the
        /// view model. A missing device or any exception leaves the aspect ratio unchanged and only
        /// writes to the console.
        /// </summary>
        private void FindAndSetMaxResAspectRatio(string deviceName, string devicePath)
        {

            try
            {
                DsDevice selectedDevice = null;
                if (string.IsNullOrEmpty(deviceName))
                {
                    Console.WriteLine("FindAndSetMaxResAspectRatio deviceName empty return");
                    return;
                }
                DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
                if (devices != null)
                {
                    foreach (DsDevice device in devices)
                    {
                        if (device.Name.Equals(deviceName) && device.DevicePath.Equals(devicePath))
                        {
                            selectedDevice = device;
                            break;
                        }
                    }
                }
                if (selectedDevice == null)
                {
                    Console.WriteLine("FindAndSetMaxResAspectRatio DsDevice null return");
                    return;
                }

                int maxBitCount = 0;
                int width = 0;
                int height = 0;
                IBaseFilter capFilter = null;
                IGraphBuilder capGraph = new FilterGraph() as IGraphBuilder;
                // A filter graph is built here only to reach the device's capture pin; the
                // enumerator, pin, filter and graph are released after the scan.
                int hr = (capGraph as IFilterGraph2).AddSourceFilterForMoniker(selectedDevice.Mon, null, selectedDevice.Name, out capFilter);
                IPin pRaw = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                // get the media type for the supplied device
                VideoInfoHeader pVih = new VideoInfoHeader();
                IEnumMediaTypes emt;
                pRaw.EnumMediaTypes(out emt);
                //get list of media types
                AMMediaType[] medi = new AMMediaType[1];
                IntPtr fetched = IntPtr.Zero;
                emt.Next(1, medi, fetched);
                // The loop runs until Next yields no media type in medi[0]; each returned media
                // type is freed before the next is fetched.
                while (medi[0] != null)
                {
                    Marshal.PtrToStructure(medi[0].formatPtr, pVih);
                    // Formats with an empty bitmap header or zero bit count are skipped; among the
                    // rest, ties on width keep the later mode's height because the comparison is
                    // >=.
                    if (pVih.BmiHeader.Size != 0 && pVih.BmiHeader.BitCount != 0)
                    {
                        if (pVih.BmiHeader.BitCount > maxBitCount)
                        {
                            maxBitCount = pVih.BmiHeader.BitCount;
                        }
                        if (pVih.BmiHeader.Width >= width)
                        {
                            width = pVih.BmiHeader.Width;
                            height = pVih.BmiHeader.Height;
                        }
                    }
                    DsUtils.FreeAMMediaType(medi[0]);
                    emt.Next(1, medi, fetched);
                }
                Marshal.ReleaseComObject(emt);
                Marshal.ReleaseComObject(pRaw);
                Marshal.ReleaseComObject(capFilter);
                Marshal.ReleaseComObject(capGraph);
                // Integer division compares quarter-width with third-height: 640x480 gives 160 and
                // 160, so 4:3, while 1280x720 gives 320 and 240, so 16:9. If no mode was valid
                // both are 0, which also counts as 4:3.
                var ar = (width / 4 == height / 3) ? eAspectRatio.FourToThree : eAspectRatio.SixteenToNine;
                eyeSightViewModel.ChangeAspectRatio(ar);
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught Exception:" + e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }
        /// <summary>
        /// Switches the view in and out of picture-in-picture. The video's top margin changes,
        /// entering saves the zoom and resets it to 0, and leaving restores the saved zoom and the
        /// last mini-map point when zoom had changed. OnPipModeEvt listeners are told before that
        /// restore runs.
        /// </summary>
        void Frame_PipClicked(object sender, bool pipChecked)
        {
            Console.WriteLine("Frame_PipClicked In:" + pipChecked);
            eyeSightViewModel.HandlePipEvent(pipChecked);
            if (pipChecked)
            {
                VideoElement.Margin = new Thickness(0, -20.5, 0, 0);
                ResetZoom();
            }
            else 
            {
                VideoElement.Margin = new Thickness(0, -41, 0, 0);
            }

            OnPipModeEvt?.Invoke(this, pipChecked);

            if (!pipChecked && isZoomChanged)
            {
                // Setting ZoomSlider.Value raises ZoomSlider_ValueChanged, which rescales the
                // video before HandleMiniMapMove re-pans it to posRectTarget.
                ZoomSlider.Value = zoomValue;
                HandleMiniMapMove(posRectTarget);
            }
        }

        /// <summary>
        /// With true, shows the diagonal scale thumb and hooks its drag handlers; otherwise the
        /// thumb is collapsed.
        /// </summary>
        public void SetScaleThumb(bool isILFS)
        {
            if (isILFS)
            {
                ScaleThumb.Icon = ThumbIcon.ScaleDiagonal;
                ScaleThumb.Visibility = Visibility.Visible;
                ScaleThumb.DragStarted += ScaleThumb_DragStarted;
                ScaleThumb.DragDelta += ScaleThumb_DragDelta;
            }
            else
            {
                ScaleThumb.Visibility = Visibility.Collapsed;
            }
        }

        private void ScaleThumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            ItemPosition = this.RenderTransform.Transform(new Point(0, 0));
        }
        /// <summary>
        /// Resizes the whole control from the thumb's horizontal drag while keeping its aspect
        /// ratio, with a 600-pixel minimum width. Sizes come from the transformed bounds, so the
        /// scale is relative to the current size. Example: bounds 800x600 and HorizontalChange -300
        /// give width 500, clamped to 600, and height 450, so both scales are 0.75.
        /// </summary>
        private void ScaleThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            NRect nrect = new NRect(0, 0, this.ActualWidth, this.ActualHeight);
            nrect = NRect.ToNRect(this.RenderTransform.TransformBounds(new Rect(nrect.X, nrect.Y, nrect.Width, nrect.Height)));

            double aspect = nrect.Width / nrect.Height;
            double newWidth = nrect.Width + e.HorizontalChange;
            double newHeight = newWidth / aspect;
            //Limit size
            double minWidth = 600;
            if (newWidth <= minWidth)
            {
                newWidth = minWidth;
            }
            if (newHeight <= minWidth / aspect)
            {
                newHeight = minWidth / aspect;
            }

            double scaleX = newWidth / nrect.Width;
            double scaleY = newHeight / nrect.Height;
            TransformHelper.Transform(this, 0, 0, 0, scaleX, scaleY, ItemPosition);
        }

        /// <summary>
        /// Replaces the render transform with an identity matrix, dropping any scaling and
        /// translation applied through TransformHelper.
        /// </summary>
        public void ResetToDefaultSizeAndPosition()
        {
            MatrixTransform mt = new MatrixTransform(new Matrix());
            this.RenderTransform = mt;
        }
        /// <summary>
        /// Ends both mini-map and video dragging on touch release; clearing IsDownOnMiniMap also
        /// starts the delayed mini-map hide.
        /// </summary>
        private void MiniMap_TouchUp(object sender, TouchEventArgs e)
        {
            IsDownOnMiniMap = false;
            IsDown = false;
            e.Handled = true;
        }
        /// <summary>
        /// Calls UnPress on touch and stops the touch from routing further; the same pattern is
        /// used for PlayPauseBtn on touch-up.
        /// </summary>
        private void CopyBtn_TouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            CopyBtn.UnPress();
        }
        private void PlayPauseBtn_TouchUp(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            PlayPauseBtn.UnPress();
        }
        /// <summary>
        /// Marks a slider as held so the delayed hide does not collapse the mini-map mid-drag.
        /// </summary>
        private void Slider_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsDownOnSlider = true;
            e.Handled = true;
        }
        private void Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsDownOnSlider = false;
            e.Handled = true;
        }

        /// <summary>
        /// A touch on the mini-map starts a mini-map drag and jumps the view to the touched point
        /// at once.
        /// </summary>
        private void MiniMap_TouchDown(object sender, TouchEventArgs e)
        {
            Point p = e.GetTouchPoint(MiniMap).Position;
            IsDownOnMiniMap = true;
            HandleMiniMapMove(p);
            e.Handled = true;
        }
        private void MiniMap_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(MiniMap);
            IsDownOnMiniMap = true;
            HandleMiniMapMove(p);
            e.Handled = true;
        }
        /// <summary>
        /// Centres PosRect on targetpos, clamps it inside MiniMapGrid, and moves VideoElement to
        /// the matching part of the zoomed picture. The mini-map offset is scaled by zoomed size
        /// over grid size, negated, and passed as the difference from the current bounds origin.
        /// Example: a 200x150 grid, a 100x75 rectangle and target (180, 20) give corner (130,
        /// -17.5), clamped to (100, 0); with a zoomed width of 1600 the video goes to x = -800.
        /// </summary>
        private void HandleMiniMapMove(Point targetpos)
        {
            posRectTarget = targetpos;
            targetpos = new Point(targetpos.X - PosRect.Width / 2, targetpos.Y - PosRect.Height / 2);
            if (targetpos.X < 0)
            {
                targetpos.X = 0;
            }
            if (targetpos.Y < 0)
            {
                targetpos.Y = 0;
            }
            if (targetpos.X + PosRect.Width > MiniMapGrid.Width)
            {
                targetpos.X = MiniMapGrid.Width - PosRect.Width;
            }
            if (targetpos.Y + PosRect.Height > MiniMapGrid.Height)
            {
                targetpos.Y = MiniMapGrid.Height - PosRect.Height;
            }

            // Bounds use the element's size less 15 in each direction, as HandleMove and the zoom
            // handler also do.
            Rect r = VideoElement.RenderTransform.TransformBounds(new Rect(0, 0, VideoElement.Width - 15, VideoElement.Height - 15));
            Point vidpos = new Point(-(targetpos.X * r.Width / MiniMapGrid.Width), -(targetpos.Y * r.Height / MiniMapGrid.Height));

            TransformHelper.Transform(PosRect, targetpos.X, targetpos.Y, 0, 1, 1, true);
            TransformHelper.Transform(VideoElement, vidpos.X - r.X, vidpos.Y - r.Y);
        }
        /// <summary>
        /// Saves the current zoom for Frame_PipClicked to restore, then zeroes the slider; this
        /// raises ZoomSlider_ValueChanged only if the value was not already 0.
        /// </summary>
        private void ResetZoom()
        {
            zoomValue = ZoomSlider.Value;
            ZoomSlider.Value = 0;
        }
        /// <summary>
        /// Handles the MouseUp event of the ResizableCanvas control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseButtonEventArgs"/> instance containing the event data.
        /// </param>
        private void VideoHolder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any mouse release on the hook parent ends both pan modes; clearing the mini-map flag
            // also schedules its delayed hide.
            IsDown = false;
            IsDownOnMiniMap = false;
        }
        /// <summary>
        /// Routes a held mouse to the matching pan path; a video drag takes priority over a
        /// mini-map drag, and moves with neither flag set are ignored.
        /// </summary>
        private void VideoHolder_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsDown)
            {
                Point mousePos = e.GetPosition(VideoHolder);
                HandleMove(mousePos);
            }
            else if (IsDownOnMiniMap)
            {
                Point p = e.GetPosition(MiniMap);
                HandleMiniMapMove(p);
            }
        }
        /// <summary>
        /// Pans the zoomed video by the mouse movement since the last call, then moves PosRect to
        /// the same relative position. DownPos is updated at the end, so each call applies only the
        /// new increment. When the transformed width, rounded, equals the element's width less 15,
        /// the picture is unzoomed and no pan happens.
        /// </summary>
        private void HandleMove(Point pos)
        {
            double vectorX = pos.X - DownPos.X;
            double vectorY = pos.Y - DownPos.Y;

            Rect r = VideoElement.RenderTransform.TransformBounds(new Rect(0, 0, VideoElement.Width - 15, VideoElement.Height - 15));
            // A positive left or top would show a gap, so the move is cut to bring that edge back
            // to 0.
            if (r.X + vectorX > 0)
            {
                vectorX = -r.X;
            }
            if (r.Y + vectorY > 0)
            {
                vectorY = -r.Y;
            }

            if (Math.Abs(r.X + vectorX) > r.Width - VideoElement.Width)
            {
                vectorX = Math.Abs(r.X + (r.Width - VideoElement.Width));
            }

            if (Math.Abs(r.Y + vectorY) > r.Height - VideoElement.Height)
            {
                vectorY = Math.Abs(r.Y + (r.Height - VideoElement.Height));
            }
            if (Math.Round(r.Width) == VideoElement.Width - 15)
            {
                vectorX = 0;
                vectorY = 0;
            }
            TransformHelper.Transform(VideoElement, vectorX, vectorY);
            Point m = VideoElement.RenderTransform.Transform(new Point());
            // PosRect's mini-map position is the video's translation as a fraction of the zoomed
            // size, negated and scaled to the grid.
            TransformHelper.Transform(PosRect, -m.X / r.Width * MiniMapGrid.Width, -m.Y / r.Height * MiniMapGrid.Height, 0, 1, 1, true);
            DownPos = pos;
        }


        /// <summary>
        /// Handles the MouseDown event of the ResizableCanvas control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseButtonEventArgs"/> instance containing the event data.
        /// </param>
        private void VideoHolder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starting a video drag cancels any mini-map drag and records the anchor point for
            // HandleMove.
            IsDownOnMiniMap = false;
            IsDown = true;
            e.Handled = true;
            DownPos = e.GetPosition(VideoHolder);
        }
        /// <summary>
        /// Handles the Closed event of the nframe control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void Frame_Closed(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Releases the camera.
        /// </summary>
        public override void Release()
        {
            Frame.Release();
        }

        #endregion
        #region Methods
        /// <summary>
        /// Connects the given device.
        /// </summary>
        /// <param name="deviceName">
        /// The device name.
        /// </param>
        private void Connect(string deviceName, string devicePath, bool hdOn)
        {

            try
            {
                // Init runs on the calling thread, which is a pool thread when called from
                // SourceBox_SelectionChanged or EnableHD; playback, the thumbnail source and
                // device setup are marshalled to the UI dispatcher.
                CurrentDevice = VideoElement.Init(deviceName, devicePath,hdOn);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    VideoElement.Play();
                    VideoThumb.Source = VideoElement.ImageSource;
                    // FindAndSetMaxResAspectRatio handles its own exceptions, so this catch is
                    // reached by failures in setDefaultValues, which hide the brightness controls.
                    try
                    {
                        if (CurrentDevice != null)
                        {
                            FindAndSetMaxResAspectRatio(deviceName,devicePath);
                            setDefaultValues();
                        }
                    }
                    catch
                    {
                        BrightnessBlock.Visibility = Visibility.Collapsed;
                        BrightnessSlider.Visibility = Visibility.Collapsed;
                    }
                 
                }));
            }
            catch (Exception error)
            {
                // A failure from Init, or from the dispatched block outside its inner try, shows a
                // warning and closes the control once the user confirms with OK.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (MessageBox.Show("Could not connect Camera", "Camera connect error!", MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        Frame_Closed(this, null);
                    }
                }));
                log.Debug(error.Message);
                log.Debug(error.StackTrace);
            }
        }
        

        /// <summary>
        /// Reads the default value of each of five picture properties from the selected device and
        /// writes it back, so gamma, brightness, sharpness, contrast and saturation start from the
        /// device defaults on each connect that yields a device.
        /// </summary>
        private void setDefaultValues()
        {
            int GammaValue = selected.GetPropertyValue(PropertyValue.Gamma, PropertyType.Default);
            selected.SetPropertyValue(PropertyValue.Gamma, GammaValue);

            int BrightnessValue = selected.GetPropertyValue(PropertyValue.Brightness, PropertyType.Default);
            selected.SetPropertyValue(PropertyValue.Brightness, BrightnessValue);

            int SharpnessValue = selected.GetPropertyValue(PropertyValue.Sharpness, PropertyType.Default);
            selected.SetPropertyValue(PropertyValue.Sharpness, SharpnessValue);

            int ContrastValue = selected.GetPropertyValue(PropertyValue.Contrast, PropertyType.Default);
            selected.SetPropertyValue(PropertyValue.Contrast, ContrastValue);

            int SaturationValue = selected.GetPropertyValue(PropertyValue.Saturation, PropertyType.Default);
            selected.SetPropertyValue(PropertyValue.Saturation, SaturationValue);

        }
            /// <summary>
            /// Plays the video.
            /// </summary>
        public void Play()
        {
            // Only sets the toggle to its unchecked state, which PlayPauseBtn_Click treats as
            // playing.
            PlayPauseBtn.IsChecked = false;
        }
        /// <summary>
        /// Called when [deleted].
        /// </summary>
        public override void OnDeleted()
        {
            // The device is released on a pool thread so the caller does not wait for it, while
            // the mouse handlers are detached straight away.
            ThreadPool.QueueUserWorkItem(a =>
            {
                VideoElement.UnInit();
            });
            Dispose();
        }
        #endregion
        #region Events

        /// <summary>
        /// Handles the SelectionChanged event of the SourceBox control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="SelectionChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void SourceBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored while the constructor selects the first device; otherwise the newly chosen
            // device becomes selected and is connected on a pool thread with HD off.
            if (SourceBox.SelectedItem is EyeSIGHTDevice && iniSource == true)
            {
                var dev = (SourceBox.SelectedItem as EyeSIGHTDevice).Dev;
                this.selected = dev;

                ThreadPool.QueueUserWorkItem(a =>
                {

                    Connect(dev.Name, dev.Path, false);
                });
            }
        }
        /// <summary>
        /// Handles the TouchDown event of the CloseBtn control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="TouchEventArgs"/> instance containing the event data.
        /// </param>
        private void CloseBtn_TouchDown(object sender, TouchEventArgs e)
        {
            Close();
            e.Handled = true;
        }
        /// <summary>
        /// Handles the Click event of the CloseBtn control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedEventArgs"/> instance containing the event data.
        /// </param>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
        #region Methods

        /// <summary>
        /// The path argument is ignored; a camera placeholder is returned.
        /// </summary>
        protected override VideoPlaceHolder CreatePlaceHolder(string path)
        {
            return  new EyeSIGHTPlaceHolder();
        }
        private void HandlePlay()
        {
            PlayPauseBtn.Content = this.Resources["PauseImg"];
            VideoElement.Play();
        }
        private void HandlePause()
        {
            PlayPauseBtn.Content = this.Resources["PlayImg"];
            VideoElement.Pause();
        }
        /// <summary>
        /// Does nothing if already paused. Otherwise pauses on a background worker and blocks the
        /// calling thread for 300 ms without waiting for the worker; with visually set, the button
        /// is then shown pressed and switched to the play image.
        /// </summary>
        public void Pause(bool visually)
        {
            if (!VideoElement.IsPaused)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler((a, b) =>
                {
                    VideoElement.Pause();
                });
                worker.RunWorkerAsync();
                Thread.Sleep(300);
                if (visually)
                {
                    PlayPauseBtn.Press();
                    HandlePause();
                }

            }
        }

        /// <summary>
        /// Checked means paused, so the button shows the play image and the video pauses; unchecked
        /// resumes. The first line only traces the selected device's current gamma to the console,
        /// and e may be null when called directly.
        /// </summary>
        private void PlayPauseBtn_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("GAMMA - "+selected?.GetPropertyValue(PropertyValue.Gamma,PropertyType.Current));
            if (PlayPauseBtn.IsChecked.Value)
            {
                HandlePause();
            }
            else
            {
                HandlePlay();
            }
            if (e != null)
                e.Handled = true;
        }
        /// <summary>
        /// Captures the current picture and raises ImageDropped with it. An unzoomed frame below
        /// 1920x1080 in both dimensions is taken straight from the video; otherwise the element is
        /// rendered, which includes zoom and pan. A flipped feed is turned 180 degrees and the
        /// image is centred on a screen-sized area.
        /// </summary>
        private void CopyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BitmapSource result = null;
                if (!isZoomed && VideoElement.Image.Height < 1080 && VideoElement.Image.Width < 1920)
                {
                    result = VideoElement.Image;
                }
                else
                {
                    result = UIConverter.ConvertToBitmapSource(VideoElement);
                }

                NRectImage nri = new NRectImage(result);
                if (VideoElement.IsFlipped)
                {
                    TransformHelper.Transform(nri, 0, 0, 180, 1);
                }
                TransformHelper.TransformToCenter(nri, new Size(StaticHelper.ScreenWidth, StaticHelper.ScreenHeight));
                ImageDropped?.Invoke(this, new DropLayerEventArgs(nri));
            }
            catch (Exception err)
            {
                MessageBox.Show("Unable to capture image from camera", "Camera capture error!", MessageBoxButton.OK, MessageBoxImage.Warning);
                log.Debug(err.Message);
                log.Debug(err.StackTrace);
            }
            // Playback is resumed afterwards, even after a capture failure, unless the toggle is
            // in its paused state.
            if (!PlayPauseBtn.IsChecked.Value)
            {
                VideoElement.Play();
            }
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Handles the ValueChanged event of the ZoomSlider control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedPropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each slider step adds 2% zoom, so value 50 gives factor 2.0. The video is scaled by
            // the ratio of new to old factor because its transform accumulates; going from 1.5 to
            // 2.0 scales by about 1.333. At factor 1.02 or below the mini-map is collapsed and
            // isZoomed cleared.
            isZoomChanged = true;
            double zoomFactor = 1 + e.NewValue * 0.02;
            double oldZoomFactor = 1 + e.OldValue * 0.02;
            if (zoomFactor <= 1.02)
            {
                MiniMap.Visibility = Visibility.Collapsed;
                isZoomed = false;
            }
            else
            {
                isZoomed = true;
                MiniMap.Visibility = Visibility.Visible;
                // PosRect shows the visible share of the picture: a 200-wide grid at factor 2
                // gives a 100-wide rectangle.
                PosRect.Width = MiniMapGrid.Width / zoomFactor;
                PosRect.Height = MiniMapGrid.Height / zoomFactor;
                Rect r = VideoElement.RenderTransform.TransformBounds(new Rect(0, 0, VideoElement.Width, VideoElement.Height));
                TransformHelper.Transform(PosRect, -r.X / r.Width * MiniMapGrid.Width, -r.Y / r.Height * MiniMapGrid.Height, 0, 1, 1, true);
            }
            // oldZoomFactor is 0 only for an old slider value of -50, which would make the scale
            // ratio a division by zero.
            if (VideoElement != null && oldZoomFactor != 0)
            {
                TransformHelper.Transform(VideoElement, 0, 0, 0, zoomFactor / oldZoomFactor, zoomFactor / oldZoomFactor);
                double removeX = 0;
                double removeY = 0;
                // After scaling, offsets that would leave a gap at an edge are measured and
                // removed by the translation below; at factor exactly 1 the whole offset is
                // removed so the video returns to its origin.
                Rect r = VideoElement.RenderTransform.TransformBounds(new Rect(0, 0, VideoElement.Width - 15, VideoElement.Height - 15));
                if (Math.Abs(r.X) > r.Width - VideoElement.Width)
                {
                    removeX = r.X + (r.Width - VideoElement.Width - 15);
                }
                if (Math.Abs(r.Y) > r.Height - VideoElement.Height)
                {
                    removeY = r.Y + (r.Height - VideoElement.Height - 15);
                }
                if (r.X > 0)
                {
                    removeX = r.X;
                }

                if (r.Y > 0)
                {
                    removeY = r.Y;
                }

                if (zoomFactor == 1)
                {
                    removeX = r.X;
                    removeY = r.Y;
                }
                TransformHelper.Transform(VideoElement, -removeX, -removeY);
            }
        }
        /// <summary>
        /// Stops slider touches from routing to the control beneath.
        /// </summary>
        private void ZoomSlider_TouchDown(object sender, TouchEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Handles the ValueChanged event of the BrightnessSlider control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="RoutedPropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void BrightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (CurrentDevice != null)
                {
                    // The slider value is treated as a percentage of the device's brightness range
                    // and truncated to int: with range -64 to 64, a value of 25 gives -64 + 128 *
                    // 25 / 100 = -32.
                    var min = CurrentDevice.GetPropertyValue(PropertyValue.Brightness, PropertyType.Min);
                    var max = CurrentDevice.GetPropertyValue(PropertyValue.Brightness, PropertyType.Max);
                    CurrentDevice.SetPropertyValue(PropertyValue.Brightness, (int)(min + (max - min) * e.NewValue / 100));
                }
            }
            catch (Exception)
            {
                // Any failure reading the range or setting the value is shown as a localized
                // warning.
                MessageBox.Show(LangSource.Get("CouldNotChangeBrightness"), LangSource.Get("CouldNotChangeBrightnessCap"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion
        #region IDisposable

        /// <summary>
        /// Detaches the mouse handlers attached in the HookParent setter.
        /// </summary>
        public void Dispose()
        {
            VideoHolder.MouseDown -= VideoHolder_MouseDown;
            HookParent.MouseMove -= VideoHolder_MouseMove;
            HookParent.MouseUp -= VideoHolder_MouseUp;
        }

        #endregion

        /// <summary>
        /// Marks the touch-up handled only when the matching touch-down found the drop-down closed,
        /// then resets the flag.
        /// </summary>
        private void SourceBox_TouchUp(object sender, TouchEventArgs e)
        {
            if (IsSourceBoxDown)
            {
                e.Handled = true;
            }
            IsSourceBoxDown = false;
        }

        private void SourceBox_TouchDown(object sender, TouchEventArgs e)
        {
            if (!SourceBox.IsDropDownOpen)
            {
                IsSourceBoxDown = true;
            }
        }

        private void HdOnOff_TouchUp(object sender, TouchEventArgs e)
        {
            // Both the touch and click paths pass the toggle's state, with null read as false, to
            // EnableHD.
            EnableHD(HdOnOff.IsChecked.GetValueOrDefault());
        }

        private void HdOnOff_Click(object sender, RoutedEventArgs e)
        {
            EnableHD(HdOnOff.IsChecked.GetValueOrDefault());
        }

        /// <summary>
        /// Swaps the HD or SD icon and reconnects the selected device with the new HD flag on a
        /// pool thread; nothing reconnects when no device is selected. Whether or not Connect
        /// succeeds, the two camera buttons are re-enabled on the UI thread after a further 500 ms.
        /// </summary>
        private void EnableHD(bool enabled)
        {
            HdOnOff.Content = enabled ? this.Resources["HdImg"] : this.Resources["SdImg"];
            if (SourceBox.SelectedItem is EyeSIGHTDevice)
            {
                var dev = (SourceBox.SelectedItem as EyeSIGHTDevice).Dev;
                ThreadPool.QueueUserWorkItem(a =>
                {
                    try
                    {
                        Connect(dev.Name, dev.Path, enabled);
                    }
                    finally
                    {
                        Thread.Sleep(500);
                        Dispatcher.Invoke(() =>
                        {
                            DocumentCamBtn.IsEnabled = true;
                            VideoCamBtn.IsEnabled = true;
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Collapses the mini-map 7 seconds later on the UI thread unless a mini-map or slider
        /// press is active by then; each release schedules its own delayed check.
        /// </summary>
        private void HideMinimap()
        {
            //delay hiding minimap
            Task.Delay(7000).ContinueWith(t =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (IsDownOnMiniMap || IsDownOnSlider)
                    {
                        return;
                    }
                    MiniMap.Visibility = Visibility.Collapsed;
                });
            });
        }

        private delegate void EmptyAction();
    }
}
