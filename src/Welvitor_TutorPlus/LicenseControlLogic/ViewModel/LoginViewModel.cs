/*
 * Backs the sign-in screen with two routes: an email and password form, and a QR login whose
 * handler starts generating codes half a second after construction. Both routes end in
 * WhiteBoardEvent carrying the login response, and the QR code text goes out through
 * GenerateQRCodeEvt. A password sign-in checks connectivity and validates the user as an
 * instructor. On success it copies tokens and user details into static fields of the academy view
 * model before raising WhiteBoardEvent. Dispose releases the QR handler, so the owner must call it
 * when leaving this screen.
 */
using TELVAREN.NUI.ScratchPad.EventManager;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ApiUtils;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Composition;
using System;
using System.Diagnostics;
using System.Windows.Input;
using TELVAREN.NUI.ScratchPad.UI;

namespace TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel
{
    public class LoginViewModel : ViewModelBase, IDisposable
    {
        private string _userName;
        private string _userPwd;
        private bool _isSigninEnabled;
        private string _warningMsg;

        /// <summary>
        /// Created in the constructor and released by Dispose, which sets it back to null.
        /// </summary>
        private QrLoginHandler qrLoginHandler;

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                EnableSignInBtn();
                OnPropertyChanged("UserName");
            }
        }

        public string UserPwd
        {
            get
            {
                return _userPwd;
            }
            set
            {
                _userPwd = value;
                EnableSignInBtn();
                OnPropertyChanged("UserPwd");
            }
        }

        public bool IsSigninEnabled
        {
            get
            {
                return _isSigninEnabled;
            }
            set
            {
                _isSigninEnabled = value;
                OnPropertyChanged("IsSigninEnabled");
            }
        }

        public string WarningMsg
        {
            get
            {
                return _warningMsg;
            }
            set
            {
                _warningMsg = value;
                OnPropertyChanged("WarningMsg");
            }
        }

        public ICommand SignInCommand
        {
            get
            {
                return new RelayCommand(PerformSignIn);
            }
        }

        public ICommand ForgotPwdCommand
        {
            get
            {
                return new RelayCommand(OpenLinkAndExit);
            }
        }

        public ICommand SignUpCommand
        {
            get
            {
                return new RelayCommand(OpenLinkAndExit);
            }
        }

        public ICommand ActivaterUICommand
        {
            get
            {
                return new RelayCommand(SwitchToActivaterUI);
            }
        }

        public ICommand QrLoginCommand
        {
            get
            {
                return new RelayCommand(StartQrLoginUI);
            }
        }

        public event EventHandler<bool> WaitingEvent;
        public event EventHandler<WelvitorLoginRespModel> WhiteBoardEvent;
        public event EventHandler<string> GenerateQRCodeEvt;
        public event EventHandler ActivaterUIEvent;
        public event EventHandler QrLoginUIEvent;

        public LoginViewModel() : base()
        {
            IsSigninEnabled = false;

            qrLoginHandler = new QrLoginHandler();
            qrLoginHandler.GenerateQRCodeEvt += QrLoginHandler_GenerateQRCodeEvt;
            qrLoginHandler.WelvitorLoginResponseEvt += QrLoginHandler_WelvitorLoginResponseEvt;

            // changeHttpClient(false) is called here, before the delayed QR start, and again
            // before each password sign-in.
            WelvitorLoginViewModel.changeHttpClient(false);
            // The continuation runs once the 500 ms delay ends, normally on a thread-pool thread,
            // so QR events can arrive off the UI thread.
            System.Threading.Tasks.Task.Delay(500).ContinueWith(t => 
            {
                qrLoginHandler.StartQrCodeGeneration();
            });
        }

        private void QrLoginHandler_WelvitorLoginResponseEvt(object sender, WelvitorLoginRespModel loginResponse)
        {
            WhiteBoardEvent?.Invoke(this, loginResponse);
        }

        private void QrLoginHandler_GenerateQRCodeEvt(object sender, string e)
        {
            GenerateQRCodeEvt?.Invoke(this, e);
        }


        private void EnableSignInBtn()
        {
            WarningMsg = string.Empty;

            if (!IsValidEmail(UserName) || UserPwd == null || UserPwd.Length <= 0)
            {
                IsSigninEnabled = false;
            }
            else
            {
                IsSigninEnabled = true;
            }
        }

        /// <summary>
        /// The pattern needs a letter or digit, then one or more letters, digits, '-', '.' or '_',
        /// then '@', one or more dot-ended labels and a 2 to 5 letter ending. A null email makes
        /// IsMatch throw, and the catch turns that into false.
        /// </summary>
        private bool IsValidEmail(string email)
        {
            try
            {
                return new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9][-a-zA-Z0-9._]+@([-a-zA-Z0-9]+\.)+[a-zA-Z]{2,5}$", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant).IsMatch(email);
            }
            catch
            {
                return false;
            }
        }

        private async void PerformSignIn(object obj)
        {
            // Without internet only the warning is set; WaitingEvent is not raised on that branch.
            WarningMsg = string.Empty;

            bool hasInternet = NetworkHelper.GetIsInternetAccessAvailable();
            if (!hasInternet)
            {
                WarningMsg = LangSource.Get("NoInternet");
            }
            else
            {
                WaitingEvent?.Invoke(this, true);
                WelvitorLoginViewModel.changeHttpClient(false);
                ExtendedAPIResponse loginResponse = await WelvitorLoginViewModel.validateUserLogin(UserName, UserPwd, "instructor");

                if (loginResponse != null && loginResponse.IsSuccessStatusCode)
                {
                    // Content is cast to the login response type, whose publics part carries the
                    // tokens and user details.
                    WelvitorLoginRespModel response = (loginResponse.Content as WelvitorLoginResponse).publics;
                    WelvitorAcademyViewModel.AccessToken = response.accessToken;
                    WelvitorAcademyViewModel.NotificationToken = response.notificationToken;
                    // Writes slot 0 of the static arrays, which must already exist with at least
                    // one element.
                    WelvitorAcademyViewModel.InstitutionID[0] = response.instituteWelvitorId;
                    WelvitorAcademyViewModel.UserID[0] = response.welvitor_id;
                    WelvitorAcademyViewModel.UserName[0] = response.first_name;

                    WhiteBoardEvent?.Invoke(this, response);
                }
                else
                {
                    // A null response and a failed status code both show the user error text.
                    WarningMsg = LangSource.Get("UserError");

                    WaitingEvent?.Invoke(this, false);
                }

                WaitingEvent?.Invoke(this, false);
            }
        }

        /// <summary>
        /// The command parameter is the URL. The process exits right after starting it, so nothing
        /// after this call runs.
        /// </summary>
        private void OpenLinkAndExit(object url)
        {
            Process.Start(url.ToString());
            System.Environment.Exit(0);
        }

        private void SwitchToActivaterUI(object obj)
        {
            ActivaterUIEvent?.Invoke(this, null);
        }

        private void StartQrLoginUI(object obj)
        {
            QrLoginUIEvent?.Invoke(this, null);
        }

        /// <summary>
        /// A second call does nothing, because the field is set to null after the first.
        /// </summary>
        public void Dispose()
        {
            if (qrLoginHandler != null)
            {
                qrLoginHandler.Dispose();
                qrLoginHandler = null;
            }
        }
    }
}
