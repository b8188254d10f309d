/*
 * Builds the main window's element tree in code, sets RootGrid as the window content, and wires
 * load and click handlers for the widgets. Drops on the window go through a DragDropParser and
 * arrive at Item_Dropped with the position recorded at drop time. RearrangeIcons switches the
 * toolbars between a compact live-and-published layout and the full layout. Cursor updates from
 * FlowMan add or move a UserMousePointer per remote user on TopGrid, and user-change events remove
 * it. userCursors tracks which user ids already have a pointer, and all TopGrid changes run on the
 * UI thread through the Dispatcher.
 */
using System;
using System.Windows;
using TELVAREN.VideoDev;
using System.Windows.Input;
using TELVAREN.NUI.ScratchPad.Toolbars.Picker;
using TELVAREN.NUI.ScratchPad.Converters.GoogleSearch;
using System.Windows.Interop;
using System.Windows.Media;
using TELVAREN.NUI.ScratchPad.Converters.GoogleSearch.GoogleImages;
using TELVAREN.NUI.ScratchPad.DropLayer;
using System.Printing;
using TELVAREN.NUI.ScratchPad.Widgets.Controls;
using System.Windows.Controls.Primitives;
using TELVAREN.WPF.Controls.Dialogs;
using System.Timers;
using TELVAREN.NUI.ScratchPad.OpenLive;
using System.Windows.Controls;
using System.Resources;
using System.Threading.Tasks;
using TELVAREN.NUI.ScratchPad.Config;
using TELVAREN.Utils.IO;
using TELVAREN.Utils;
using TELVAREN.NUI.ScratchPad.Language;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using TELVAREN.WPF.Controls.JSONParser;
using TELVAREN.WPF.Controls;
using TELVAREN.WPF.Controls.Helpers;
using log4net;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.Web.Flow;
using TELVAREN.WPF.Controls.IO;

namespace TELVAREN.NUI.ScratchPad
{
    public partial class MainWindow : Window, IDisposable
    {
        public static bool OnlineRegistration = true;
        public static bool IsNameBinding = true;
        protected static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// Named elements that InitializeComponent creates in code rather than loading from markup;
        /// they stay null until it has run.
        /// </summary>
        internal Grid RootGrid;
        internal Popup popUp;
        internal Grid ViewGrid;
        internal Grid ToolbarsPanelGrid;
        internal StackPanel TopMenuPanel;
        internal Toolbars.KTopMenuBar TopMenuClassToolbar;
        internal Toolbars.KExportLessonToolbar TopExportLessonToolbar;
        internal Toolbars.KExtrasToolbar ExtrasToolbar;
        internal Toolbars.KEyeSIGHTToolbar EyeSIGHTToolbar;
        internal StackPanel PageCounterGrid;
        internal Toolbars.KRecordBar RecordMenu;
        internal Toolbars.KToolbar MainToolbar;
        internal Toolbars.KPageBar PageCounterMenu;
        internal Grid UndoRedoGrid;
        internal Toolbars.KUndoRedoBar UndoRedoMenu;
        internal Grid BackgroundGrid;
        internal Toolbars.KBackgroundBar BackgroundMenu;
        internal Grid TrashGrid;
        internal Trash trash;
        internal StackPanel WidgetsGrid;
        internal GoLiveDropWidget goLiveDropWidget;
        internal KSARWidget kSARWidget;
        internal ShareDropWidget ShareWidget;
        internal PublishDropWidget PublishWidget;
        internal TELVAREN.WPF.Controls.Buttons.NormalButton BrowserMaxBtn;
        internal Grid MenuGrid;
        internal Toolbars.MainMenu BottomMenu;
        internal Toolbars.PageMenu PageMenuBar;
        internal Grid BBBGrid;
        internal TELVAREN.WPF.Controls.Buttons.NormalButton BBBMaximizeMBtn;
        internal Grid KContentInfoGrid;
        internal Toolbars.KContentInfo kContentInfo;
        internal Grid KTestsInfoGrid;
        internal Toolbars.KTestsInfo kTestsInfo;
        internal Grid KTvInfoGrid;
        internal Toolbars.KtvInfo kTvInfo;
        internal Grid KStudentInfoGrid;
        internal Toolbars.KStudentView kStudentInfo;
        internal Toolbars.KLoginToolbar LoginToolbar;
        internal Grid KClassesInfoGrid;
        internal Toolbars.KClassesInfo kClassesInfo;
        internal Grid KNotificationsGrid;
        internal Toolbars.KNotifications kNotifications;
        internal Grid KUserInfoGrid;
        internal Toolbars.KUserLoginInfo userLoginInfo;
        internal LoadingScreen LoadingGrid;

