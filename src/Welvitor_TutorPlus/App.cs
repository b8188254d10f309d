/*
 * Starts the program with a login window and switches to the main window once the login view model
 * raises WhiteBoardEvt.
 */
using System;
using System.Windows;
using TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel;
using TELVAREN.NUI.ScratchPad.UI;

namespace TELVAREN.NUI.ScratchPad
{
    public class App : Application
    {
        /// <summary>
        /// WPF needs its UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var cloudLogin = new KCloudLoginViewModel();
            var loginWindow = new LoginWindow(cloudLogin);
            cloudLogin.WhiteBoardEvt += (sender, user) =>
            {
                cloudLogin.Dispose();
                // The main window is shown before the login window closes. Under the default
                // OnLastWindowClose shutdown mode, closing the login window first would end the
                // application.
                MainWindow = new MainWindow();
                MainWindow.Show();
                loginWindow.Close();
            };
            loginWindow.Show();
        }
    }
}
