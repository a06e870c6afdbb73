/*
 * Drives the app through the hotel and bus screens as a user would, by finding a line of the
 * rendered screen by its text and tapping the element number shown on it. Each test starts a fresh
 * app signed in as the server's first customer, after the server's data has been reloaded, so each
 * test can run on its own. Checks read both the rendered text and the values of named controls on
 * the page the test expects.
 */
using System.Linq;
using framewordv2;
using framewordv2.View.ContentView.KhachSan;
using ObneVan.Host;
using Xunit;

namespace ObneVan.Tests
{
    public class HotelBusTests
    {
        [Fact]
        public void ARoomIsPricedFromTheGuestsAndBooked()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Đặt phòng");
            // Assert.IsType returns the page, so its named controls can still be read after the
            // later taps.
            var page = Assert.IsType<FrmDatPhong>(screen.CurrentPage);
            screen.TapOn("Chọn địa điểm lưu trú");
            // With inPopup the search covers only the render after the last popup marker, so the
            // place in the picker is tapped rather than a line with the same text on the page
            // beneath.
            screen.TapOn("item: Đà Nẵng", inPopup: true);
            screen.TapOn("Chọn khách sạn lưu trú");
            // The hotel list holds only hotels of the picked place; Kinh Thành is a Huế hotel, as
            // the next test shows.
            Assert.DoesNotContain("Khách sạn Kinh Thành", screen.Render());
            screen.TapOn("item: Khách sạn Sông Hàn", inPopup: true);
            // Once a hotel is picked, the lookup button shows its name, and tapping it opens the
            // list again.
            screen.TapOn("button: Khách sạn Sông Hàn"); // picked again
            screen.TapOn("item: Khách sạn Sông Hàn", inPopup: true);
            screen.TapOn("Thông tin");
            // Only one popup is open, so the hotel list is closed by the time the info popup
            // shows.
            Assert.Single(Phone.Run(() => Syncfusion.XForms.PopupLayout.SfPopupLayout.OpenPopups.ToList()));
            Assert.Contains("rating 4/5", screen.Render());
            screen.Execute("back");
            screen.TapOn("Chọn hạng phòng");
            screen.TapOn("item: Phòng tiêu chuẩn", inPopup: true);
            screen.TapOn("Số phòng, số khách");
            // The counter's own line reads "number 1", and the element numbered right after it is
            // taken to be the control that adds a room; for example, a counter at [12] means
            // tapping 13.
            screen.Execute("tap " + (int.Parse(screen.NumberOf("number 1", inPopup: true)) + 1)); // one room more
            screen.Execute("back");
            Assert.Contains("  2 phòng\n  2 người lớn", screen.Render());
            // Two rooms for one night at 1,800,000 means 900,000 per room per night for the
            // standard room in the server's data.
            Assert.Equal("1,800,000 đ", page.Named<RenrelorLabel>("lblSoTien").Text); // 2 rooms, 1 night
            screen.TapOn("button: Đặt phòng");
            Assert.Contains("ĐÃ GỬI YÊU CẦU ĐẶT PHÒNG.", screen.Render());
        }

