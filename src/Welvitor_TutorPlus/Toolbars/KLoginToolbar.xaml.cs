/*
 * Login overlay. Show disposes any previous view model, then creates and binds a fresh
 * LoginViewModel, so each showing starts clean. Handlers for the view model's events go through
 * Dispatcher.Invoke before touching controls. On a successful login the view model is disposed,
 * the overlay hidden and WhiteBoardEvent forwarded, which MainWindow uses to retry publishing.
 */
using QRCoder;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TELVAREN.NUI.ScratchPad.Config;
using TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel;
using TELVAREN.Web.Flow.ApiModels;

namespace TELVAREN.NUI.ScratchPad.Toolbars
{
    public partial class KLoginToolbar : UserControl, IDisposable
    {
        private LoginViewModel _loginViewModel;

        public event EventHandler<WelvitorLoginRespModel> WhiteBoardEvent;

        public KLoginToolbar()
        {
            InitializeComponent();
            // The configured addresses become command parameters of the two link buttons.
            ForgotPwdBtn.CommandParameter = Settings.Get("ForgotPasswordUrl");
            SignUpBtn.CommandParameter = Settings.Get("SignUpUrl");
        }

        public void Show()
        {
            // Disposing first stops the old view model, so only the new one feeds this control.
            Dispose();
            _loginViewModel = new LoginViewModel();
            _loginViewModel.WaitingEvent += (sender, waiting) => Dispatcher.Invoke(() => LoadingGrid.Visibility = waiting ? Visibility.Visible : Visibility.Collapsed);
            _loginViewModel.GenerateQRCodeEvt += (sender, code) => Dispatcher.Invoke(() => QrCodeImage.Source = DrawQrCode(code));
            _loginViewModel.WhiteBoardEvent += LoginViewModel_WhiteBoardEvent;
            DataContext = _loginViewModel;
            Visibility = Visibility.Visible;
        }

        private static BitmapImage DrawQrCode(string code)
        {
            // ECC level Q lets the code be read with roughly a quarter of it damaged, and each
            // module is drawn as 8 pixels in the PNG.
            using (var generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(code, QRCodeGenerator.ECCLevel.Q))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(new PngByteQRCode(data).GetGraphic(8));
                image.EndInit();
                return image;
            }
        }

        private void LoginViewModel_WhiteBoardEvent(object sender, WelvitorLoginRespModel response)
        {
            Dispatcher.Invoke(() =>
            {
                // Disposing before raising the event means a handler that calls Show again starts
                // from a clean state.
                Dispose();
                Visibility = Visibility.Collapsed;
                WhiteBoardEvent?.Invoke(this, response);
            });
        }

        private void PasswordText_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be data-bound, so it is copied into the view model by
            // hand. This relies on Show having created the view model.
            _loginViewModel.UserPwd = PasswordText.Password;
        }

        private void LaterBtn_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Later calls are no-ops once the view model is null.
        /// </summary>
        public void Dispose()
        {
            _loginViewModel?.Dispose();
            _loginViewModel = null;
        }
    }
}
