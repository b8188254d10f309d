/*
 * Drives the registration, sign-in and collaboration view models against the fixture's
 * CloudServer, turning each event they raise into a TaskCompletionSource that is awaited through
 * CloudFixture.Within. Registration tests cover the register button's field and email rules, the
 * registry values written on success, known and unknown serials, and a serial already held by
 * another hardware id. Sign-in tests cover password login, the sign-in button's email rule, a
 * wrong password and a QR code approved by a second HttpClient; the last test joins two
 * FlowManager instances to one flow.
 */
using Microsoft.Win32;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TELVAREN.NUI.ScratchPad.Language;
using TELVAREN.NUI.ScratchPad.LicenseControlLogic.ViewModel;
using TELVAREN.NUI.ScratchPad.OpenLive;
using TELVAREN.Utils.Helpers;
using TELVAREN.Web.Flow.ApiModels;
using TELVAREN.Web.Flow.ViewModels;
using TELVAREN.WPF.Controls.JSONParser;
using Xunit;

namespace TutorPlus.Tests
{
    [Collection("Cloud")]
    public class ProgramTests
    {
        private readonly CloudFixture _cloud;

        public ProgramTests(CloudFixture cloud)
        {
            _cloud = cloud;
            // Runs before every test, since xUnit builds a new instance of this class for each
            // one.
            WelvitorLoginViewModel.changeHttpClient(false);
        }

        private static ProductRegisterViewModel FilledRegistration(string serial)
        {
            return new ProductRegisterViewModel { ProductSerialNo = serial, UserName = "Lakeside School", UserEmail = "office@lakeside.edu", UserPhoneNo = "555-0100", UserCity = "Springfield", UserState = "Ohio", UserCountry = "USA" };
        }

        /// <summary>
        /// The handler is attached before the command runs so an event raised straight away is not
        /// missed; TrySetResult keeps the first result if the event fires again.
        /// </summary>
        private static Task<SerialRespModel> Register(ProductRegisterViewModel viewModel)
        {
            var registered = new TaskCompletionSource<SerialRespModel>();
            viewModel.ProductRegisteredEvent += (sender, e) => registered.TrySetResult(e);
            viewModel.ProductRegisterCommand.Execute(null);
            return CloudFixture.Within(registered);
        }

        /// <summary>
        /// Same pattern as Register, but starts a check of the serial already set on the view model
        /// instead of a registration.
        /// </summary>
        private static Task<SerialRespModel> Validate(ProductRegisterViewModel viewModel)
        {
            var validated = new TaskCompletionSource<SerialRespModel>();
            viewModel.ProductRegisteredEvent += (sender, e) => validated.TrySetResult(e);
            viewModel.ValidateProductSerialNo();
            return CloudFixture.Within(validated);
        }

        [Fact]
        public void RegisterButtonNeedsEveryFieldAndAValidEmail()
        {
            var viewModel = FilledRegistration("TP-BUTTON");
            // All seven properties are set by FilledRegistration, so the button starts enabled and
            // each later change tests the email rule alone.
            Assert.True(viewModel.IsProductRegisterBtnEnabled);

            viewModel.UserEmail = "office.lakeside.edu";
            Assert.False(viewModel.IsProductRegisterBtnEnabled);

            // The domain check ignores case, while a missing @ or a domain without a dot disables
            // the button.
            viewModel.UserEmail = "office@Lakeside.EDU";
            Assert.True(viewModel.IsProductRegisterBtnEnabled);

            viewModel.UserEmail = "office@lakesideedu";
            Assert.False(viewModel.IsProductRegisterBtnEnabled);
        }

        [Fact]
        public async Task RegistrationSavesSerialAndNameAndIsThenValidated()
        {
            // A random serial gives each run one the server has not registered before.
            string serial = "TP-" + Guid.NewGuid().ToString("N");
            var registered = await Register(FilledRegistration(serial));

            Assert.True(registered.isRegistered);
            Assert.Equal("Lakeside School", RegistryHelper.GetOrgName());
            // Success must write the serial under HKEY_CURRENT_USER\Software\TELVAREN\TutorPlus
            // and leave the user name readable through GetOrgName.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\TELVAREN\TutorPlus"))
            {
                Assert.Equal(serial, key.GetValue("ProductSerialNo"));
            }

            // A new view model carrying only the serial must now find it registered.
            var validated = await Validate(new ProductRegisterViewModel { ProductSerialNo = serial });
            Assert.True(validated.isRegistered);
        }

        [Fact]
        public async Task UnknownSerialIsNotValidated()
        {
            var viewModel = new ProductRegisterViewModel { ProductSerialNo = "TP-UNKNOWN" };
            var validated = await Validate(viewModel);

            Assert.False(validated.isRegistered);
            // The check counts as finished even though the serial is not registered, so
            // IsProductSerialValidated marks completion, not success.
            Assert.True(viewModel.IsProductSerialValidated);
        }

        [Fact]
        public async Task SerialHeldByAnotherMachineEndsWithAMessage()
        {
            string serial = "TP-" + Guid.NewGuid().ToString("N");
            // Registers the serial directly for hardware id another-machine, so the registration
            // through the view model that follows finds it already taken.
            await new TutorPlusRegisterViewModel().registerProduct(new ProductRegisterRequestBody { productSerial = serial, hardwareId = "another-machine" });

            var registered = await Register(FilledRegistration(serial));

            Assert.False(registered.isRegistered);
            Assert.True(registered.showMessageOnFail);
        }

