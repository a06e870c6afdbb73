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
            var page = Assert.IsType<FrmDatPhong>(screen.CurrentPage);
            screen.TapOn("Chọn địa điểm lưu trú");
            screen.TapOn("item: Đà Nẵng", inPopup: true);
            screen.TapOn("Chọn khách sạn lưu trú");
            Assert.DoesNotContain("Khách sạn Kinh Thành", screen.Render());
            screen.TapOn("item: Khách sạn Sông Hàn", inPopup: true);
            screen.TapOn("Chọn hạng phòng");
            screen.TapOn("item: Phòng tiêu chuẩn", inPopup: true);
            screen.TapOn("Số phòng, số khách");
            screen.Execute("back");
            Assert.Equal("900,000 đ", page.Named<RenrelorLabel>("lblSoTien").Text);
            screen.TapOn("button: Đặt phòng");
            Assert.Contains("ĐÃ GỬI YÊU CẦU ĐẶT PHÒNG.", screen.Render());
        }

        [Fact]
        public void ADestinationListsItsHotelsAndOneIsBookedFromThere()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Đặt phòng");
            screen.TapOn("item: Huế");
            Assert.Equal("FrmCtPhongKhachSan", screen.CurrentPage.GetType().Name);
            screen.TapOn("Đặt phòng");
            var page = Assert.IsType<FrmDatPhong>(screen.CurrentPage);
            Assert.Equal("KS01", page.Named<RenrelorButtonLookup>("Ma_Ks").Value);
        }

        [Fact]
        public void AHotelBookingIsCancelledOrRated()
        {
            var screen = Phone.StartSignedIn();
            screen.Execute("notify FrmCtKhachSan CP_Mobi_Ks_CTYeuCau YC01");
            Assert.Contains("Nhận phòng: 20/12/2026", screen.Render());
            screen.TapOn("Hủy đặt phòng");
            screen.TapOn("Chấp nhận");
            Assert.Contains("ĐÃ HỦY ĐẶT PHÒNG.", screen.Render());
            screen.TapOn("Đóng");
            screen.Execute("notify FrmCtKhachSan CP_Mobi_Ks_CTYeuCau YC01");
            screen.TapOn("Đánh giá");
            Assert.Equal("FrmDanhGiaKS", screen.CurrentPage.GetType().Name);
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
            screen.TapOn("tab Đánh giá");
            screen.TapOn("rating");
            screen.Execute("pick " + screen.NumberOf("] rating") + " 4");
            screen.TapOn("Gửi yêu cầu");
            Assert.Contains("CẢM ƠN BẠN ĐÃ ĐÁNH GIÁ.", screen.Render());
        }
    }
}
