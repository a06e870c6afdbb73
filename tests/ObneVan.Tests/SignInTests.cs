/*
 * Walks the sign-in and account pages as a user would: signing in with a phone number and a
 * six-digit code, the email route for a region other than +84, changing the password, and setting
 * the server address. Each test starts the app either logged out or signed in, then checks the
 * page reached after each step and the exact alert texts.
 */
using framewordv2;
using framewordv2.Controler;
using framewordv2.View;
using ObneVan.Host;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Types one digit into each of the boxes step1 to step6; a code shorter than six
        /// characters throws IndexOutOfRangeException.
        /// </summary>
        static void EnterCode(Screen screen, RenrelorOTP otp, string code)
        {
            for (int i = 0; i < 6; i++)
            {
                var step = otp.Named<RenrelorEntryOTP>("step" + (i + 1));
                // Act runs the typing on the main thread and waits for it, so i has not moved on
                // when the lambda reads it, and the app settles between digits.
                screen.Act(() => Screen.Type(step, code[i].ToString()));
            }
        }

        [Fact]
        public void PhoneAndCodeSignInCompletesTheProfileAndIsRememberedAtTheNextStart()
        {
            var screen = Phone.StartLoggedOut();
            screen.Settle();
            var login = Assert.IsType<RenrelorLogin>(screen.CurrentPage);
            // Typing the number alone leads to the code page; no button is tapped.
            screen.Act(() => Screen.Type(login.Named<RenrelorEntry>("txtPhoneNumber"), "0912345678"));
            var otp = Assert.IsType<RenrelorOTP>(screen.CurrentPage);

            EnterCode(screen, otp, "000000");
            Assert.Contains("Mã OTP không đúng", screen.Render());
            // Back dismisses the error, and the same code page is used for the second try.
            screen.Execute("back");

            EnterCode(screen, otp, "123456");
            // A customer whose profile is not yet complete gets the profile form after the right
            // code.
            var profile = Assert.IsType<EditUserInfo>(screen.CurrentPage);
            screen.Act(() => Screen.Type(profile.Named<RenrelorEntry>("ten_kh"), "Lê Văn Cường"));
            screen.Act(() => Screen.Tap(profile.Named<RenrelorButton>("cmdSave")));
            var countdown = Assert.IsType<FrmSaveLogin>(screen.CurrentPage);
            // The countdown page has exactly one button, and tapping it goes to the main page
            // without waiting.
            screen.Act(() => Screen.Tap(Assert.Single(Screen.Descendants(countdown), e => e is RenrelorButton)));
            Assert.IsType<RenrelorFrmMain>(screen.CurrentPage);
            Assert.Contains("Lê Văn Cường", screen.Render()); // the profile is kept
            // The countdown stops once its page is left: it neither counts on nor sets the main page again.
            var count = countdown.Named<Label>("txtCount");
            // The countdown text and the main page are read together on the main thread before the
            // wait.
            var (main, left) = Phone.Run(() => (Application.Current.MainPage, count.Text));
            System.Threading.Thread.Sleep(1500);
            // If the countdown were still running after 1.5 seconds, its text or the main page
            // would have changed.
            Assert.Equal((main, left), Phone.Run(() => (Application.Current.MainPage, count.Text)));

            // A plain start, with no sign-in step, opens the main page because the sign-in was
            // remembered.
            screen = Phone.StartApp();
            screen.Settle();
            Assert.IsType<RenrelorFrmMain>(screen.CurrentPage);
        }

        [Fact]
        public void OutsideThePlus84RegionTheCodeGoesToTheEmailAddress()
        {
            var screen = Phone.StartLoggedOut();
            screen.Settle();
            var login = Assert.IsType<RenrelorLogin>(screen.CurrentPage);
            screen.Act(() => Screen.Tap(login.Named<RenrelorButtonLookup>("Ma_Vung")));
            // Picking the +1 region in the popup list brings up the email field.
            screen.TapItem(Phone.InPopup<RenrelorListView>(), r => (string)r["ma_vung"] == "+1");
            Assert.True(login.Named<RenrelorFram>("borEmail").IsVisible);
            screen.Act(() => Screen.Type(login.Named<RenrelorEntry>("txtPhoneNumber"), "0123456789"));
            screen.Act(() => Screen.Type(login.Named<RenrelorEntry>("txtEmail"), "an@example.com"));
            screen.Act(() => Screen.Tap(login.Named<RenrelorButton>("cmdTiepTuc")));
            var otp = Assert.IsType<RenrelorOTP>(screen.CurrentPage);
            // The code page shows the email address in the place where the phone number would
            // otherwise be.
            Assert.Equal("an@example.com", otp.Named<RenrelorLabel>("txtPhoneNumber").Text);
        }
    
        [Fact]
        public void PasswordChangeNeedsTheRightOldPasswordAndAMatchingRepeat()
        {
            var screen = Phone.StartSignedIn();
            screen.Execute("notify RenrelorResetPass CP_MobiSysResetPass x");
            var page = Assert.IsType<RenrelorResetPass>(screen.CurrentPage);
            // Each call types over all three fields, so no value from the previous try carries
            // over.
            void Change(string old, string repeat)
            {
                screen.Act(() => Screen.Type(page.Named<RenrelorEntry>("CTBOldPass"), old));
                screen.Act(() => Screen.Type(page.Named<RenrelorEntry>("CTBNewPass"), "654321"));
                screen.Act(() => Screen.Type(page.Named<RenrelorEntry>("CTBConfirmPass"), repeat));
                screen.Act(() => Screen.Tap(page.Named<RenrelorButton>("CmdDangNhap")));
            }
            // The old password is right here, but the repeat is one digit short, so the mismatch
            // is reported.
            Change("123456", "65432");
            Assert.Equal("Mật khẩu nhập lại không khớp!", screen.Alert());
            // The repeat matches, but the old password is wrong.
            Change("000000", "654321");
            Assert.Equal("Mật khẩu cũ không đúng.", screen.Alert());
            Change("123456", "654321");
            Assert.Equal("Đổi mật khẩu thành công.", screen.Alert());
        }

        [Fact]
        public void ServerSettingsTakeAServerNameOrAFullAddress()
        {
            var screen = Phone.StartSignedIn();
            var user = new UserInfo();
            string local = user.ServerName;
            // The address saved through the page shows up in this UserInfo, so the setting is
            // shared; the finally block restores the local server's address so later tests can
            // still reach it.
            try
            {
                screen.Execute("notify RenrelorFrmCauHinh CP_X x");
                var page = Assert.IsType<RenrelorFrmCauHinh>(screen.CurrentPage);
                screen.Act(() => Screen.Tap(page.Named<RenrelorButton>("CmdSave")));
                Assert.Equal("Địa chỉ máy chủ không để trắng", screen.Alert());
                screen.Act(() => Screen.Type(page.Named<RenrelorEntry>("TxtServerName"), "demo"));
                screen.Act(() => Screen.Tap(page.Named<RenrelorButton>("CmdSave")));
                // A bare server name is expanded to a full https address.
                Assert.Equal("https://demo.welbenix.example", user.ServerName);
                Assert.IsType<RenrelorFrmMain>(screen.CurrentPage);
            }
            finally { user.ServerName = local; }
        }
    }
}
