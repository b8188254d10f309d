/*
 * Collects a board name and creates either a local board or an online whiteboard, reporting the
 * result through one of two events. A local board is only validated and announced through
 * LocalBoardCreatedEvent with an empty id. An online board needs internet access and a call to the
 * whiteboard API, which uses the first class, user and institution values held in the academy view
 * model. This control sizes and closes its host dialog, and the on-screen keyboard is hidden once
 * a confirm path finishes without an early return. Typing in the name box clears the validation
 * warning.
 */
using TELVAREN.Utils.Helpers;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.NUI.ScratchPad.Language;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public partial class KCreateLessonPlan : UserControl
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(KCreateLessonPlan));
        /// <summary>
        /// Cast from the IEmptyDialog passed in, so the constructor throws InvalidCastException if
        /// the parent is any other implementation.
        /// </summary>
        private EmptyDialog ParentDialogHolder;
        /// <summary>
        /// Fixed at construction; the confirm handler uses it to choose between the local branch
        /// and the online API branch.
        /// </summary>
        private bool isLocalBoard;

        public KCreateLessonPlan(IEmptyDialog parent, bool isLocalBoard)
        {
            InitializeComponent();

            ParentDialogHolder = (EmptyDialog)parent;
            ParentDialogHolder.DialogWidth = 668;
            ParentDialogHolder.DialogHeight = 375;
            this.isLocalBoard = isLocalBoard;
        }

        /// <summary>
        /// Raised only after the API returns a success status with a non-null data payload; its
        /// BoardDetails carries the server's flow_id and name, with IsPublic as the string "false".
        /// </summary>
        public event EventHandler<BoardDetails> BoardCreatedEvent;

        /// <summary>
        /// Raised for local boards with an empty BoardId and IsLocal set, carrying only the typed
        /// name.
        /// </summary>
        public event EventHandler<BoardDetails> LocalBoardCreatedEvent;

        /// <summary>
        /// Cancel path: closes without raising either event.
        /// </summary>
        private void Button_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            ParentDialogHolder.Close();
            WinGadgetsHelper.HideOnScreenKeyboard();
        }

        private async void ConfirmBtn_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            // Both branches reject an empty name, but IsNullOrEmpty lets a whitespace-only name
            // through.
            if (isLocalBoard)
            {
                if (string.IsNullOrEmpty(boardNameTxt.Text))
                {
                    warningTxt.Visibility = Visibility.Visible;
                    boardNameTxt.BorderBrush = Brushes.Red;
                    return;
                }

                LocalBoardCreatedEvent?.Invoke(this, new BoardDetails
                {
                    BoardId = "",
                    BoardName = boardNameTxt.Text,
                    IsLocal = true,
                });
                ParentDialogHolder.Close();
            }
            else
            {
                // The online branch checks connectivity before the name, so with no network the
                // user sees the message box even if the name is empty.
                if (!NetworkHelper.GetIsInternetAccessAvailable())
                {
                    MessageBox.Show(LangSource.Get("NoInternet"), LangSource.Get("NoInternetCaption"), MessageBoxButton.OK);
                    return;
                }
                if (string.IsNullOrEmpty(boardNameTxt.Text))
                {
                    warningTxt.Visibility = Visibility.Visible;
                    boardNameTxt.BorderBrush = Brushes.Red;
                    return;
                }
                // The loading overlay stays visible across the await and is collapsed at the end
                // whether or not the call succeeded.
                loadingGrid.Visibility = Visibility.Visible;
                AddWhiteBoardRequest whiteboardatts = new AddWhiteBoardRequest();
                // Each field takes element 0 of the view model's arrays, so these must be
                // populated before the user confirms.
                whiteboardatts.class_id = WelvitorAcademyViewModel.ClassID[0];
                whiteboardatts.name = boardNameTxt.Text;
                whiteboardatts.user_id = WelvitorAcademyViewModel.UserID[0];
                whiteboardatts.user_name = WelvitorAcademyViewModel.UserName[0];
                whiteboardatts.instituteId = WelvitorAcademyViewModel.InstitutionID[0];
                var apiRes = await WelvitorLoginViewModel.addWhiteBoard(WelvitorAcademyViewModel.AccessToken, whiteboardatts);
                // On a non-success status only an error is logged, and the dialog stays open so
                // the user can try again.
                if (apiRes.IsSuccessStatusCode)
                {
                    // A success status whose content is of another type, or whose data is null,
                    // leaves the dialog open with no event and no log entry.
                    WelvitorAddWhiteBoardResponse res = apiRes.Content as WelvitorAddWhiteBoardResponse;
                    if (res != null)
                    {
                        WelvitorAddWhiteBoardRespModel data = res.data;
                        if (data != null)
                        {
                            BoardCreatedEvent.Invoke(this, new BoardDetails
                            {
                                BoardId = data.flow_id,
                                BoardName = data.name,
                                IsPublic = "false",
                                IsOnline = false
                            });
                            log.Info("KCreateLessonPlan: White board created successfully!!!");
                            ParentDialogHolder.Close();
                        }
                    }
                }
                else
                {
                    log.Error("KCreateLessonPlan: Error while processing your request!!!");
                }
                loadingGrid.Visibility = Visibility.Collapsed;
            }
            // Reached after the local branch closes the dialog and after the online branch
            // finishes, but skipped by every early return above.
            WinGadgetsHelper.HideOnScreenKeyboard();
        }

        /// <summary>
        /// Any edit resets the red border and warning set by a failed confirm.
        /// </summary>
        private void boardNameTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            warningTxt.Visibility = Visibility.Collapsed;
            boardNameTxt.BorderBrush = Brushes.Black;
        }
    }
}
