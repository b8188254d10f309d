/*
 * Hosts one child view model at a time in CurrViewModel and raises a property change on each swap.
 * It re-raises the child's events as its own, with itself as sender. It starts on product
 * registration. SwitchUI, the login screen's ActivaterUIEvent and the activation screen's
 * LogInUIEvent replace the child and wire up the new one. When the new child is an
 * ActivationViewModel, its license check runs right after wiring, so an already activated product
 * raises WhiteBoardEvt at once.
 */
using TELVAREN.NUI.ScratchPad.Helpers;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.Utils.IO;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.Composition;
using System;
using System.Windows;

namespace TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel
{
    public class KCloudLoginViewModel : ViewModelBase, IDisposable
    {
        private ViewModelBase _currViewModel;
        public event EventHandler<bool> LoadingEvt;
        public event EventHandler QrLoginUIEvent;
        public event EventHandler<WelvitorLoginRespModel> WhiteBoardEvt;
        public event EventHandler<string> GenerateQRCodeEvt;
        public event EventHandler<SerialRespModel> ProductRegisteredEvent;

        public ViewModelBase CurrViewModel
        {
            get
            {
                return _currViewModel;
            }
            set
            {
                _currViewModel = value;
                OnPropertyChanged("CurrViewModel");
            }
        }

        public KCloudLoginViewModel()
        {
            Init();
        }

        private void Init()
        {
            CurrViewModel = new ProductRegisterViewModel();
            SubcribeToEvents(CurrViewModel);
        }

        /// <summary>
        /// Handlers are attached according to the child's concrete type; any other type gets none.
        /// For an activation child, PerformLicenseCheck must stay after the subscriptions, or its
        /// immediate WhiteBoardEvent would go unheard.
        /// </summary>
        private void SubcribeToEvents(ViewModelBase viewModel)
        {
            if(viewModel is LoginViewModel)
            {
                (_currViewModel as LoginViewModel).WaitingEvent += KCloudLoginViewModel_WaitingEvent;
                (_currViewModel as LoginViewModel).WhiteBoardEvent += KCloudLoginViewModel_WhiteBoardEvent;
                (_currViewModel as LoginViewModel).GenerateQRCodeEvt += KCloudLoginViewModel_GenerateQRCodeEvt;
                (_currViewModel as LoginViewModel).ActivaterUIEvent += KCloudLoginViewModel_ActivaterUIEvent;
                (_currViewModel as LoginViewModel).QrLoginUIEvent += KCloudLoginViewModel_QrLoginUIEvent;
            }
            else if( viewModel is ProductRegisterViewModel)
            {
                (_currViewModel as ProductRegisterViewModel).WaitingEvent += KCloudLoginViewModel_WaitingEvent;
                (_currViewModel as ProductRegisterViewModel).ProductRegisteredEvent += KCloudLoginViewModel_ProductRegisteredEvent;
            }
            else if (viewModel is ActivationViewModel)
            {
                (CurrViewModel as ActivationViewModel).LogInUIEvent += KCloudLoginViewModel_LogInUIEvent;
                (_currViewModel as ActivationViewModel).WhiteBoardEvent += KCloudLoginViewModel_WhiteBoardEvent;
                (_currViewModel as ActivationViewModel).WaitingEvent += KCloudLoginViewModel_WaitingEvent;
                (_currViewModel as ActivationViewModel).PerformLicenseCheck();
            }
        }

        /// <summary>
        /// Only PRODUCT_REGISTER and PRODUCT_LICENSE replace the child; any other value leaves
        /// CurrViewModel as it is.
        /// </summary>
        internal void SwitchUI(WINDOW_TYPE _type)
        {
            switch (_type)
            {
                case WINDOW_TYPE.PRODUCT_REGISTER:
                    CurrViewModel = new ProductRegisterViewModel();
                    break;

                case WINDOW_TYPE.PRODUCT_LICENSE:
                    CurrViewModel = new ActivationViewModel();
                    break;

                default:
                    break;
            }

            SubcribeToEvents(CurrViewModel);
        }

        /// <summary>
        /// These handlers pass the child's data on unchanged, with this object as sender.
        /// </summary>
        private void KCloudLoginViewModel_ProductRegisteredEvent(object sender, SerialRespModel e)
        {
            Console.WriteLine("KCloudLoginViewModel_ProductRegisteredEvent");

            ProductRegisteredEvent?.Invoke(this, e);
        }

        private void KCloudLoginViewModel_GenerateQRCodeEvt(object sender, string e)
        {
            Console.WriteLine("KCloudLoginViewModel_GenerateQRCodeEvt");
            GenerateQRCodeEvt?.Invoke(this, e);
        }

        private void KCloudLoginViewModel_QrLoginUIEvent(object sender, EventArgs e)
        {
            Console.WriteLine("KCloudLoginViewModel_QrLoginUIEvent");
            QrLoginUIEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Init returns to the product registration screen.
        /// </summary>
        private void KCloudLoginViewModel_LogInUIEvent(object sender, EventArgs e)
        {
            Init();
        }

        private void KCloudLoginViewModel_ActivaterUIEvent(object sender, EventArgs e)
        {
            CurrViewModel = new ActivationViewModel();
            SubcribeToEvents(CurrViewModel);
        }

        private void KCloudLoginViewModel_WhiteBoardEvent(object sender, WelvitorLoginRespModel e)
        {
            WhiteBoardEvt?.Invoke(this, e);
        }

        /// <summary>
        /// LoadingEvt is invoked without a null check, so a subscriber must be attached before any
        /// child raises WaitingEvent.
        /// </summary>
        private void KCloudLoginViewModel_WaitingEvent(object sender, bool e)
        {
            LoadingEvt.Invoke(this, e);
        }

        /// <summary>
        /// Only a LoginViewModel child is disposed, which releases its QR handler; other children
        /// are left as they are.
        /// </summary>
        public void Dispose()
        {
            if (_currViewModel is LoginViewModel)
            {
                (_currViewModel as LoginViewModel).Dispose();                
            }
        }
    }
}
