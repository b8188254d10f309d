/*
 * Shows a storage-limit notice in the shared dialog host; its confirm button only closes the
 * dialog, and no result or event is reported back.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;

namespace TELVAREN.WPF.Controls.Dialogs
{
    public partial class KStorageLimitDlg : UserControl
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(KStorageLimitDlg));
        private EmptyDialog ParentDialogHolder;

        public KStorageLimitDlg(IEmptyDialog parent)
        {
            InitializeComponent();

            ParentDialogHolder = (EmptyDialog)parent;
            ParentDialogHolder.DialogWidth = 668;
            ParentDialogHolder.DialogHeight = 375;

            // Points bindings in this control at its own instance.
            this.DataContext = this;
        }

        private void Confirmbtn_Click(object sender, RoutedEventArgs e)
        {
            this.ParentDialogHolder.Close();
        }
    }

}
