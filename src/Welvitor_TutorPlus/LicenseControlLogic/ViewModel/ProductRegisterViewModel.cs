/*
 * Backs the product registration form. Seven text fields start empty and re-run the enable check
 * whenever one is set. ProductRegisterCommand sends them, with an id from UUIDHelper.GetUniqueId,
 * to the registration server. ValidateProductSerialNo instead asks the server whether the serial
 * is already registered for that id. In both flows a positive answer saves the serial and the user
 * name to the registry, and ProductRegisteredEvent reports the outcome. WaitingEvent is raised
 * around each server call; without internet only WarningMsg is set and no event is raised.
 */
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.Utils;
using TELVAREN.Utils.Helpers;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ApiUtils;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Composition;
using log4net;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel
{
    public class ProductRegisterViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// The fields start as empty strings, so the email check fails at first and the button
        /// starts disabled.
        /// </summary>
        private string _productSerialNo = string.Empty;
        private string _userName = string.Empty; 
        private string _userEmail = string.Empty;
        private string _userPhoneNo = string.Empty;        
        private string _userCity = string.Empty;
        private string _userState = string.Empty;
        private string _userCountry = string.Empty;
        private bool _isProductRegisterEnabled;
        /// <summary>
        /// Set by ValidateProductSerialNo: true when the serial was not confirmed as registered or
        /// the call failed, false when the server confirmed it.
        /// </summary>
        private bool _isProductSerialValidated;
        private string _warningMsg;

        public string ProductSerialNo
        {
            get
            {
                return _productSerialNo;
            }
            set
            {
                _productSerialNo = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("ProductSerialNo");
            }
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserName");
            }
        }
      
        public string UserEmail
        {
            get
            {
                return _userEmail;
            }
            set
            {
                _userEmail = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserEmail");
            }
        }

        public string UserPhoneNo
        {
            get
            {
                return _userPhoneNo;
            }
            set
            {
                _userPhoneNo = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserPhoneNo");
            }
        }

        public string UserCity
        {
            get
            {
                return _userCity;
            }
            set
            {
                _userCity = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserCity");
            }
        }

        public string UserState
        {
            get
            {
                return _userState;
            }
            set
            {
                _userState = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserState");
            }
        }

        public string UserCountry
        {
            get
            {
                return _userCountry;
            }
            set
            {
                _userCountry = value;
                EnableProductRegisterBtn();
                OnPropertyChanged("UserCountry");
            }
        }

        public bool IsProductRegisterBtnEnabled
        {
            get
            {
                return _isProductRegisterEnabled;
            }
            set
            {
                _isProductRegisterEnabled = value;
                OnPropertyChanged("IsProductRegisterBtnEnabled");
            }
        }

        public bool IsProductSerialValidated
        {
            get
            {
                return _isProductSerialValidated;
            }
            set
            {
                _isProductSerialValidated = value;
                OnPropertyChanged("IsProductSerialValidated");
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

        public ICommand ProductRegisterCommand
        {
            get
            {
                return new RelayCommand(PerformProductRegister);
            }
        }

        public event EventHandler<bool> WaitingEvent;
        public event EventHandler<SerialRespModel> ProductRegisteredEvent;

        public ProductRegisterViewModel() : base() {
            IsProductRegisterBtnEnabled = false;
        }

        /// <summary>
        /// Being async void, callers cannot await this method. They learn the outcome only through
        /// ProductRegisteredEvent and IsProductSerialValidated.
        /// </summary>
        internal async void ValidateProductSerialNo()
        {
            // Validate serial number
            Console.WriteLine("ValidateProductSerialNo");
            
            WarningMsg = string.Empty;

            bool hasInternet = NetworkHelper.GetIsInternetAccessAvailable();
            if (!hasInternet)
            {
                WarningMsg = LangSource.Get("NoInternet");
            }
            else
            {
                WaitingEvent?.Invoke(this, true);

                string hardwareId = UUIDHelper.GetUniqueId();

                // Only the serial and the hardware id are sent; the user's details are not needed
                // for this check.
                ExtendedAPIResponse apiResponse = await new TutorPlusRegisterViewModel().IsProductRegistered(new IsProductRegisteredReqBody { productSerial = ProductSerialNo, hardwareId = hardwareId });
                // From here on, hasInternet holds the registration result. It is false on a failed
                // response and true only when the server reports exists.
                hasInternet = apiResponse.IsSuccessStatusCode;
                if(apiResponse.IsSuccessStatusCode)
                {
                    TPIsProductRegisteredRespModel isProductRegisteredRespModel = apiResponse.Content as TPIsProductRegisteredRespModel;
                    if(isProductRegisteredRespModel.exists == true)
                    {
                        hasInternet = true;

                        // The registry is written only for a confirmed serial. UserName is stored
                        // with SaveOrgName, and ActivationViewModel fills its organisation name
                        // from GetOrgName.
                        RegistryHelper.SaveProductSerialNo(ProductSerialNo);
                        RegistryHelper.SaveOrgName(UserName);
                    }
                    else
                    {
                        hasInternet = false;
                    }

                    // showMessageOnFail is false in both branches, so this check never asks for a
                    // failure message.
                    ProductRegisteredEvent?.Invoke(this, new SerialRespModel { isRegistered = hasInternet, showMessageOnFail = false });
                }
                else
                {
                    ProductRegisteredEvent?.Invoke(this, new SerialRespModel { isRegistered = hasInternet, showMessageOnFail = false });
                }

                // If the server reports exists, hasInternet is true and this becomes false. A
                // failed response or exists false makes it true.
                IsProductSerialValidated = hasInternet == false ? true : false;

                WaitingEvent?.Invoke(this, false);
            }
        }

        /// <summary>
        /// All seven fields must be non-empty and the email must match the pattern. For example,
        /// every field filled but the email "me@site" keeps the button disabled, because the domain
        /// has no dot-ended label.
        /// </summary>
        private void EnableProductRegisterBtn()
        {
            WarningMsg = string.Empty;

            if ( !IsValidEmail(UserEmail) || string.IsNullOrEmpty(ProductSerialNo) || string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserPhoneNo) || string.IsNullOrEmpty(UserCity) || string.IsNullOrEmpty(UserState) || string.IsNullOrEmpty(UserCountry))
            {
                IsProductRegisterBtnEnabled = false;
            }
            else
            {
                IsProductRegisterBtnEnabled = true;
            }
        }

        /// <summary>
        /// Uses the same pattern as LoginViewModel. Null input throws inside IsMatch and returns
        /// false.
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

        private async void PerformProductRegister(object obj)
        {
            WarningMsg = string.Empty;

            bool hasInternet = NetworkHelper.GetIsInternetAccessAvailable();
            if (!hasInternet)
            {
                WarningMsg = LangSource.Get("NoInternet");
            }
            else
            {
                WaitingEvent?.Invoke(this, true);

                string hardwareId = UUIDHelper.GetUniqueId();

                // company is always sent as an empty string.
                ExtendedAPIResponse apiResponse = await new TutorPlusRegisterViewModel().registerProduct(new ProductRegisterRequestBody { productSerial = ProductSerialNo, hardwareId = hardwareId, name = UserName, company = "", emailId = UserEmail, phoneNumber = UserPhoneNo, city = UserCity, state = UserState, country = UserCountry });
                if(apiResponse.IsSuccessStatusCode)
                {                    
                    // A success status whose content is of another type only clears the waiting
                    // state, with no registry write and no event.
                    if (apiResponse.Content is TPProductRegisterRespModel)
                    {
                        RegistryHelper.SaveProductSerialNo(ProductSerialNo);
                        RegistryHelper.SaveOrgName(UserName);

                        ProductRegisteredEvent?.Invoke(this, new SerialRespModel { isRegistered = true, showMessageOnFail = false });
                    }
                }
                else
                {
                    // A failed registration asks for a message (showMessageOnFail true), unlike
                    // the validation path.
                    ProductRegisteredEvent?.Invoke(this, new SerialRespModel { isRegistered = false, showMessageOnFail = true });
                }

                WaitingEvent?.Invoke(this, false);
            }
        }

        public void Dispose()
        {
            
        }
    }
}
