/*
 * Covers the tickets tab: its booking lists and search, and a booking's detail page. On that page
 * a ticket can be cancelled, refunded, exchanged or paid for with points, and the bus position and
 * a rating are shown. Charter bookings open a contract. Tickets signs in afresh, opens the tab and
 * returns the cvVeCuaToi view hosted in the main page's stackticket ContentView, so tests can
 * reach its named lists and its SfTabView TableMain directly. Tabs are switched by tapping
 * TableMain with an index, while detail pages are reached by tapping rendered lines.
 */
using System.Linq;
using framewordv2;
using framewordv2.View.ContentView.VeCuaToi;
using ObneVan.Host;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class MyTicketsTests
    {
        /// <summary>Signed in, on the tickets tab.</summary>
        static (Screen screen, cvVeCuaToi tickets) Tickets()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("tab Vé của tôi");
            var main = screen.CurrentPage;
            // Assert.IsType both checks that stackticket shows cvVeCuaToi and casts it for the
            // caller.
            return (screen, Assert.IsType<cvVeCuaToi>(main.Named<Xamarin.Forms.ContentView>("stackticket").Content));
        }

        [Fact]
        public void TheTabsListTheirTicketsAndTheSearchKeepsTheMatchingBooking()
        {
            var (screen, tickets) = Tickets();
            var list = tickets.Named<RenrelorListView>("listVeLT");
            Assert.Equal(2, list.DisplayItems.Count);
            // The code is typed in lower case yet DC0002 is left as the only displayed item, so
            // the search ignores case; tab 3 then fills listVeHuy with two items.
            screen.Act(() => Screen.Type(tickets.Named<RenrelorEntry>("txtSearchLT"), "dc0002"));
            Assert.Equal("DC0002", ((RenrelorDataRow)Assert.Single(list.DisplayItems))["Ma_Dat_Cho"]);
            screen.Act(() => Screen.Tap(tickets.Named<SfTabView>("TableMain"), "tab", 3));
            Assert.Equal(2, tickets.Named<RenrelorListView>("listVeHuy").DisplayItems.Count);
        }

        [Fact]
        public void ABookingShowsItsTicketsAndATicketIsCancelledOrRefunded()
        {
            var (screen, _) = Tickets();
            screen.TapOn("item: DC0001");
            Assert.IsType<FrmCTVe>(screen.CurrentPage);
            Assert.Contains("Tổng thanh toán | 300,000 đ", screen.Render());
            // The second ticket is cancelled in place, after a confirmation.
            screen.TapOn("item: Mã vé | VE0002");
            // More than one "Hủy vé" button is on screen, so VE0002's is taken as the first one
            // after the line naming VE0002, and its number is cut from between '[' and ']' of that
            // trimmed line.
            var lines = screen.Render().Split('\n').ToList();
            int second = lines.FindIndex(l => l.Contains("VE0002"));
            string cancel = lines.Skip(second).First(l => l.Contains("button: Hủy vé"));
            screen.Execute("tap " + cancel.Trim().Substring(1, cancel.Trim().IndexOf(']') - 1));
            Assert.Contains("Bạn có chắc muốn hủy vé VE0002 ?", screen.Render());
            screen.TapOn("Chấp nhận");
            Assert.Contains("ĐÃ HỦY VÉ.", screen.Render());
            screen.TapOn("Đóng");
            // The first one has a refund form: the money comes back at an office.
            screen.TapOn("button: Hủy vé");
            Assert.IsType<VE_HoanTien>(screen.CurrentPage);
            Assert.DoesNotContain("Thông tin tài khoản", screen.Render()); // no payout way is chosen yet
            Assert.Contains("Tiền hoàn | 120,000 đ", screen.Render());
            screen.TapOn("Xác nhận");
            Assert.Contains("ĐÃ GỬI YÊU CẦU HOÀN TIỀN.", screen.Render());
        }

        [Fact]
        public void APaidTicketsPointsLeaveNothingToPayAndPointsOverHalfItsPriceAreRefused()
        {
            var (screen, _) = Tickets();
            screen.TapOn("item: DC0001");
            screen.TapOn("Đổi điểm:"); // VE0001's: paid
            // Per the assertions, 300 points give 30,000 đ, or 100 đ a point, leaving nothing to
            // pay on this paid 150,000 đ ticket; 1000 points would give 100,000 đ, over the 75,000
            // đ half, so they are refused and 30,000 đ stays.
            screen.Execute("pick " + screen.NumberOf("] number") + " 300");
            string page = screen.Render();
            Assert.Contains("Đã TT\n  150,000 đ\n  Phải trả\n  0 đ", page);
            Assert.Contains("GT đổi điểm\n  30,000 đ\n  Còn lại TT\n  0 đ", page);
            screen.Execute("pick " + screen.NumberOf("] number") + " 1000"); // 100,000 đ: over half of 150,000 đ
            page = screen.Render();
            Assert.Contains("alert: Thông báo: Giá trị đổi điểm vượt quá 50% giá vé.", page);
            Assert.Contains("GT đổi điểm\n  30,000 đ\n  Còn lại TT\n  0 đ", page);
        }

        [Fact]
        public void EachBookingShowsItsOwnTicketsOneIsExchangedAndAnExchangedOneIsStamped()
        {
            var (screen, tickets) = Tickets();
            screen.TapOn("item: DC0002");
            Assert.Contains("item: Mã vé | VE0003", screen.Render());
            Assert.DoesNotContain("VE0001", screen.Render());
            // DC0002's detail shows no stamp before the exchange, while DC0901, opened from tab 2,
            // does.
            Assert.False(Stamped(screen));
            screen.TapOn("button: Đổi vé");
            screen.TapOn("Chấp nhận");
            Assert.Contains("ĐÃ GỬI YÊU CẦU ĐỔI VÉ VE0003.", screen.Render());
            screen.TapOn("Đóng");
            screen.Execute("back");
            screen.Act(() => Screen.Tap(tickets.Named<SfTabView>("TableMain"), "tab", 2));
            screen.TapOn("item: DC0901");
            Assert.True(Stamped(screen));
        }

        /// <summary>Whether a ticket card on screen shows the "exchanged" stamp.</summary>
        static bool Stamped(Screen screen) => Phone.Run(() => Screen.Descendants(screen.CurrentPage).OfType<Image>()
            .Any(i => i.IsVisible && (i.Source as FileImageSource)?.File == "stampe.png"));

        [Fact]
        public void ATicketShowsTheBusPositionAndTakesARating()
        {
            var (screen, _) = Tickets();
            screen.TapOn("item: DC0001");
            screen.TapOn("Vị trí xe");
            // The bus-position page is checked only through the rendered path of the HTML file it
            // shows.
            Assert.Contains("/files/vi-tri-xe.html", screen.Render());
            screen.Execute("back");
            screen.TapOn("Đánh giá chuyến đi");
            screen.TapOn("rating");
            screen.Execute("pick 3 5");
            screen.TapOn("Gửi đánh giá");
            Assert.Contains("CẢM ƠN BẠN ĐÃ ĐÁNH GIÁ.", screen.Render());
        }

        [Fact]
        public void ACharterBookingOpensItsContract()
        {
            var (screen, tickets) = Tickets();
            screen.Act(() => Screen.Tap(tickets.Named<SfTabView>("TableMain"), "tab", 1));
            screen.TapOn("item: HD0001");
            Assert.Equal("FrmCTXeHopDong", screen.CurrentPage.GetType().Name);
            Assert.Contains("43B-567.89", screen.Render());
            screen.TapOn("RenrelorFram");
            screen.TapOn("Hợp đồng");
            // Each contract opens in a single SfPdfViewer; HD0001's has one page and HD0002's two,
            // which shows that each booking loads its own file.
            Assert.Equal(1, Phone.Run(() => Screen.Descendants(screen.CurrentPage).OfType<SfPdfViewer>().Single().PageCount));
            screen.Execute("back");
            screen.TapOn("Đánh giá");
            screen.TapOn("Gửi đánh giá");
            // Sending with no stars picked raises this alert; Phone.Alert reads its message and
            // dismisses it.
            Assert.Equal("Bạn chưa chọn số sao đánh giá", screen.Alert());

            (screen, tickets) = Tickets();
            screen.Act(() => Screen.Tap(tickets.Named<SfTabView>("TableMain"), "tab", 1));
            screen.TapOn("item: HD0002");
            Assert.Contains("43B-678.12", screen.Render());
            screen.TapOn("RenrelorFram");
            screen.TapOn("Hợp đồng");
            Assert.Equal(2, Phone.Run(() => Screen.Descendants(screen.CurrentPage).OfType<SfPdfViewer>().Single().PageCount));
        }
    }
}
