/*
 * Drives the license activation screen. The organisation name is read from the registry at
 * construction, and together with an upper-cased activation code it gates the Activate button.
 * ActivationCommand runs the activation call on a background worker, with WaitingEvent raised true
 * when the worker starts and false when it finishes. PerformLicenseCheck decides from the trial
 * state whether the user may skip, and raises WhiteBoardEvent straight away when the product is
 * already activated. WhiteBoardEvent also follows a successful activation or a skip, while
 * LogInUIEvent hands control back to the subscriber.
 */
using TELVAREN.License.Activater.Activation;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.Utils.Helpers;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.WPF.Controls.Composition;
using System;
using System.ComponentModel;
using System.Windows.Input;
using log4net;

namespace TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel
{
    public class ActivationViewModel : ViewModelBase
    {
        private string _organisationName;
        private string _activationCode;
        private bool _isActivateEnabled;
        private bool _isSkipEnabled;
        private string _daysLeft;
        private string _activationInfo;
        private bool _isActivated;
        private object _regex;
        private bool _isBackButton;

        /// <summary>
        /// Setting OrganisationName runs EnableActivateBtn. The code is still null at this point,
        /// so the button stays disabled.
        /// </summary>
        public ActivationViewModel()
        {
            IsActivateEnabled = false;
            OrganisationName = RegistryHelper.GetOrgName();
        }

        public bool IsBackButton
        {
            get
            {
                return _isBackButton;
            }
            set
            {
                _isBackButton = value;
                OnPropertyChanged("IsBackButton");
            }
        }
        public string OrganisationName
        {
            get
            {
                return _organisationName;
            }
            set
            {
                _organisationName = value;
                EnableActivateBtn();
                OnPropertyChanged("OrganisationName");
            }
        }

        public string ActivationCode
        {
            get
            {
                return _activationCode;
            }
            set
            {
                // Stored upper-cased, so both the enable check and the activation call see the
                // upper-case form.
                _activationCode = value.ToString().ToUpper();
                EnableActivateBtn();
                OnPropertyChanged("ActivationCode");
            }
        }

        public bool IsActivateEnabled
        {
            get
            {
                return _isActivateEnabled;
            }
            set
            {
                _isActivateEnabled = value;
                OnPropertyChanged("IsActivateEnabled");
            }
        }

        public bool IsSkipEnabled
        {
            get
            {
                return _isSkipEnabled;
            }
            set
            {
                _isSkipEnabled = value;
                OnPropertyChanged("IsSkipEnabled");
            }
        }

        public string DaysLeft
        {
            get
            {
                return _daysLeft;
            }
            set
            {
                _daysLeft = value;
                OnPropertyChanged("DaysLeft");
            }
        }

        public string ActivationInfo
        {
            get
            {
                return _activationInfo;
            }
            set
            {
                _activationInfo = value;
                OnPropertyChanged("ActivationInfo");
            }
        }

        public bool IsActivated
        {
            get
            {
                return _isActivated;
            }
            set
            {
                _isActivated = value;
                OnPropertyChanged("IsActivated");
            }
        }

        /// <summary>
        /// Each read builds a new RelayCommand bound to a private handler. The command holds no
        /// state of its own.
        /// </summary>
        public ICommand ActivaterUICommand
        {
            get
            {
                return new RelayCommand(SwitchToLogInUI);
            }
        }

        public ICommand ActivationCommand
        {
            get
            {
                return new RelayCommand(InitActivation);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return new RelayCommand(SkipToWelvitorTeach);
            }
        }

        /// <summary>
        /// Always raised with null data: on skip, when PerformLicenseCheck finds the product
        /// activated, and after a successful activation.
        /// </summary>
        public event EventHandler<WelvitorLoginRespModel> WhiteBoardEvent;
        public event EventHandler<bool> WaitingEvent;
        public event EventHandler LogInUIEvent;

        private void SkipToWelvitorTeach(object obj)
        {
            WhiteBoardEvent?.Invoke(this, null);
        }

        private void InitActivation(object obj)
        {
            PerformActivation();
        }