        /// <summary>
        /// RootGrid children have no rows or columns, so they overlap and later children draw on
        /// top. LoadingGrid is added last and covers everything else. The window events are
        /// subscribed before the window is shown, so Window_Loaded is certain to run. BBBGrid
        /// starts collapsed, and only PublishWidget_Loaded reveals it.
        /// </summary>
        public void InitializeComponent()
        {
            ManipulationBoundaryFeedback += Window_ManipulationBoundaryFeedback;
            PreviewDrop += Window_PreviewDrop;
            Loaded += Window_Loaded;

            RootGrid = new Grid();
            popUp = new Popup();
            ViewGrid = new Grid();
            ToolbarsPanelGrid = new Grid();

            TopMenuPanel = new StackPanel();
            TopMenuClassToolbar = new Toolbars.KTopMenuBar();
            TopExportLessonToolbar = new Toolbars.KExportLessonToolbar();
            ExtrasToolbar = new Toolbars.KExtrasToolbar();
            EyeSIGHTToolbar = new Toolbars.KEyeSIGHTToolbar();
            TopMenuPanel.Children.Add(TopMenuClassToolbar);
            TopMenuPanel.Children.Add(TopExportLessonToolbar);
            TopMenuPanel.Children.Add(ExtrasToolbar);
            TopMenuPanel.Children.Add(EyeSIGHTToolbar);

            PageCounterGrid = new StackPanel();
            RecordMenu = new Toolbars.KRecordBar();
            MainToolbar = new Toolbars.KToolbar();
            PageCounterMenu = new Toolbars.KPageBar();
            PageCounterGrid.Children.Add(RecordMenu);
            PageCounterGrid.Children.Add(MainToolbar);
            PageCounterGrid.Children.Add(PageCounterMenu);

            UndoRedoGrid = new Grid();
            UndoRedoMenu = new Toolbars.KUndoRedoBar();
            UndoRedoGrid.Children.Add(UndoRedoMenu);

            BackgroundGrid = new Grid();
            BackgroundMenu = new Toolbars.KBackgroundBar();
            BackgroundGrid.Children.Add(BackgroundMenu);

            TrashGrid = new Grid();
            trash = new Trash();
            TrashGrid.Children.Add(trash);

            WidgetsGrid = new StackPanel();
            goLiveDropWidget = new GoLiveDropWidget();
            kSARWidget = new KSARWidget();
            kSARWidget.Loaded += ksarWidget_Loaded;
            ShareWidget = new ShareDropWidget();
            ShareWidget.Loaded += ShareWidget_Loaded;
            PublishWidget = new PublishDropWidget();
            PublishWidget.Loaded += PublishWidget_Loaded;
            BrowserMaxBtn = new TELVAREN.WPF.Controls.Buttons.NormalButton();
            BrowserMaxBtn.Click += BrowserMaxBtn_Click;
            WidgetsGrid.Children.Add(goLiveDropWidget);
            WidgetsGrid.Children.Add(kSARWidget);
            WidgetsGrid.Children.Add(ShareWidget);
            WidgetsGrid.Children.Add(PublishWidget);
            WidgetsGrid.Children.Add(BrowserMaxBtn);

            ToolbarsPanelGrid.Children.Add(TopMenuPanel);
            ToolbarsPanelGrid.Children.Add(PageCounterGrid);
            ToolbarsPanelGrid.Children.Add(UndoRedoGrid);
            ToolbarsPanelGrid.Children.Add(BackgroundGrid);
            ToolbarsPanelGrid.Children.Add(TrashGrid);
            ToolbarsPanelGrid.Children.Add(WidgetsGrid);

            MenuGrid = new Grid();
            BottomMenu = new Toolbars.MainMenu();
            PageMenuBar = new Toolbars.PageMenu();
            MenuGrid.Children.Add(BottomMenu);
            MenuGrid.Children.Add(PageMenuBar);

            BBBGrid = new Grid();
            BBBGrid.Visibility = Visibility.Collapsed;
            BBBMaximizeMBtn = new TELVAREN.WPF.Controls.Buttons.NormalButton();
            BBBMaximizeMBtn.Click += BBBMaximizeMBtn_Click;
            BBBGrid.Children.Add(BBBMaximizeMBtn);

            KContentInfoGrid = new Grid();
            kContentInfo = new Toolbars.KContentInfo();
            KContentInfoGrid.Children.Add(kContentInfo);

            KTestsInfoGrid = new Grid();
            kTestsInfo = new Toolbars.KTestsInfo();
            KTestsInfoGrid.Children.Add(kTestsInfo);

            KTvInfoGrid = new Grid();
            kTvInfo = new Toolbars.KtvInfo();
            KTvInfoGrid.Children.Add(kTvInfo);

            KStudentInfoGrid = new Grid();
            kStudentInfo = new Toolbars.KStudentView();
            KStudentInfoGrid.Children.Add(kStudentInfo);

            LoginToolbar = new Toolbars.KLoginToolbar();

            KClassesInfoGrid = new Grid();
            kClassesInfo = new Toolbars.KClassesInfo();
            KClassesInfoGrid.Children.Add(kClassesInfo);

            KNotificationsGrid = new Grid();
            kNotifications = new Toolbars.KNotifications();
            KNotificationsGrid.Children.Add(kNotifications);

            KUserInfoGrid = new Grid();
            userLoginInfo = new Toolbars.KUserLoginInfo();
            KUserInfoGrid.Children.Add(userLoginInfo);

            LoadingGrid = new LoadingScreen();

            RootGrid.Children.Add(popUp);
            RootGrid.Children.Add(ViewGrid);
            RootGrid.Children.Add(ToolbarsPanelGrid);
            RootGrid.Children.Add(MenuGrid);
            RootGrid.Children.Add(BBBGrid);
            RootGrid.Children.Add(KContentInfoGrid);
            RootGrid.Children.Add(KTestsInfoGrid);
            RootGrid.Children.Add(KTvInfoGrid);
            RootGrid.Children.Add(KStudentInfoGrid);
            RootGrid.Children.Add(LoginToolbar);
            RootGrid.Children.Add(KClassesInfoGrid);
            RootGrid.Children.Add(KNotificationsGrid);
            RootGrid.Children.Add(KUserInfoGrid);
            RootGrid.Children.Add(LoadingGrid);

            Content = RootGrid;
        }

