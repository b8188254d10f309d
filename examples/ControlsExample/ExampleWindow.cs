/*
 * A demo WPF window that builds a row of buttons, each opening one library control, and writes the
 * control's events to a log line at the bottom. Most controls are hosted in a modal EmptyDialog
 * through ShowDialog. The EyeSIGHT player is instead placed on a canvas. The sign-in button fills
 * static session fields on WelvitorAcademyViewModel. The online lesson plan most recently reported
 * as created is remembered so it can later be deleted.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Dialogs;
using TELVAREN.WPF.Controls.Player;

namespace ControlsExample
{
    public class ExampleWindow : Window
    {
        /// <summary>
        /// Log replaces this text on each call, so only the latest event is shown.
        /// </summary>
        private readonly TextBlock _log = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly Canvas _board = new Canvas();
        /// <summary>
        /// Stays null until a BoardCreatedEvent arrives; the delete-online button falls back to a
        /// placeholder board until then.
        /// </summary>
        private BoardDetails _onlineBoard;

        [STAThread]
        public static void Main()
        {
            // Run blocks until the window closes; WPF requires the STAThread attribute on this
            // entry thread.
            new Application().Run(new ExampleWindow());
        }

        public ExampleWindow()
        {
            Title = "TELVAREN.WPF.Controls example";
            WindowState = WindowState.Maximized;
            var buttons = new WrapPanel();
            AddButton(buttons, "Sign in to the cloud", SignIn);
            AddButton(buttons, "Create local lesson plan", () => CreateLessonPlan(true));
            AddButton(buttons, "Create online lesson plan", () => CreateLessonPlan(false));
            // GetTempFileName creates a new empty temp file on each click and returns its path,
            // which serves as the board id.
            AddButton(buttons, "Delete local lesson plan", () => DeleteLessonPlan(new BoardDetails { BoardId = Path.GetTempFileName(), BoardName = "Local lesson", IsLocal = true }));
            AddButton(buttons, "Delete online lesson plan", () => DeleteLessonPlan(_onlineBoard ?? new BoardDetails { BoardId = "", BoardName = "(create one first)" }));
            AddButton(buttons, "Export file input", ExportFileInput);
            AddButton(buttons, "Export panel", ExportPanel);
            AddButton(buttons, "Storage limit", () => ShowDialog(dialog => new KStorageLimitDlg(dialog)));
            AddButton(buttons, "EyeSIGHT player", OpenEyeSIGHT);
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            DockPanel.SetDock(_log, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(_log);
            // Added last so that, with the DockPanel's default last-child fill, the canvas takes
            // the space left between the buttons and the log.
            root.Children.Add(_board);
            Content = root;
        }

        private void AddButton(Panel panel, string text, Action action)
        {
            var button = new Button { Content = text, Margin = new Thickness(4) };
            button.Click += (sender, e) => action();
            panel.Children.Add(button);
        }

        private void Log(string text)
        {
            _log.Text = text;
        }

        /// <summary>
        /// The factory receives the dialog before its content exists, so each control can refer to
        /// its host. ShowDialog is modal and returns only after the dialog closes.
        /// </summary>
        private void ShowDialog(Func<EmptyDialog, UserControl> createContent)
        {
            var dialog = new EmptyDialog { Owner = this };
            dialog.DialogContent = createContent(dialog);
            dialog.ShowDialog();
        }

        private async void SignIn()
        {
            // Awaiting resumes on the UI thread, so Log can update the TextBlock afterwards.
            WelvitorLoginViewModel.changeHttpClient(false);
            var response = await WelvitorLoginViewModel.validateUserLogin("teacher@example.com", "tutorplus", "instructor");
            // The as-cast and null-conditional yield null when the response content is not a
            // WelvitorLoginResponse, which is reported as a refused sign-in.
            WelvitorLoginRespModel user = (response.Content as WelvitorLoginResponse)?.publics;
            if (user != null)
            {
                // The session is written to static members, using slot 0 of each array, so it is
                // shared across the whole process rather than held per window.
                WelvitorAcademyViewModel.AccessToken = user.accessToken;
                WelvitorAcademyViewModel.InstitutionID[0] = user.instituteWelvitorId;
                WelvitorAcademyViewModel.UserID[0] = user.welvitor_id;
                WelvitorAcademyViewModel.UserName[0] = user.first_name;
            }
            Log(user != null ? "Signed in as " + user.first_name : "Sign-in refused");
        }

        private void CreateLessonPlan(bool isLocal)
        {
            ShowDialog(dialog =>
            {
                var content = new KCreateLessonPlan(dialog, isLocal);
                content.LocalBoardCreatedEvent += (sender, board) => Log("LocalBoardCreatedEvent: " + board.BoardName);
                // Only online creation updates _onlineBoard; local creation is just logged.
                content.BoardCreatedEvent += (sender, board) =>
                {
                    _onlineBoard = board;
                    Log("BoardCreatedEvent: " + board.BoardName + " (flow " + board.BoardId + ")");
                };
                return content;
            });
        }

        private void DeleteLessonPlan(BoardDetails board)
        {
            ShowDialog(dialog =>
            {
                var content = new KDeleteLessonPlan(dialog, board);
                // The logged name comes from the captured board, not from the event arguments.
                content.BoardDeletedEvent += (sender, deleted) => Log("BoardDeletedEvent: " + board.BoardName + " deleted: " + deleted);
                return content;
            });
        }

        private void ExportFileInput()
        {
            ShowDialog(dialog =>
            {
                var content = new KExportFileInput(dialog, this) { ExportFilename = "Lesson 1" };
                content.ExportFilenameEvt += (sender, e) => Log("ExportFilenameEvt: " + e.Filename);
                content.SaveFilenameEvt += (sender, e) => Log("SaveFilenameEvt: " + e.Filename);
                content.ShareFileEvt += (sender, e) => Log("ShareFileEvt: " + e.Filename);
                content.DeleteFilenameEvt += (sender, e) => Log("DeleteFilenameEvt: " + e.Filename);
                return content;
            });
        }

        private void ExportPanel()
        {
            ShowDialog(dialog =>
            {
                var content = new KExportPanel(dialog, this, "Lesson 1");
                content.ExportEvt += (sender, e) => Log("ExportEvt: " + e.FileType + " " + e.Filename);
                return content;
            });
        }

        private void OpenEyeSIGHT()
        {
            // Each click adds another player to the canvas; the Closed handler only logs.
            var player = new EyeSIGHTInterface();
            player.HookParent = this;
            player.ImageDropped += (sender, e) =>
            {
                // Dropped elements land on the same canvas that hosts the player.
                _board.Children.Add(e.Element);
                Log("ImageDropped: " + e.Element.Width + " x " + e.Element.Height);
            };
            player.OnPipModeEvt += (sender, pip) => Log("OnPipModeEvt: " + pip);
            player.Closed += (sender, e) => Log("EyeSIGHT player closed");
            _board.Children.Add(player);
        }
    }
}
