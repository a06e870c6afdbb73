/*
 * Drives the signed-in app through trip search, seat choice, the cart, the passenger and invoice
 * forms and the payment pages, checking rendered text, page types and alerts. Most tests start
 * from Cart, which signs in and taps the home page's cart icon; that cart already holds seats A02
 * and A03, 300,000 đ in all. Card payments open a web page, and the test sends that page to the
 * return address itself, so whether the transaction counts as paid depends on the entry the test
 * puts in ServerApp.Paid.
 */
extern alias server;
using System.Linq;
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
        public void ARouteSearchListsTheTripsAndAChosenSeatIsHeldInTheCartUntilItIsDeleted()
        {
            var screen = Phone.StartSignedIn();
            // Searching before a start place is set raises the missing-departure alert.
            screen.TapOn("Tìm chuyến");
            Assert.Contains("Bạn chưa nhập điểm xuất phát", screen.Alert());
            screen.PickDaNangToHue();
            // The date field is found by today's date, which it shows by default.
            screen.TapOn(System.DateTime.Today.ToString("dd/MM/yyyy"));
            screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " 2026-12-20"); // the day of the cart's trip
            screen.TapOn("Tìm chuyến");
            Assert.Equal("LoTrinh", screen.CurrentPage.GetType().Name);
            Assert.Contains("item: 1\n", screen.Render()); // the route's bubble
            // Opening the 07:00 trip shows its seat map with a second deck.
            screen.TapOn("Khởi hành 07:00");
            Assert.Contains("Tầng 2", screen.Render());
            screen.TapOn("A02 |"); // held in the cart already: taken
            // A05 is the only new seat, and with the cart's two seats it makes the three counted
            // below, at 150,000 đ each 450,000 đ.
            screen.TapOn("A05 |");
            screen.TapOn("Xác nhận");
            string trips = screen.Render();
            Assert.Contains("Đã chọn 3 chỗ", trips);
            Assert.DoesNotContain("item: 1\n", trips); // the bubble shows its tick instead
            screen.TapOn("Đi đến giỏ hàng");
            var cart = Assert.IsType<FrmThanhToan>(screen.CurrentPage);
            Assert.Contains("Chiều đi 20/12/2026", screen.Render());
            Assert.Contains("Tổng thanh toán\n  450,000 đ", screen.Render());

            // Each cart seat has its own "Xóa" label, so A05's is picked by the ViTri of its bound
            // data row. The search runs through Phone.Run and the tap through screen.Act.
            var delete = Phone.Run(() => Screen.Descendants(cart).OfType<framewordv2.RenrelorLabel>()
                .Single(l => l.Text == "Xóa" && l.BindingContext is framewordv2.RenrelorDataRow r && (string)r["ViTri"] == "A05"));
            screen.Act(() => Screen.Tap(delete));
            // Accepting the prompt and closing the notice removes A05, which takes the total from
            // 450,000 back to 300,000 đ.
            screen.TapOn("Chấp nhận");
            screen.TapOn("Đóng");
            Assert.Contains("Tổng thanh toán\n  300,000 đ", screen.Render());
            Assert.DoesNotContain("A05", screen.Render());
        }

        [Fact]
        public void APopularRouteListsItsOwnTripsAndTheFilterKeepsTheChosenOnes()
        {
            var screen = Phone.StartSignedIn();
            // A popular route lists only the trips to its own terminal, none to the Huế one.
            screen.TapOn("item: Đà Nẵng - Quảng Ngãi");
            string trips = screen.Render();
            Assert.Contains("Bến xe Quảng Ngãi | Còn", trips);
            Assert.DoesNotContain("Bến xe Huế", trips);
            Assert.Contains("Khởi hành 13:30", trips);
            screen.Execute("tap 4"); // the bar's filter icon
            // The morning filter keeps the 07:30 departure and drops the 13:30 one.
            screen.TapOn("item: Buổi sáng", inPopup: true);
            screen.TapOn("button: Tìm kiếm", inPopup: true);
            Assert.Contains("Khởi hành 07:30", screen.Render());
            Assert.DoesNotContain("Khởi hành 13:30", screen.Render());
        }

        [Fact]
        public void ASeatMergesWithTheCartsSeatsOfAnotherTrip()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Đà Nẵng - Quảng Ngãi");
            screen.TapOn("Khởi hành 07:30");
            // A01 on the Quảng Ngãi 07:30 trip joins a cart whose other seats are on the Huế trip.
            screen.TapOn("A01 |");
            screen.TapOn("Xác nhận");
            screen.TapOn("Đi đến giỏ hàng");
            screen.TapOn("Ghép ghế"); // A02's, on the Huế trip
            // Only the text after the last "-- popup" marker is checked, so the cart behind the
            // popup cannot satisfy the asserts.
            string popup = screen.Render().Split("-- popup").Last();
            // The merge list holds only the seat from the other trip, with its trip, vehicle type
            // and 120,000 đ price.
            Assert.Contains("list (1 items)", popup);
            Assert.Contains("item: Vị trí: | A01 |", popup);
            Assert.Contains("Đà Nẵng - Quảng Ngãi 07:30 | Loại xe: | Giường nằm 34 chỗ | Giá vé: | 120,000 đ", popup);
        }

        [Fact]
        public void ARouteChangedFromTheSecondOneOpensWithItsOwnPlacesAndDate()
        {
            var screen = Phone.StartSignedIn();
            screen.PickDaNangToHue();
            screen.TapOn("Tìm chuyến");
            // The second route has its own form, where each place field opens the picker and the
            // region's group header is expanded before a place is tapped.
            screen.TapOn("Thêm lộ trình");
            foreach (var (field, place) in new[] { ("Điểm khởi hành", "item: Đà Nẵng"), ("Chọn điểm đến", "item: Quảng Ngãi") })
            {
                screen.TapOn(field);
                screen.TapOn("GroupHeader: Miền Trung");
                screen.TapOn(place);
            }
            // A date a week ahead keeps this route's date apart from the first route's default of
            // today.
            var day = System.DateTime.Today.AddDays(7);
            screen.TapOn(System.DateTime.Today.ToString("dd/MM/yyyy"));
            screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " " + day.ToString("yyyy-MM-dd"));
            screen.TapOn("] Quảng Ngãi"); // the picker reopened and left: the place keeps its code
            screen.Execute("back");
            screen.TapOn("Tìm chuyến");
            Assert.Contains("Khởi hành 07:30", screen.Render());
            // "Thay đổi" reopens the second route's form, which must keep its own destination and
            // date.
            screen.TapOn("Thay đổi");
            string form = screen.Render();
            Assert.Contains("] Quảng Ngãi", form);
            Assert.Contains(day.ToString("dd/MM/yyyy"), form);
        }

        [Fact]
        public void APromotionAndPointsLowerTheTotal()
        {
            var screen = Cart();
            Assert.Contains("300,000 đ", screen.Render());
            // The one promotion takes 15,000 đ off, so 300,000 becomes 285,000 đ.
            screen.TapOn("Chọn mã khuyến mại");
            screen.TapOn("( )");
            screen.TapOn("Xác nhận");
            Assert.Contains("285,000 đ", screen.Render());
            // The points redeemed with A03 unticked come to 20,000 đ.
            screen.TapOn("Đổi điểm");
            screen.TapOn("[x] A03"); // no points on the second seat
            screen.TapOn("Xác nhận");
            Assert.Contains("Đổi điểm\n  20,000 đ", screen.Render());
            // Unselecting KM01 sets the promotion back to 0 đ, which leaves 300,000 − 0 − 20,000 =
            // 280,000 đ.
            screen.TapOn("KM01");
            screen.TapOn("Bỏ chọn");
            screen.TapOn("Xác nhận");
            Assert.Contains("Khuyến mại\n  0 đ", screen.Render());
            // The bank transfer asks for the cart's total, the points off.
            Assert.Contains("Tổng thanh toán\n  280,000 đ", screen.Render());
            // Switching from pay-on-board to bank transfer shows an amount equal to that total.
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Chuyển khoản ngân hàng");
            screen.TapOn("button: Thanh toán");
            Assert.Contains("Số tiền:\n  280,000 đ", screen.Render());
        }

        [Fact]
        public void PassengerDetailsAndInvoiceDetailsAreSaved()
        {
            var screen = Cart();
            screen.TapOn("Cập nhật thông tin hành khách");
            var passengers = Assert.IsType<FrmTTKhachHang>(screen.CurrentPage);
            // A second contact's pickup is its own, not its drop-off.
            screen.TapOn("Thêm thông tin liên hệ");
            // The new contact's pickup field is the rendered line right after its contact-phone
            // field, and the bracketed number on that line is the one tapped.
            var lines = screen.Render().Split('\n').ToList();
            string pickup = lines[lines.FindIndex(l => l.Contains("field (Số điện thoại người liên hệ)")) + 1];
            screen.Execute("tap " + System.Text.RegularExpressions.Regex.Match(pickup, @"\[(\d+)\]").Groups[1].Value);
            screen.TapOn("GroupHeader: Miền Trung");
            screen.TapOn("item: Huế");
            // The contact's data row is read through Phone.Run from the first item of the ListData
            // list view.
            var contact = Phone.Run(() => ((TTKhachHang)passengers.Named<framewordv2.RenrelorListView>("ListData").DisplayItems[0]).dataKH);
            Assert.Equal("Huế", contact["DIA_CHI_DON2"]);
            Assert.Equal("", contact["DIA_CHI_TRA2"]);
            screen.TapOn("Lưu");
            screen.TapOn("Đóng");
            // Saving reports two passengers updated, one for each seat in the cart.
            Assert.Contains("Đã cập nhật 2 hành khách", screen.Render());
            // The no-invoice row opens the invoice form, and saving and closing it returns to the
            // cart.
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
            // The default pay-on-board choice goes straight to the success page.
            screen.TapOn("button: Thanh toán");
            Assert.IsType<Success>(screen.CurrentPage);
            // From the success page the cart opens again, without the seats bought.
            screen.TapOn("Giỏ vé");
            Assert.DoesNotContain("A02", screen.Render());

            // Each payment type starts from a new Cart call rather than the cart that has just
            // been paid.
            screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Thẻ ATM");
            screen.TapOn("button: Thanh toán");
            Assert.IsType<WebThanhToan>(screen.CurrentPage);

            screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Chuyển khoản ngân hàng");
            screen.TapOn("button: Thanh toán");
            // The bank transfer leads to its own page, which shows 0123456789.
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
            // The payment page's address carries a secure hash and a vnp_Amount of 30000000, the
            // cart's 300,000 đ times 100.
            Assert.Contains("vnp_SecureHash=", screen.Render());
            Assert.Contains("vnp_Amount=30000000", screen.Render());
            // The transaction reference is read from the rendered address so the return address
            // can name it.
            string transaction = System.Text.RegularExpressions.Regex.Match(screen.Render(), "vnp_TxnRef=(TXN\\d+)").Groups[1].Value;
            // "go 3" navigates control 3 to the return address, and with no payment recorded the
            // page reports the transaction unpaid.
            screen.Execute("go 3 https://bus-operator.example/vnpay_return?vnp_TxnRef=" + transaction);
            Assert.Contains("Giao dịch chưa được thanh toán.", screen.Render());

            screen = Cart();
            screen.TapOn("Thanh toán khi lên xe");
            screen.TapOn("Thẻ ATM");
            screen.TapOn("button: Thanh toán");
            transaction = System.Text.RegularExpressions.Regex.Match(screen.Render(), "vnp_TxnRef=(TXN\\d+)").Groups[1].Value;
            // Marking the transaction paid in ServerApp.Paid makes the same return reach the
            // success page. The entry is removed in finally because that dictionary is static and
            // seen by every test.
            ServerApp.Paid[transaction] = true;
            try { screen.Execute("go 3 https://bus-operator.example/vnpay_return?vnp_TxnRef=" + transaction); }
            finally { ServerApp.Paid.TryRemove(transaction, out _); }
            Assert.IsType<Success>(screen.CurrentPage);
        }
    }
}