        /// <summary>
        /// The widget is set up against NUICanvas, with null as the second argument, only after it
        /// has loaded. The handlers are attached here instead of in InitializeComponent.
        /// </summary>
        private void ksarWidget_Loaded(object sender, RoutedEventArgs e)
        {
            kSARWidget.InitializeKSARWidget(NUICanvas, null);
            // Shifts the widget by (0, 5) through TransformHelper, the same nudge the share and
            // publish widgets get.
            TransformHelper.Transform(kSARWidget, 0, 5);
            kSARWidget.Click += ksarwidget_Clicked;
            kSARWidget.ImageResultDropped += ksarwidget_ImageResultDropped;
            kSARWidget.ImageSearchStarted += ksarwidget_ImageSearchStarted;
        }

        private void ShareWidget_Loaded(object sender, RoutedEventArgs e)
        {
            TransformHelper.Transform(ShareWidget, 0, 5);
            ShareWidget.Click += ShareWidget_Clicked;
        }

        private void PublishWidget_Loaded(object sender, RoutedEventArgs e)
        {
            TransformHelper.Transform(PublishWidget, 0, 5);
            PublishWidget.Click += PublishWidget_Clicked;
            // BBBGrid and the published status are shown only when a flow session exists and its
            // FlowId is non-empty.
            if (FlowMan != null && !string.IsNullOrEmpty(FlowMan.FlowId))
            {
                PublishWidget.UpdateStatus(true);
                BBBGrid.Visibility = Visibility.Visible;
            }
        }

       
        /// <summary>
        /// Syncs the background button with the canvas's current BackgroundType.
        /// </summary>
        private void UpdateBackgroundMenu()
        {
            BackgroundMenu.UpdateBtnBackground(NUICanvas.ItemCanvas.BackgroundType);
        }

