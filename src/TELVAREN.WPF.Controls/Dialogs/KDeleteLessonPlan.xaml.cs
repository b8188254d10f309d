/*
 * Confirms deletion of a board and reports the outcome through BoardDeletedEvent. The constructor
 * copies the board id, its display label and its local flag from the BoardDetails it is given. The
 * confirm handler then either deletes a local file whose path is the board id, or calls the
 * whiteboard delete API with the access token and the first class and institution ids. The online
 * path raises the event with true only when the response carries a non-empty message and with
 * false in every other outcome, and it closes the dialog only on success.
 */
using TELVAREN.Utils.Helpers;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.NUI.ScratchPad.Language;
using log4net;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public partial class KDeleteLessonPlan : UserControl
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(KDeleteLessonPlan));
        /// <summary>
        /// Starting prefix for the prompt; the property setter appends to it.
        /// </summary>
        private string _ToDeleteLessonName = "Delete lesson path ";
        private EmptyDialog ParentDialogHolder;
        /// <summary>
        /// For a local board this holds a file path passed straight to File.Exists and File.Delete;
        /// for an online board it is the flow id sent to the API.
        /// </summary>
        private string ToDeleteFlowId = "";
        private bool isLocalBoard;
        public event EventHandler<bool> BoardDeletedEvent;

        public KDeleteLessonPlan(IEmptyDialog parent, BoardDetails boardDetails)
        {
            InitializeComponent();

            ParentDialogHolder = (EmptyDialog)parent;
            ParentDialogHolder.DialogWidth = 668;
            ParentDialogHolder.DialogHeight = 375;
            this.ToDeleteFlowId = boardDetails.BoardId;
            ToDeleteLessonName = boardDetails.BoardName;
            isLocalBoard = boardDetails.IsLocal;
            // Lets bindings resolve against this control's own properties, such as
            // ToDeleteLessonName.
            this.DataContext = this;
        }

        public string ToDeleteLessonName
        {
            get { return _ToDeleteLessonName; }
            // Appends rather than replaces: setting "Algebra basics review" yields "Delete lesson
            // path [Algebra...]", and a second set would append another bracketed part.
            set { _ToDeleteLessonName = _ToDeleteLessonName + "[" + TruncateAtWord(value, 10) + "]"; }
        }

        /// <summary>
        /// Shortens text to at most length characters, cutting back to the last space found at or
        /// before that index and adding "...".
        /// </summary>
        public string TruncateAtWord(string input, int length)
        {
            // Null and strings shorter than length are returned unchanged, with no ellipsis.
            if (input == null || input.Length < length)
                return input;
            int iNextSpace = input.LastIndexOf(" ", length);
            // A space at index 0 or no space at all cuts at exactly length: "Geometry101Lesson"
            // with 10 gives "Geometry10...".
            return string.Format("{0}...", input.Substring(0, (iNextSpace > 0) ? iNextSpace : length).Trim());
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            ParentDialogHolder.Close();
        }

        private async void Confirmbtn_Click(object sender, RoutedEventArgs e)
        {
            if (isLocalBoard)
            {
                // If the file is already gone, nothing happens: no event, no log, and the dialog
                // stays open.
                if (File.Exists(ToDeleteFlowId))
                {
                    File.Delete(ToDeleteFlowId);
                    BoardDeletedEvent.Invoke(this, true);
                    log.Info("KDeleteLessonPlan: Local white board deleted successfully!!!");
                    ParentDialogHolder.Close();
                }
            }
            else
            {
                // Connectivity is checked before the overlay is shown, so an offline attempt never
                // raises BoardDeletedEvent.
                if (!NetworkHelper.GetIsInternetAccessAvailable())
                {
                    MessageBox.Show(LangSource.Get("NoInternet"), LangSource.Get("NoInternetCaption"), MessageBoxButton.OK);
                    return;
                }
                loadingGrid.Visibility = Visibility.Visible;
                var apiRes = await WelvitorLoginViewModel.deleteWhiteBoard(WelvitorAcademyViewModel.AccessToken, WelvitorAcademyViewModel.ClassID[0], ToDeleteFlowId, WelvitorAcademyViewModel.InstitutionID[0]);
                if (apiRes.IsSuccessStatusCode)
                {
                    WelvitorDeleteWhiteBoardResponse res = apiRes.Content as WelvitorDeleteWhiteBoardResponse;
                    if (res != null)
                    {
                        WelvitorDeleteWhiteBoardRespModel data = res.data;
                        // The API's message text is the success signal; a success status with
                        // empty data or an empty message still counts as not deleted.
                        if (data != null && !string.IsNullOrEmpty(data.messsage))
                        {
                            BoardDeletedEvent.Invoke(this, true);
                            log.Info("KDeleteLessonPlan: White board deleted successfully!!!");
                            ParentDialogHolder.Close();
                        }
                        else
                        {
                            // Failure paths raise false but leave the dialog open, while success
                            // closes it.
                            BoardDeletedEvent.Invoke(this, false);
                            log.Info("KDeleteLessonPlan: White board not deleted!!!");
                        }
                    }
                    else
                    {
                        BoardDeletedEvent.Invoke(this, false);
                        log.Info("KDeleteLessonPlan: White board not deleted!!!");
                    }
                }
                else
                {
                    BoardDeletedEvent.Invoke(this, false);
                    log.Error("KDeleteLessonPlan: Error while processing your request!!!");
                }
                // Collapsed after every online outcome.
                loadingGrid.Visibility = Visibility.Collapsed;
            }
        }
    }
}