        [Fact]
        public void ADestinationListsItsHotelsAndOneIsBookedFromThere()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Đặt phòng");
            screen.TapOn("item: Huế");
            // Tapping a place in the booking menu opens that place's hotel page instead of the
            // booking form.
            Assert.Equal("FrmCtPhongKhachSan", screen.CurrentPage.GetType().Name);
            Assert.Contains("Khách sạn Kinh Thành", screen.Render());
            Assert.DoesNotContain("Khách sạn Sông Hàn", screen.Render());
            screen.TapOn("Đặt phòng");
            var page = Assert.IsType<FrmDatPhong>(screen.CurrentPage);
            // The form opens with the hotel from the page already chosen, and its lookup holds
            // that hotel's code.
            Assert.Equal("KS03", page.Named<RenrelorButtonLookup>("Ma_Ks").Value);
        }

        [Fact]
        public void TheNightsFollowTheDatesPicked()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Đặt phòng");
            var page = Assert.IsType<FrmDatPhong>(screen.CurrentPage);
            // Dates are counted from today, so the nights do not depend on the day the test runs.
            System.DateTime arrival = System.DateTime.Today.AddDays(10);
            foreach (var (name, day) in new[] { ("Ngay_nhan", arrival), ("Ngay_tra", arrival.AddDays(3)) })
            {
                // The calendar opens when its first label is tapped; the pick command then needs
                // the number of the calendar inside the popup.
                screen.Act(() => Screen.Tap(Screen.Descendants(page.Named<RenrelorDateCalendar>(name)).OfType<RenrelorLabel>().First()));
                screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " " + day.ToString("yyyy-MM-dd"));
            }
            // Arrival at today+10 and departure at today+13 gives 3 nights.
            Assert.Contains("3 đêm", screen.Render());
            screen.Act(() => Screen.Tap(Screen.Descendants(page.Named<RenrelorDateCalendar>("Ngay_nhan")).OfType<RenrelorLabel>().First()));
            // Moving the arrival to today+11 while the departure stays at today+13 must bring the
            // count down to 2, so the nights are worked out again whenever either date changes.
            screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " " + arrival.AddDays(1).ToString("yyyy-MM-dd"));
            Assert.Contains("2 đêm", screen.Render());
        }

        [Fact]
        public void AHotelBookingIsCancelledOrRated()
        {
            var screen = Phone.StartSignedIn();
            // The notify command takes the page, the procedure and a request key; the page it
            // opens shows that request's details.
            screen.Execute("notify FrmCtKhachSan CP_Mobi_Ks_CTYeuCau YC01");
            Assert.Contains("Nhận phòng: 20/12/2026", screen.Render());
            screen.TapOn("Hủy đặt phòng");
            screen.TapOn("Chấp nhận");
            Assert.Contains("ĐÃ HỦY ĐẶT PHÒNG.", screen.Render());
            // The result is closed before the second request is opened.
            screen.TapOn("Đóng");
            screen.Execute("notify FrmCtKhachSan CP_Mobi_Ks_CTYeuCau YC02");
            screen.TapOn("Đánh giá");
            Assert.Equal("FrmDanhGiaKS", screen.CurrentPage.GetType().Name);
            Assert.Contains("Khách sạn Bãi Biển", screen.Render()); // the stay asked for
        }

        [Fact]
        public void ABusRouteShowsItsFaresTimesAndStopsAndTakesARating()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Xe buýt");
            screen.TapOn("item: Tuyến R16");
            string route = screen.Render();
            Assert.Contains("item: Vé tháng | 200,000 đ", route);
            Assert.Contains("item: 05:30", route);
            Assert.Contains("item: Bến xe Trung tâm", route);
            // The return direction has its own stops, and Chợ Hàn is one of them.
            screen.TapOn("tab Chiều về");
            Assert.Contains("item: Chợ Hàn", screen.Render());
            screen.TapOn("tab Đánh giá");
            screen.TapOn("Chọn điểm lên");
            Assert.Contains("item: Kim Liên", screen.Render()); // the stops of the route and date the rating tab shows
            screen.Execute("back");
            screen.TapOn("rating");
            // The number of the rating control comes from the text just after its bracket, and the
            // value picked is 4.
            screen.Execute("pick " + screen.NumberOf("] rating") + " 4");
            screen.TapOn("Gửi yêu cầu");
            Assert.Contains("CẢM ƠN BẠN ĐÃ ĐÁNH GIÁ.", screen.Render());

            // A fresh start with route R17 must show that route's stops, so the stops are loaded
            // per route and none are carried over from R16.
            screen = Phone.StartSignedIn();
            screen.TapOn("item: Xe buýt");
            screen.TapOn("item: Tuyến R17");
            Assert.Contains("item: Ngũ Hành Sơn", screen.Render());
            Assert.DoesNotContain("Kim Liên", screen.Render());
        }
    }
}