        /// <summary>
        /// PreviewDrop tunnels, so the window sees drops before its children. Drops whose source is
        /// a TextEditingToolbox are left alone so text editing keeps its own drop handling.
        /// </summary>
        private void Window_PreviewDrop(object sender, DragEventArgs e)
        {
            if (!(e.Source is TextEditingToolbox))
            {
                // Kept in a field because DropParser_Dropped receives only the element and reads
                // the position from here. Each drop creates and subscribes a new parser.
                droppedPosition = e.GetPosition(this);
                DragDropParser p = new DragDropParser(e.Data);
                p.Dropped += DropParser_Dropped;
                p.ParserData();
            }

        }

        /// <summary>
        /// If the parser yields null, nothing is dropped. Otherwise the element is forwarded to
        /// Item_Dropped with the position saved in Window_PreviewDrop.
        /// </summary>
        private void DropParser_Dropped(object sender, FrameworkElement element)
        {
            if (element != null)
            {
                Item_Dropped(this, new TELVAREN.WPF.Controls.DropLayer.DropLayerEventArgs(element) { DropPosition = droppedPosition });
            }
        }

        private void BBBMaximizeMBtn_Click(object sender, RoutedEventArgs e)
        {
            BBBMaximizeMBtn.Visibility = Visibility.Collapsed;
            goLivePanel.ShowBBBPanel();
        }

        /// <summary>
        /// TriggerSelectButton runs first. The compact layout applies only when the session is both
        /// live and published. Both branches set the same properties, so a single call fully
        /// decides the layout. In compact mode the toolbar narrows from 562 to 380, which is 182
        /// px. Four tool buttons are hidden. The pen picker margin moves from -340 to -160 and the
        /// text picker margin from 220 to 50, so the pickers stay aligned with the remaining
        /// buttons.
        /// </summary>
        private void RearrangeIcons(bool isLive)
        {
            TriggerSelectButton();
            if (isLive && isPublished)
            {
                BackgroundGrid.Visibility = Visibility.Collapsed;
                TrashGrid.Visibility = Visibility.Collapsed;
                ExtrasToolbar.Visibility = Visibility.Collapsed;
                MainToolbar.Width = 380;
                MainToolbar.BrushBtn.Visibility = Visibility.Collapsed;
                MainToolbar.HighlightBtn.Visibility = Visibility.Collapsed;
                MainToolbar.GeometryBtn.Visibility = Visibility.Collapsed;
                MainToolbar.SnippingBtn.Visibility = Visibility.Collapsed;
                UndoRedoGrid.Margin = new Thickness(0, 0, 10, 5);
                PageCounterGrid.Margin = new Thickness(0, 0, 60, 0);
                MainToolbar.KPenColorSizePickerTool.Margin = new Thickness(-160, 0, 0, 0);
                MainToolbar.KEraserSizePickerTool.Margin = new Thickness(-50, 0, 0, 0);
                MainToolbar.KTextPickerTool.Margin = new Thickness(50, 0, 0, 0);
                MainToolbar.KShapePickerTool.Margin = new Thickness(0);
            }
            else
            {
                BackgroundGrid.Visibility = Visibility.Visible;
                TrashGrid.Visibility = Visibility.Visible;
                ExtrasToolbar.Visibility = Visibility.Visible;
                MainToolbar.Width = 562;
                MainToolbar.BrushBtn.Visibility = Visibility.Visible;
                MainToolbar.HighlightBtn.Visibility = Visibility.Visible;
                MainToolbar.GeometryBtn.Visibility = Visibility.Visible;
                MainToolbar.SnippingBtn.Visibility = Visibility.Visible;
                UndoRedoGrid.Margin = new Thickness(0, 0, 110, 5);
                PageCounterGrid.Margin = new Thickness(0, 0, 10, 0);
                MainToolbar.KPenColorSizePickerTool.Margin = new Thickness(-340, 0, 0, 0);
                MainToolbar.KEraserSizePickerTool.Margin = new Thickness(-10, 0, 0, 0);
                MainToolbar.KTextPickerTool.Margin = new Thickness(220, 0, 0, 0);
                MainToolbar.KShapePickerTool.Margin = new Thickness(50, 0, 0, 0);
            }
        }

