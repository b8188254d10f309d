/*
 * Asks for a lesson plan file name and turns four buttons into events that carry that name:
 * export, share, save and delete. Export, share and save refuse an empty name with a message box.
 * Share, save and delete then close the host dialog, while export leaves it open. Each button
 * first sends a tracking event, so clicks are tracked even when the name is rejected.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using TELVAREN.WPF.Controls.Dialogs.EventArguments;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public partial class KExportFileInput : UserControl
    {
        private EmptyDialog ParentDialogHolder;

        public KExportFileInput(IEmptyDialog parent, Window root)
        {
            InitializeComponent();

            ParentDialogHolder = (EmptyDialog)parent;

            ParentDialogHolder.DialogWidth = 668;
            ParentDialogHolder.DialogHeight = 375;
        }

        /// <summary>
        /// Reads and writes the text box directly, so callers can prefill the name before the
        /// dialog is shown.
        /// </summary>
        public string ExportFilename
        {
            get
            {
                return ExportLessonFileNameText.Text;
            }
            set
            {
                ExportLessonFileNameText.Text = value;
            }
        }

        /// <summary>
        /// All four events use ExportFilenameEventArgs built from the text box value at the moment
        /// of the click.
        /// </summary>
        public event ExportFilenameEventHandler ExportFilenameEvt;

        public event ExportFilenameEventHandler DeleteFilenameEvt;

        public event ExportFilenameEventHandler SaveFilenameEvt;

        public event ExportFilenameEventHandler ShareFileEvt;

        /// <summary>
        /// Does not close the dialog after raising the event, unlike the other action buttons.
        /// </summary>
        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            MixPanelTracking.Track("Export Lesson Plan Clicked");
            if (string.IsNullOrEmpty(ExportLessonFileNameText.Text))
            {
                MessageBox.Show("Please input valid Lesson Plan name", "Save lesson Plan", MessageBoxButton.OK);
                return;
            }
            if (ExportFilenameEvt != null)
            {
                ExportFilenameEvt.Invoke(this, new ExportFilenameEventArgs(ExportLessonFileNameText.Text));
            }
        }

        /// <summary>
        /// After a valid name the dialog closes even when no handler is attached.
        /// </summary>
        private void ShareBtn_Click(object sender, RoutedEventArgs e)
        {
            MixPanelTracking.Track("Share Lesson Plan Clicked");
            if (string.IsNullOrEmpty(ExportLessonFileNameText.Text))
            {
                MessageBox.Show("Please input valid Lesson Plan name", "Save lesson Plan", MessageBoxButton.OK);
                return;
            }
            if (ShareFileEvt != null)
            {
                ShareFileEvt.Invoke(this, new ExportFilenameEventArgs(ExportLessonFileNameText.Text));
            }
            ParentDialogHolder.Close();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            MixPanelTracking.Track("Save Lesson Plan Clicked");
            if (string.IsNullOrEmpty(ExportLessonFileNameText.Text))
            {
                MessageBox.Show("Please input valid Lesson Plan name", "Save lesson Plan", MessageBoxButton.OK);
                return;
            }
            if (SaveFilenameEvt != null)
            {
                SaveFilenameEvt.Invoke(this, new ExportFilenameEventArgs(ExportLessonFileNameText.Text));
            }
            ParentDialogHolder.Close();
        }

        /// <summary>
        /// Skips the empty-name check, so subscribers may receive an empty string.
        /// </summary>
        private void DeleteLessonBtn_Click(object sender, RoutedEventArgs e)
        {
            MixPanelTracking.Track("Delete Lesson Plan Clicked");
            if (DeleteFilenameEvt != null)
            {
                DeleteFilenameEvt.Invoke(this, new ExportFilenameEventArgs(ExportLessonFileNameText.Text));
            }
            ParentDialogHolder.Close();
        }
    }
}