        private void SwitchToLogInUI(object obj)
        {
            LogInUIEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Any edit clears the last status message. The button needs a name of at least 4
        /// characters and a code of at least 19. For example, name "Abcd" with an 18-character code
        /// leaves it disabled, and one more code character enables it.
        /// </summary>
        private void EnableActivateBtn()
        {
            ActivationInfo = string.Empty;

            if (!string.IsNullOrEmpty(OrganisationName) && OrganisationName.Length > 3 &&
                !string.IsNullOrEmpty(ActivationCode) && ActivationCode.Length > 18)
                IsActivateEnabled = true;
            else
                IsActivateEnabled = false;
        }

        protected static readonly ILog log = LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// The host calls this right after subscribing to the events, so the immediate
        /// WhiteBoardEvent for an activated product reaches it. The trial interval is fixed at 30
        /// days.
        /// </summary>
        public void PerformLicenseCheck()
        {
            int LICENSE_TRIAL_INTERVAL = 30;
            int numberOfDaysLeft = LICENSE_TRIAL_INTERVAL;

            if (!Activation.IsProductActivated)
            {
                try
                {
                    if (Trial.IsTrial())
                    {
                        // Only the out count is read, so skipping depends on it alone. With 12
                        // days left, DaysLeft becomes "Try for free ( 12 days )" and skip is
                        // enabled; with 0 days, skip is disabled.
                        Trial.IsExpired(LICENSE_TRIAL_INTERVAL, out numberOfDaysLeft);
                        Console.WriteLine(numberOfDaysLeft );
                        DaysLeft = "Try for free ( " + numberOfDaysLeft.ToString() + " days )";
                        IsSkipEnabled = numberOfDaysLeft > 0? true : false ;
                        log.Info("License:" + DaysLeft);
                    }
                    else
                    {
                        // The product is neither activated nor in trial, so no days remain and
                        // skipping is blocked.
                        numberOfDaysLeft = 0;
                        IsSkipEnabled = false;
                        log.Info("License:Trial expired");
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the trial check counts as zero days, so a failure blocks
                    // skipping instead of allowing it.
                    numberOfDaysLeft = 0;
                    IsSkipEnabled = false;
                    log.Error("License:System clock corrupt");
                    log.Error(e.Message);
                    log.Error(e.StackTrace);
                }
            }
            else
            {
                WhiteBoardEvent?.Invoke(this, null);
                log.Info("License:Activation has been done");
            }
               
        }

        /// <summary>
        /// The organisation name is used as both the contact's organisation and its user name. This
        /// guard only requires more than 3 characters in each field.
        /// </summary>
        private void PerformActivation()
        {
            Contact userContact = new Contact();
            userContact.Orga = OrganisationName;
            userContact.Username = OrganisationName;

            if (OrganisationName.Length > 3 && ActivationCode.Length > 3)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += (sender, e) =>
                {
                    try
                    {
                        // The 300 ms pause runs on the worker thread, not the UI thread.
                        System.Threading.Thread.Sleep(300);

                        //Activate product with the activation code entered by the user
                        bool response = TELVAREN.License.Activater.Activation.Activation.Activate(ActivationCode, userContact, "undefined", null);

                        // IsActivated is set here and read by RunWorkerCompleted to decide whether
                        // to move on.
                        if (response)
                        {
                            ActivationInfo = "Activation successful!!!";
                            IsActivated = true;

                            log.Info("License:Activation successful!!!");
                        }
                        else
                        {
                            ActivationInfo = LangSource.Get("CodeError");
                            log.Info("License:" + ActivationInfo);
                        }
                    }
                    catch
                    {
                        // Any exception from the activation call is reported with the no-internet
                        // text, whatever its cause.
                        ActivationInfo = LangSource.Get("NoInternet");
                        log.Info("License:" + ActivationInfo);
                    }
                };
                // DoWork catches every exception, so this handler always runs afterwards. It
                // clears the waiting state and raises WhiteBoardEvent only when activation
                // succeeded.
                worker.RunWorkerCompleted += (c, d) =>
                {
                    WaitingEvent?.Invoke(this, false);

                    if (IsActivated)
                    {
                        WhiteBoardEvent?.Invoke(this, null);
                    }
                };

                worker.RunWorkerAsync();

                // Waiting is signalled true here and false in RunWorkerCompleted.
                WaitingEvent?.Invoke(this, true);
            }
        }
    }
}