        /// <summary>
        /// Marking the event handled stops WPF's default feedback, which shifts the whole window
        /// when a touch manipulation passes its boundary.
        /// </summary>
        private void Window_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// A change event for a user removes that user's pointer and their userCursors entry.
        /// </summary>
        private void FlowMan_UserChangedEvent(object sender, TELVAREN.WPF.Controls.JSONParser.UserChangedElements user)
        {
            RemoveMousePointer(user.UserId);
        }

        /// <summary>
        /// Null updates and the local user's own cursor, matched against UserID[0], are ignored. An
        /// unknown id only creates a pointer at the origin and does not move it. Each later update
        /// for that id moves the existing pointer.
        /// </summary>
        private void FlowMan_CursorUpdateEvent(object sender, MousePointerElements e)
        {
            Console.WriteLine("FlowMan_CursorUpdateEvent");
            if (e != null)
            {

                Console.WriteLine("User Name:{0} Id: {1}", e.Name, e.UserId);
                if (e.UserId.Equals(WelvitorAcademyViewModel.UserID[0]))
                {
                    Console.WriteLine("My own cursor skipping");
                    return;
                }
                // Converts device pixels to display pixels so the position matches WPF layout
                // units on scaled displays.
                System.Tuple<double, double> pos =
                  DispUtil.DevicePixelsToDisplayPixels(e.MouseX, e.MouseY);
                if (!userCursors.ContainsKey(e.UserId))
                {
                    UserChangedElements user = new UserChangedElements();
                    user.UserId = e.UserId;
                    user.Name = e.Name;
                    user.Color = e.Color;
                    // AddMousePointer blocks on Dispatcher.Invoke and adds the id before
                    // returning, so the next update takes the move branch.
                    AddMousePointer(user);
                }
                else
                {
                    // Task.Run keeps the caller from waiting on the UI thread, while the
                    // Dispatcher.Invoke inside keeps all TopGrid access on the UI thread.
                    Task.Run(() =>
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            foreach (FrameworkElement item in TopGrid.Children)
                            {
                                if (item is UserMousePointer)
                                {
                                    UserMousePointer pointer = item as UserMousePointer;
                                    Point o = pointer.TransformToAncestor(TopGrid).Transform(new Point(0, 0));
                                    if (pointer.UserId == e.UserId)
                                    {
                                        // The pointer moves by the difference between the target
                                        // and its current position in TopGrid. For example, a
                                        // pointer at (100, 50) with a target of (130, 70) is
                                        // shifted by (30, 20).
                                        TransformHelper.Transform(pointer, pos.Item1 - o.X, pos.Item2 - o.Y);
                                        break;
                                    }
                                }

                            }
                        });
                    });

                }
            }
        }

        /// <summary>
        /// The color string goes through BrushConverter, so it must be a WPF brush string such as a
        /// hex or named color. The pointer and the userCursors entry are added together on the UI
        /// thread. Callers check userCursors.ContainsKey first.
        /// </summary>
        private void AddMousePointer(UserChangedElements element)
        {
            this.Dispatcher.Invoke(() =>
            {
                UserMousePointer pointer = new UserMousePointer();
                pointer.Foreground = (System.Windows.Media.Brush)new BrushConverter().ConvertFromString(element.Color);
                pointer.UserId = element.UserId;
                pointer.UserName = element.Name;
                TransformHelper.Transform(pointer, 0, 0);
                TopGrid.Children.Add(pointer);
                AnimationHelper.AppearSmoothly(pointer);
                userCursors.Add(element.UserId, element.Name);
            });
        }

        /// <summary>
        /// Only the first pointer with a matching id is removed. The break right after Remove ends
        /// the enumeration before the changed collection would be stepped again. The userCursors
        /// entry is removed after Invoke returns, on the caller's thread.
        /// </summary>
        private void RemoveMousePointer(string userId)
        {
            this.Dispatcher.Invoke(() =>
            {
                foreach (FrameworkElement item in TopGrid.Children)
                {
                    if (item is UserMousePointer)
                    {
                        UserMousePointer pointer = item as UserMousePointer;
                        if (pointer.UserId == userId)
                        {
                            TopGrid.Children.Remove(pointer);
                            break;
                        }
                    }
                }
            });
            if (userCursors.ContainsKey(userId))
            {
                userCursors.Remove(userId);
            }
        }
    }
}
