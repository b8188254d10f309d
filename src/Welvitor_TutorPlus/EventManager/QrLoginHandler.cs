/*
 * Gets a login code from the cloud, passes it to listeners so it can be displayed, and then checks
 * the code's status once per second. Polling stops when a login response arrives or when the
 * handler is disposed. On success, the tokens and the user's identity are written into the shared
 * WelvitorAcademyViewModel statics before WelvitorLoginResponseEvt fires, so handlers can read
 * them at once. Dispose cancels the shared token source. That ends the loop at its next condition
 * check, or interrupts a delay that is in progress.
 */
using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;

namespace TELVAREN.NUI.ScratchPad.EventManager
{
    public class QrLoginHandler : IDisposable
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(QrLoginHandler));
        /// <summary>
        /// Delay between two status checks, in milliseconds.
        /// </summary>
        private const int PollInterval = 1000;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public event EventHandler<string> GenerateQRCodeEvt;
        public event EventHandler<WelvitorLoginRespModel> WelvitorLoginResponseEvt;

        public async void StartQrCodeGeneration()
        {
            var codeResponse = await WelvitorLoginViewModel.generateQrCode();
            string code = (codeResponse.Content as QrCodeResponse)?.code;
            // A null Content, or a Content of another type, also gives null here, so the method
            // logs and returns without raising any event or starting to poll.
            if (code == null)
            {
                log.Error("QrLoginHandler: no QR code from the cloud");
                return;
            }
            GenerateQRCodeEvt?.Invoke(this, code);
            while (!_cancellation.IsCancellationRequested)
            {
                var status = await WelvitorLoginViewModel.getQrCodeStatus(code);
                WelvitorLoginRespModel response = (status.Content as WelvitorLoginResponse)?.publics;
                if (response != null)
                {
                    // The three array writes use index 0, so InstitutionID, UserID and UserName
                    // must already hold at least one element each. MainWindow later reads
                    // UserID[0] and UserName[0] when it creates a FlowManager.
                    WelvitorAcademyViewModel.AccessToken = response.accessToken;
                    WelvitorAcademyViewModel.NotificationToken = response.notificationToken;
                    WelvitorAcademyViewModel.InstitutionID[0] = response.instituteWelvitorId;
                    WelvitorAcademyViewModel.UserID[0] = response.welvitor_id;
                    WelvitorAcademyViewModel.UserName[0] = response.first_name;
                    WelvitorLoginResponseEvt?.Invoke(this, response);
                    return;
                }
                try
                {
                    // If cancellation happens during the wait, Task.Delay throws
                    // TaskCanceledException, which ends polling quietly. Cancellation between
                    // waits is caught by the while condition instead.
                    await Task.Delay(PollInterval, _cancellation.Token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            _cancellation.Cancel();
        }
    }
}
