extern alias server;
using framewordv2.View;
using framewordv2.View.ContentView.ThanhToan;
using mobiapv2.View.Customer.ThanhToan;
using ObneVan.Host;
using server::ObneVan.Server;
using Xunit;

namespace ObneVan.Tests
{
    public class TicketTests
    {
        /// <summary>Signed in, on the cart (the home page's cart icon).</summary>
        static Screen Cart()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("Giỏ vé");
            Assert.IsType<FrmThanhToan>(screen.CurrentPage);
            return screen;
        }

        [Fact]
        public void ARouteSearchListsTheTripsAndAChosenSeatIsHeldInTheCart()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("Tìm chuyến");
            Assert.Contains("Bạn chưa nhập điểm xuất phát", screen.Alert());
            screen.TapOn("Điểm khởi hành");
            screen.TapOn("GroupHeader: Miền Trung");
            screen.TapOn("item: Đà Nẵng");
            screen.TapOn("Chọn điểm đến");
            screen.TapOn("GroupHeader: Miền Trung");
            screen.TapOn("item: Huế");
            screen.TapOn("Tìm chuyến");
            Assert.Equal("LoTrinh", screen.CurrentPage.GetType().Name);
            screen.TapOn("Khởi hành 07:00");
            Assert.Contains("Tầng 2", screen.Render());
            screen.TapOn("item: A02");
            screen.TapOn("Xác nhận");
            Assert.Contains("Đã chọn 1 chỗ", screen.Render());
            screen.TapOn("Đi đến giỏ hàng");
            Assert.IsType<FrmThanhToan>(screen.CurrentPage);
            Assert.Contains("Chiều đi 20/12/2026", screen.Render());
        }

        [Fact]
        public void APromotionAndPointsLowerTheTotal()
        {
            var screen = Cart();
            Assert.Contains("300,000 đ", screen.Render());
            screen.TapOn("Chọn mã khuyến mại");
            screen.TapOn("( )");
            screen.TapOn("Xác nhận");
            Assert.Contains("285,000 đ", screen.Render());
            screen.TapOn("Đổi điểm");
            screen.TapOn("Xác nhận");
            Assert.Contains("Đổi điểm\n  20,000 đ", screen.Render());
        }

        [Fact]
        public void PassengerDetailsAndInvoiceDetailsAreSaved()
        {
            var screen = Cart();
            screen.TapOn("Cập nhật thông tin hành khách");
            Assert.IsType<FrmTTKhachHang>(screen.CurrentPage);
            screen.TapOn("Lưu");
            screen.TapOn("Đóng");
            Assert.Contains("Đã cập nhật 2 hành khách", screen.Render());
            screen.TapOn("Không xuất hóa đơn");
            Assert.IsType<FrmTTHoaDon>(screen.CurrentPage);
            screen.TapOn("Lưu");
            screen.TapOn("Đóng");
            Assert.IsType<FrmThanhToan>(screen.CurrentPage);
        }

        [Fact]
        public void EachPaymentTypeLeadsToItsPage()
        {
            var screen = Cart();
            screen.TapOn("button: Thanh toán");
            Assert.IsType<Success>(screen.CurrentPage);

            screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Chuyển khoản ngân hàng");
            screen.TapOn("button: Thanh toán");
            Assert.IsType<FrmNHThanhToan>(screen.CurrentPage);
            Assert.Contains("0123456789", screen.Render());
        }

        [Fact]
        public void ACardPaymentStaysUnpaidUntilThePaymentIsMade()
        {
            var screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Thẻ ATM");
            screen.TapOn("button: Thanh toán");
            var web = Assert.IsType<WebThanhToan>(screen.CurrentPage);
            Assert.Contains("vnp_SecureHash=", screen.Render());
            screen.Execute("go 3 https://bus-operator.example/vnpay_return?vnp_TxnRef=TXN0001");
            Assert.Contains("Giao dịch chưa được thanh toán.", screen.Render());

            screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Thẻ ATM");
            screen.TapOn("button: Thanh toán");
            ServerApp.Paid["TXN0001"] = true;
            try { screen.Execute("go 3 https://bus-operator.example/vnpay_return?vnp_TxnRef=TXN0001"); }
            finally { ServerApp.Paid.TryRemove("TXN0001", out _); }
            Assert.IsType<Success>(screen.CurrentPage);
        }
    }
}
