/*
 * Lets the user pick an export format through checked handlers and reports it through ExportEvt,
 * together with the file name given at construction. The format is stored only when a button's
 * Checked event fires, so if none fires, fileType keeps its previous or default value. Export and
 * Cancel both close the dialog.
 */
using TELVAREN.Utils.IO;
using System.Windows;
using System.Windows.Controls;
using TELVAREN.WPF.Controls.Dialogs.EventArguments;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public partial class KExportPanel : UserControl
    {
        public FileTypes fileType { get; set; }

        public event FileTypeExportEventHandler ExportEvt;

        private EmptyDialog ParentDialogHolder;

        private string ExportFname;

        public KExportPanel(IEmptyDialog parent, Window root, string filename = "")
        {
            InitializeComponent();

            ParentDialogHolder = (EmptyDialog)parent;

            ParentDialogHolder.DialogWidth = 668;
            ParentDialogHolder.DialogHeight = 375;
            ExportFname = filename;
            // Hides the host's close control while this dialog is shown.
            ParentDialogHolder.ShowCloseControl = false;
        }

        private void PdfExportBtn_Checked(object sender, RoutedEventArgs e)
        {
            fileType = FileTypes.PDF;
        }

        private void KwbExportBtn_Checked(object sender, RoutedEventArgs e)
        {
            fileType = FileTypes.KWB;
        }

        /// <summary>
        /// Raises ExportEvt with the current fileType and the constructor's file name, then closes
        /// whether or not anyone subscribed.
        /// </summary>
        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            if (ExportEvt != null)
            {
                ExportEvt.Invoke(this, new FileExportEventArgs(fileType, ExportFname));
            }
            ParentDialogHolder.Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            ParentDialogHolder.Close();
        }

        private void EnbExportBtn_Checked(object sender, RoutedEventArgs e)
        {
            fileType = FileTypes.ENB;
        }
    }
}