        [Fact]
        public async Task CloudLoginStartsOnRegistrationAndHandsOnItsEvents()
        {
            var cloudLogin = new KCloudLoginViewModel();
            var loading = new TaskCompletionSource<bool>();
            var registered = new TaskCompletionSource<SerialRespModel>();
            cloudLogin.LoadingEvt += (sender, waiting) => loading.TrySetResult(waiting);
            cloudLogin.ProductRegisteredEvent += (sender, e) => registered.TrySetResult(e);

            // The login view model starts on registration; validating an unregistered serial
            // through that inner view model must raise LoadingEvt with true and hand the result on
            // through the outer ProductRegisteredEvent.
            var registration = Assert.IsType<ProductRegisterViewModel>(cloudLogin.CurrViewModel);
            registration.ProductSerialNo = "TP-NOT-REGISTERED";
            registration.ValidateProductSerialNo();

            Assert.True(await CloudFixture.Within(loading));
            Assert.False((await CloudFixture.Within(registered)).isRegistered);
        }

        /// <summary>
        /// Returns the pending source with the handler already on WhiteBoardEvent, so callers set
        /// it up before sign-in starts.
        /// </summary>
        private static TaskCompletionSource<WelvitorLoginRespModel> SignedIn(LoginViewModel viewModel)
        {
            var signedIn = new TaskCompletionSource<WelvitorLoginRespModel>();
            viewModel.WhiteBoardEvent += (sender, e) => signedIn.TrySetResult(e);
            return signedIn;
        }

        [Fact]
        public async Task SignInFillsTheAcademyAndOpensTheWhiteboard()
        {
            using (var viewModel = new LoginViewModel { UserName = CloudFixture.Email, UserPwd = CloudFixture.Password })
            {
                var signedIn = SignedIn(viewModel);
                viewModel.SignInCommand.Execute(null);

                var user = await CloudFixture.Within(signedIn);
                Assert.Equal("Ada", user.first_name);
                // Sign-in must leave the token and the first user and institution ids in static
                // members of WelvitorAcademyViewModel.
                Assert.Equal(user.accessToken, WelvitorAcademyViewModel.AccessToken);
                Assert.Equal("user-1001", WelvitorAcademyViewModel.UserID[0]);
                Assert.Equal("institute-1", WelvitorAcademyViewModel.InstitutionID[0]);
            }
        }

        [Fact]
        public void SignInButtonTakesACapitalisedDomainButNotOneWithoutADot()
        {
            using (var viewModel = new LoginViewModel { UserName = "Ada@Example.COM", UserPwd = CloudFixture.Password })
            {
                Assert.True(viewModel.IsSigninEnabled);

                // A mixed-case domain passes, but one without a dot disables sign-in.
                viewModel.UserName = "ada@examplecom";
                Assert.False(viewModel.IsSigninEnabled);
            }
        }

        [Fact]
        public async Task WrongPasswordShowsTheUserError()
        {
            using (var viewModel = new LoginViewModel { UserName = CloudFixture.Email, UserPwd = "wrong" })
            {
                var done = new TaskCompletionSource<bool>();
                // WaitingEvent with false marks the end of the sign-in attempt, after which the
                // warning text is read.
                viewModel.WaitingEvent += (sender, waiting) =>
                {
                    if (!waiting)
                    {
                        done.TrySetResult(true);
                    }
                };
                viewModel.SignInCommand.Execute(null);

                await CloudFixture.Within(done);
                Assert.Equal(LangSource.Get("UserError"), viewModel.WarningMsg);
            }
        }

        [Fact]
        public async Task QrSignInCompletesAfterThePhoneApproves()
        {
            using (var viewModel = new LoginViewModel())
            {
                var code = new TaskCompletionSource<string>();
                viewModel.GenerateQRCodeEvt += (sender, e) => code.TrySetResult(e);
                var signedIn = SignedIn(viewModel);

                // The code from GenerateQRCodeEvt goes into the server's approve path; posting the
                // account's credentials there does the phone's part of the QR sign-in.
                string approve = _cloud.Server.Address + "auth/qr/" + await CloudFixture.Within(code) + "/approve";
                string credentials = "{\"email\":\"" + CloudFixture.Email + "\",\"password\":\"" + CloudFixture.Password + "\"}";
                // EnsureSuccessStatusCode throws on a rejected approval, failing the test at once
                // instead of after the ten-second wait.
                using (var phone = new HttpClient())
                {
                    (await phone.PostAsync(approve, new StringContent(credentials, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
                }

                var user = await CloudFixture.Within(signedIn);
                Assert.Equal(user.accessToken, WelvitorAcademyViewModel.AccessToken);
            }
        }

        [Fact]
        public async Task FlowManagerShowsAnotherParticipantsCursorAndTheirLeaving()
        {
            // A new flow id keeps participants of other runs out of this session.
            string flowId = Guid.NewGuid().ToString("N");
            var cursor = new TaskCompletionSource<MousePointerElements>();
            var left = new TaskCompletionSource<UserChangedElements>();
            using (var mine = new FlowManager(flowId, "user-a", "Ada"))
            {
                mine.CursorUpdateEvent += (sender, e) => cursor.TrySetResult(e);
                mine.UserChangedEvent += (sender, e) => left.TrySetResult(e);
                mine.UpdateCursor(1, 1);
                // Not in a using block because it is disposed on purpose while mine is still
                // joined.
                var other = new FlowManager(flowId, "user-b", "Bob");
                other.UpdateCursor(120, 80);

                var seen = await CloudFixture.Within(cursor);
                // Only the first cursor event counts, so mine's own update at (1, 1) must not be
                // the one reported.
                Assert.Equal("user-b", seen.UserId);
                Assert.Equal(120, seen.MouseX);
                Assert.Equal(80, seen.MouseY);

                other.Dispose();
                // Disposing the other participant must reach mine as a user change carrying its
                // id.
                Assert.Equal("user-b", (await CloudFixture.Within(left)).UserId);
            }
        }
    }
}
