/*
 * Builds the main whiteboard window in code. It stacks the canvas layers, the live-session panel
 * and the toolbar wiring, and it handles background changes, the geometry tool and dropped items.
 * Publishing runs in a fixed order. Without an access token the login toolbar is shown, and its
 * WhiteBoardEvent re-enters PublishWidget_Clicked. With a token, a lesson-plan dialog creates a
 * board, and its BoardCreatedEvent creates the FlowManager and sets isPublished. Sharing and going
 * live require that published state. Mouse movement is forwarded to the FlowManager once it
 * exists, and closing the window disposes it together with the login toolbar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using TELVAREN.NUI.ScratchPad.Composition;
using TELVAREN.NUI.ScratchPad.Config;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.NUI.ScratchPad.OpenLive;
using TELVAREN.NUI.ScratchPad.Toolbars.Picker.EventArguments;
using TELVAREN.NUI.ScratchPad.Widgets;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Dialogs;
using TELVAREN.WPF.Controls.DropLayer;
using TELVAREN.WPF.Controls.Helpers;

namespace TELVAREN.NUI.ScratchPad
{
    public partial class MainWindow
    {
        internal NUICanvas NUICanvas;
        internal Grid TopGrid;
        internal GoLivePanel goLivePanel;
        /// <summary>
        /// Null until a board is created; every use below first checks for null or for the
        /// published state.
        /// </summary>
        private FlowManager FlowMan;
        private Point droppedPosition;
        /// <summary>
        /// Set only in LessonPlan_BoardCreatedEvent and never reset here, so a window publishes at
        /// most once.
        /// </summary>
        private bool isPublished;
        private readonly Dictionary<string, string> userCursors = new Dictionary<string, string>();
        private GeoToolWidget geoToolWidget;
        /// <summary>
        /// The single function element currently shown in TopGrid; it is replaced on each
        /// selection.
        /// </summary>
        private FrameworkElement geoFunction;

        public MainWindow()
        {
            InitializeComponent();
            Title = "TutorPlus";
            WindowState = WindowState.Maximized;
            AllowDrop = true;
            NUICanvas = new NUICanvas { Background = Brushes.White };
            TopGrid = new Grid();
            // Children added later render on top, so TopGrid, which holds the geometry tool and
            // its functions, draws over the canvas.
            ViewGrid.Children.Add(NUICanvas);
            ViewGrid.Children.Add(TopGrid);
            goLivePanel = new GoLivePanel();
            // Minimizing the panel reveals the Live button, and ending the session restores the
            // icon layout through RearrangeIcons(false).
            goLivePanel.Minimized += (sender, e) => BBBMaximizeMBtn.Visibility = Visibility.Visible;
            goLivePanel.Ended += (sender, e) => RearrangeIcons(false);
            // Inserting at LoadingGrid's index places the panel just before it, so the loading
            // overlay still draws above the live panel.
            RootGrid.Children.Insert(RootGrid.Children.IndexOf(LoadingGrid), goLivePanel);
            TopMenuPanel.VerticalAlignment = VerticalAlignment.Top;
            PageCounterGrid.VerticalAlignment = VerticalAlignment.Bottom;
            WidgetsGrid.HorizontalAlignment = HorizontalAlignment.Right;
            WidgetsGrid.VerticalAlignment = VerticalAlignment.Center;
            BBBGrid.HorizontalAlignment = HorizontalAlignment.Right;
            BBBGrid.VerticalAlignment = VerticalAlignment.Top;
            BackgroundGrid.HorizontalAlignment = HorizontalAlignment.Left;
            BackgroundGrid.VerticalAlignment = VerticalAlignment.Bottom;
            BackgroundMenu.BackgroundSelected += BackgroundMenu_BackgroundSelected;
            // After a successful login this retries publishing. Passing null for the routed
            // arguments works because PublishWidget_Clicked never reads them.
            LoginToolbar.WhiteBoardEvent += (sender, response) => PublishWidget_Clicked(sender, null);
            BBBMaximizeMBtn.Content = "Live";
            BBBMaximizeMBtn.Visibility = Visibility.Collapsed;
            BrowserMaxBtn.Content = "Enlarge live";
            LoadingGrid.Visibility = Visibility.Collapsed;
            MainToolbar.GeometryBtn.Click += GeometryBtn_Click;
            goLiveDropWidget.Click += GoLiveDropWidget_Click;
            PreviewMouseMove += Window_PreviewMouseMove;
            Closed += (sender, e) => Dispose();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateBackgroundMenu();
        }

        /// <summary>
        /// A plain background clears the image data. Any other type asks for an image file.
        /// Cancelling the dialog leaves the canvas unchanged, but the menu is still refreshed.
        /// </summary>
        private void BackgroundMenu_BackgroundSelected(object sender, KBackgroundTypes type)
        {
            ItemCanvas canvas = NUICanvas.ItemCanvas;
            if (type == KBackgroundTypes.Plain)
            {
                canvas.ImageData = null;
                canvas.Background = null;
                canvas.BackgroundType = type;
            }
            else
            {
                var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif" };
                if (dialog.ShowDialog(this) == true)
                {
                    // The file is stored as Base64 text in ImageData, and Init is called so the
                    // canvas takes it up. BackgroundType is set only after that.
                    canvas.ImageData = Convert.ToBase64String(File.ReadAllBytes(dialog.FileName));
                    canvas.Init();
                    canvas.BackgroundType = type;
                }
            }
            UpdateBackgroundMenu();
        }

        private void Item_Dropped(object sender, DropLayerEventArgs e)
        {
            // A null element, as KSARWidget sends after a failed download, is ignored. The
            // position is taken as given in ItemCanvas coordinates.
            if (e.Element != null)
            {
                Canvas.SetLeft(e.Element, e.DropPosition.X);
                Canvas.SetTop(e.Element, e.DropPosition.Y);
                NUICanvas.ItemCanvas.Children.Add(e.Element);
            }
        }

        private void TriggerSelectButton()
        {
            MainToolbar.SelectBtn.IsChecked = true;
        }

        private void GeometryBtn_Click(object sender, RoutedEventArgs e)
        {
            // The widget is created once, centred on the window at that moment. Each click then
            // toggles it in or out of TopGrid, and it keeps its state between toggles.
            if (geoToolWidget == null)
            {
                geoToolWidget = new GeoToolWidget(this) { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
                geoToolWidget.FunctionSelected += GeoToolWidget_FunctionSelected;
                geoToolWidget.PathRefDropped += Item_Dropped;
                TransformHelper.Transform(geoToolWidget, ActualWidth / 2, ActualHeight / 2);
            }
            if (TopGrid.Children.Contains(geoToolWidget))
            {
                TopGrid.Children.Remove(geoToolWidget);
            }
            else
            {
                TopGrid.Children.Add(geoToolWidget);
            }
        }

        private void GeoToolWidget_FunctionSelected(object sender, FunctionSelectedEventArgs e)
        {
            // Only one function is shown at a time, so the previous element leaves TopGrid before
            // the new one is added.
            TopGrid.Children.Remove(geoFunction);
            geoFunction = e.Function;
            TopGrid.Children.Add(geoFunction);
        }

        private void ksarwidget_Clicked(object sender, RoutedEventArgs e)
        {
            TriggerSelectButton();
        }

        private void ksarwidget_ImageSearchStarted(object sender, EventArgs e)
        {
            LoadingGrid.Visibility = Visibility.Visible;
        }

        private void ksarwidget_ImageResultDropped(object sender, DropLayerEventArgs e)
        {
            LoadingGrid.Visibility = Visibility.Collapsed;
            Item_Dropped(sender, e);
        }

        /// <summary>
        /// Shows a localized prompt when the board is not yet published, and returns the flag so
        /// callers can stop early.
        /// </summary>
        private bool IsPublishedOrSay()
        {
            if (!isPublished)
            {
                MessageBox.Show(LangSource.Get("PublishFirst"), LangSource.Get("PublishFirstCaption"), MessageBoxButton.OK);
            }
            return isPublished;
        }

        private void ShareWidget_Clicked(object sender, RoutedEventArgs e)
        {
            if (IsPublishedOrSay())
            {
                // The link is the BoardJoinUrl setting followed directly by the flow id, with no
                // separator added.
                Clipboard.SetText(Settings.Get("BoardJoinUrl") + FlowMan.FlowId);
                MessageBox.Show(LangSource.Get("LinkCopied"), LangSource.Get("PublishFirstCaption"), MessageBoxButton.OK);
            }
        }

        private void PublishWidget_Clicked(object sender, RoutedEventArgs e)
        {
            // Once published, further clicks do nothing.
            if (isPublished)
            {
                return;
            }
            // A missing or empty token opens login instead. Publishing continues only when the
            // login toolbar's WhiteBoardEvent calls back into this method.
            if (string.IsNullOrEmpty(WelvitorAcademyViewModel.AccessToken))
            {
                LoginToolbar.Show();
                return;
            }
            var dialog = new EmptyDialog { Owner = this };
            var createLessonPlan = new KCreateLessonPlan(dialog, false);
            createLessonPlan.BoardCreatedEvent += LessonPlan_BoardCreatedEvent;
            dialog.DialogContent = createLessonPlan;
            dialog.ShowDialog();
        }

        private void LessonPlan_BoardCreatedEvent(object sender, BoardDetails board)
        {
            // Takes the first user id and name stored by the QR or password login.
            FlowMan = new FlowManager(board.BoardId, WelvitorAcademyViewModel.UserID[0], WelvitorAcademyViewModel.UserName[0]);
            FlowMan.CursorUpdateEvent += FlowMan_CursorUpdateEvent;
            FlowMan.UserChangedEvent += FlowMan_UserChangedEvent;
            isPublished = true;
            PublishWidget.UpdateStatus(true);
            BBBGrid.Visibility = Visibility.Visible;
        }

        private async void GoLiveDropWidget_Click(object sender, KGoLiveType liveType)
        {
            if (!IsPublishedOrSay())
            {
                return;
            }
            // The overlay covers the wait for the cloud call. It is hidden again before the result
            // is checked, so it also disappears when no join URL comes back.
            LoadingGrid.Visibility = Visibility.Visible;
            var response = await WelvitorLoginViewModel.startLiveSession(WelvitorAcademyViewModel.AccessToken, FlowMan.FlowId, KGoLive.LiveTypeDict[liveType]);
            LoadingGrid.Visibility = Visibility.Collapsed;
            string joinUrl = (response.Content as LiveSessionResponse)?.joinUrl;
            if (joinUrl == null)
            {
                log.Error("MainWindow: the live session did not start");
                return;
            }
            goLivePanel.Start(joinUrl);
            RearrangeIcons(true);
        }

        private void BrowserMaxBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hides the Live button and toggles the panel width through Enlarge, which does
            // nothing unless a session is live.
            BBBMaximizeMBtn.Visibility = Visibility.Collapsed;
            goLivePanel.Enlarge();
        }

        private void Window_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (FlowMan != null)
            {
                // The window-relative position, in device-independent units, is scaled to device
                // pixels. For example, (100, 50) at a 1.5 scale becomes (150, 75).
                // DispUtil.DevicePixelsToDisplayPixels does the reverse.
                Point position = e.GetPosition(this);
                DpiScale dpi = VisualTreeHelper.GetDpi(this);
                FlowMan.UpdateCursor(position.X * dpi.DpiScaleX, position.Y * dpi.DpiScaleY);
            }
        }

        public void Dispose()
        {
            // Disposing the FlowManager also posts a leave event for this user.
            FlowMan?.Dispose();
            LoginToolbar.Dispose();
        }
    }
}
