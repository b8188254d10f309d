/*
 * Window over a KCloudLoginViewModel. It shows a loading overlay while the view model reports
 * loading and switches to the license screen once registration succeeds. It warns about a failed
 * registration only when the response asks for a message.
 */
using System.Windows;
using TELVAREN.NUI.ScratchPad.Helpers;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel;
using TELVAREN.Web.Flow.ApiModels;

namespace TELVAREN.NUI.ScratchPad.UI
{
    public partial class LoginWindow : Window
    {
        private readonly KCloudLoginViewModel _viewModel;

        public LoginWindow(KCloudLoginViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // Visibility is set directly, with no dispatcher, so LoadingEvt must be raised on the
            // UI thread.
            _viewModel.LoadingEvt += (sender, loading) => LoadingGrid.Visibility = loading ? Visibility.Visible : Visibility.Collapsed;
            _viewModel.ProductRegisteredEvent += ViewModel_ProductRegisteredEvent;
            DataContext = _viewModel;
        }

        private void ViewModel_ProductRegisteredEvent(object sender, SerialRespModel e)
        {
            if (e.isRegistered)
            {
                _viewModel.SwitchUI(WINDOW_TYPE.PRODUCT_LICENSE);
            }
            else if (e.showMessageOnFail)
            {
                MessageBox.Show(LangSource.Get("RegisterError"), LangSource.Get("RegisterErrorCaption"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Does nothing unless the current screen is the product-registration view model.
        /// </summary>
        private void ValidateSerialBtn_Click(object sender, RoutedEventArgs e)
        {
            (_viewModel.CurrViewModel as ProductRegisterViewModel)?.ValidateProductSerialNo();
        }
    }
}
