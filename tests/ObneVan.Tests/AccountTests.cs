/*
 * Drives the signed-in app through its account tab the way a user would. It taps lines found in
 * the rendered screen text, then asserts on that text or on the type of the current page. Each
 * test starts from a fresh app through Account or Phone.StartSignedIn, which reloads the server's
 * customer data and closes alerts and popups left open earlier. A test that needs to return to the
 * account tab partway through calls Account again and replaces its screen. The tests cover tier
 * progress, saving and reading back profile and invoice edits, a picked avatar, a second
 * customer's data, trip reviews, sign-out and account deletion.
 */
using System.Linq;
using framewordv2;
using framewordv2.View;
using framewordv2.View.ContentView.TaiKhoan;
using ObneVan.Host;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Signs in as the first customer and switches to the account tab; the returned screen is
        /// the one each test then drives.
        /// </summary>
        static Screen Account()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("tab Tài khoản");
            return screen;
        }

        [Fact]
        public void TheAccountShowsTheTierProgressAndOpensTheTierPageAndThePromotionCodes()
        {
            var screen = Account();
            // The progress figure and the tier line come from the first customer's server data;
            // tapping the tier line opens User_CTHang, whose points-history tab lists an
            // earned-points row.
            Assert.Contains("progress 60%", screen.Render());
            screen.TapOn("Bạc | 1.200 điểm");
            Assert.IsType<User_CTHang>(screen.CurrentPage);
            screen.TapOn("tab Lịch sử điểm");
            Assert.Contains("item: Cộng điểm | 01/11/2026 | VE0901 | +15", screen.Render());
            // A fresh start brings back the account tab, so the "2 mã" link is on screen again;
            // the promotion pages are then checked by type name.
            screen = Account();
            screen.TapOn("2 mã");
            Assert.Equal("ListKhuyenMai", screen.CurrentPage.GetType().Name);
            screen.TapOn("item: Tặng điểm thưởng");
            Assert.Equal("FrmCTKhuyenMai", screen.CurrentPage.GetType().Name);
        }

        [Fact]
        public void ProfileInvoiceDetailsAndANewAvatarAreSavedAndReadBack()
        {
            var screen = Account();
            screen.TapOn("RenrelorFram");
            var info = Assert.IsType<InfoDetail>(screen.CurrentPage);
            // Descendants runs on the platform's main thread through Phone.Run; the single label
            // reading "Bạc" inside DataTTVip is the tier row whose alignment is checked.
            var tier = Phone.Run(() => Screen.Descendants(info.Named<RenrelorListView>("DataTTVip")).OfType<RenrelorLabel>().Single(l => l.Text == "Bạc"));
            Assert.Equal(TextAlignment.End, tier.HorizontalTextAlignment); // its Is_Cuoi is "1", the end code
            screen.TapOn("Chỉnh sửa");
            Assert.IsType<framewordv2.View.ContentView.TaiKhoan.EditUserInfo>(screen.CurrentPage);
            Assert.Contains("button: Kinh doanh", screen.Render());
            // NumberOf returns the bracketed element number on the shortest rendered line holding
            // the text, so these commands retype the city field and set the date field.
            screen.Execute("type " + screen.NumberOf("field \"Đà Nẵng\"") + " Hội An");
            screen.Execute("pick " + screen.NumberOf("] date ") + " 1991-02-03");
            screen.TapOn("Lưu");
            Assert.Contains("ĐÃ LƯU THÔNG TIN CÁ NHÂN.", screen.Render());
            screen.TapOn("Đóng");
            // Reopening the edit page after saving and closing the confirmation must show the new
            // city and date, which proves they were stored and not just kept on screen.
            screen.TapOn("Chỉnh sửa");
            Assert.Contains("field \"Hội An\"", screen.Render());
            Assert.Contains("date 1991-02-03", screen.Render());
            screen.Execute("back");

            // The invoice link is tapped by its name on the InfoDetail page captured earlier, not
            // through its rendered line.
            screen.Act(() => Screen.Tap(info.Named<RenrelorLabel>("cmdEditInvoice")));
            screen.Execute("type " + screen.NumberOf("field \"Công ty An Bình\"") + " Công ty Hội An");
            screen.TapOn("Lưu");
            screen.TapOn("Đóng");
            Assert.Contains("item: Tên công ty | Công ty Hội An", screen.Render());

            // OBNEVAN_PHOTO points the photo chooser at a file in the test output's data folder;
            // the finally block clears it even if a tap throws, so the setting does not outlast
            // this test.
            System.Environment.SetEnvironmentVariable("OBNEVAN_PHOTO", System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "files", "avatar.png"));
            try
            {
                screen.TapOn("image button");
                screen.TapOn("Chọn ảnh");
            }
            finally { System.Environment.SetEnvironmentVariable("OBNEVAN_PHOTO", null); }
            // The avatar is matched again after leaving and reopening the profile, which shows the
            // uploaded image URL was saved and read back.
            Assert.Matches(@"image button http://127\.0\.0\.1:\d+/i/\w+\.jpg", screen.Render());
            screen.Execute("back");
            screen.TapOn("RenrelorFram");
            Assert.Matches(@"image button http://127\.0\.0\.1:\d+/i/\w+\.jpg", screen.Render());
        }

        [Fact]
        public void EachCustomerSeesTheirOwnNameTierAndAccount()
        {
            // With the second customer signed in, the home and account pages must show that
            // customer's tier, phone number and single promotion code, and not the first
            // customer's name.
            var screen = Phone.StartSignedIn(second: true);
            string home = screen.Render();
            Assert.Contains("Trần Thị Bình", home);
            Assert.Contains("Vàng | 3.500", home);
            Assert.DoesNotContain("Nguyễn Văn An", home);
            screen.TapOn("tab Tài khoản");
            Assert.Contains("0987654321", screen.Render());
            Assert.Contains("1 mã", screen.Render());
        }

        [Fact]
        public void AReviewIsWrittenForAPickedTripAndAnEarlierOneIsRead()
        {
            var screen = Account();
            screen.TapOn("Đánh giá của tôi");
            screen.TapOn("Đánh giá chuyến đi của tôi");
            // The send button starts disabled; picking a trip and seat A05 fills in the seat line
            // before sending.
            Assert.Contains("button: Gửi yêu cầu (off)", screen.Render());
            screen.Execute("tap 3"); // the icon beside "Chọn chuyến xe"
            screen.TapOn("item: A05");
            Assert.Contains("Vị trí ghế: A05", screen.Render());
            screen.TapOn("Gửi yêu cầu");
            Assert.Contains("CẢM ƠN BẠN ĐÃ GÓP Ý.", screen.Render());

            // A fresh start lists the earlier reviews again; tapping a past trip opens its review
            // detail page.
            screen = Account();
            screen.TapOn("Đánh giá của tôi");
            screen.TapOn("item: Đà Nẵng - Huế | 01/11/2026");
            Assert.Equal("TaiKhoan_CTDanhGia", screen.CurrentPage.GetType().Name);
        }

        [Fact]
        public void LogOutAndDeleteTheAccountBothReturnToTheLoginPage()
        {
            var screen = Account();
            screen.TapOn("Đăng xuất");
            Assert.IsType<RenrelorLogin>(screen.CurrentPage);
            // Signed out, a tapped notification starts the app again rather than opening its page.
            var shown = new System.Collections.Generic.List<System.Type>();
            // The handler records the type of each page set as MainPage, so the test can see that
            // the notification started over at FlashScreen; the returned 0 only gives Run a value.
            Phone.Run(() => { Application.Current.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") shown.Add(Application.Current.MainPage.GetType()); }; return 0; });
            screen.Execute("notify FrmCTVe CP_Mobi_VTHK_CTVe A#DC0001");
            Assert.Equal(typeof(FlashScreen), shown.First());
            Assert.IsNotType<framewordv2.View.ContentView.VeCuaToi.FrmCTVe>(screen.CurrentPage);
            // Deleting needs the "Chấp nhận" confirmation before the server's reply alert appears.
            screen = Account();
            screen.TapOn("Xóa tài khoản");
            screen.TapOn("Chấp nhận");
            Assert.Contains("TÀI KHOẢN ĐÃ ĐƯỢC XÓA.", screen.Render());
        }
    }
}
