/*
 * Tests of the signed-in app's main page and its home view. Each test gets a new session from
 * Home, which fails early unless startup lands on RenrelorFrmMain with a CVMain in stackHome.
 * Controls are found by name through Named. Taps go through screen.Act, through TapItem with a row
 * predicate, or through the text commands TapOn and Execute. Render and Alert read back what the
 * screen shows.
 */
using System.Linq;
using framewordv2;
using framewordv2.View;
using framewordv2.View.ContentView;
using framewordv2.View.ContentView.HangHoa;
using framewordv2.View.ContentView.ThongBao_KhuyenMai;
using ObneVan.Host;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Returns the screen, the main page and the home view together, so tests can assert on
        /// either page and still drive taps.
        /// </summary>
        static (Screen screen, RenrelorFrmMain main, CVMain home) Home()
        {
            var screen = Phone.StartSignedIn();
            var main = Assert.IsType<RenrelorFrmMain>(screen.CurrentPage);
            return (screen, main, Assert.IsType<CVMain>(main.Named<Xamarin.Forms.ContentView>("stackHome").Content));
        }

        [Fact]
        public void MainPageShowsTheBadgeCountsAndATabOpensItsView()
        {
            var (screen, main, _) = Home();
            Assert.Equal("2", main.Named<RenrelorLabel>("sl_yc_hang").Text);
            Assert.Equal("1", main.Named<RenrelorLabel>("sl_ve_dd").Text);
            // Tapping tab 1 of TableMain swaps the content of stackMessage to the goods view.
            screen.Act(() => Screen.Tap(main.Named<SfTabView>("TableMain"), "tab", 1));
            Assert.IsType<cvHangHoa>(main.Named<Xamarin.Forms.ContentView>("stackMessage").Content);
        }

        [Fact]
        public void HomeShowsTheCustomerTheMenuAndTheBannersThatOpenTheirPromotion()
        {
            var (screen, _, home) = Home();
            Assert.Equal("Nguyễn Văn An", home.Named<RenrelorLabel>("TxtTen_Kh").Text);
            Assert.Equal("Bạc", home.Named<RenrelorLabel>("TxtHang_Kh").Text);
            Assert.Equal(8, home.Named<RenrelorListView>("lsCommand").DisplayItems.Count);
            Assert.True(home.Named<StackLayout>("stackKM").IsVisible);
            // Tapping banner 1 must open the promotion detail page, and Render's text must contain
            // that promotion's title.
            screen.Act(() => Screen.Tap(home.Named<RenrelorSlideShowCustomer>("slideBanner"), "banner", 1));
            Assert.IsType<FrmCTKhuyenMai>(screen.CurrentPage);
            Assert.Contains("Tặng điểm thưởng cuối tuần", screen.Render());
        }

        [Fact]
        public void APickedPlaceFillsTheDepartureOfTheSearch()
        {
            var (screen, _, home) = Home();
            screen.Act(() => Screen.Tap(home.Named<RenrelorLabel>("txtdiem_bd")));
            var picker = Assert.IsType<ChonDiaDiem>(screen.CurrentPage);
            var places = picker.Named<RenrelorListView>("lsdanhsachDiaDiem");
            // The place list starts with no display items. The first child is tapped before
            // TapItem chooses the row whose Ma_DD is HUE.
            Assert.Empty(places.DisplayItems);
            screen.Act(() => Screen.Tap(places.Children[0], "item", places));
            screen.TapItem(places, r => (string)r["Ma_DD"] == "HUE");
            // Choosing a place returns to the main page and writes its name into the departure
            // label.
            Assert.IsType<RenrelorFrmMain>(screen.CurrentPage);
            Assert.Equal("Huế", home.Named<RenrelorLabel>("txtdiem_bd").Text);
        }

        [Fact]
        public void TheBellListsTheNotificationsAndAnAttachmentIsDownloaded()
        {
            var (screen, _, home) = Home();
            screen.Act(() => Screen.Tap(home.Named<RenrelorIcon>("cmdMsg")));
            Assert.IsType<FrmThongBao>(screen.CurrentPage);
            string text = screen.Render();
            Assert.Contains("Vé của bạn đã được xác nhận", text);
            // The attachment list is the last list on the page whose first row has a File_name
            // key.
            var attachment = Phone.Run(() => Screen.Descendants(screen.CurrentPage).OfType<RenrelorListView>().Last(l => l.DisplayItems.Count > 0 && l.DisplayItems[0] is RenrelorDataRow r && r.ContainsKey("File_name")));
            string saved = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "WelbeNix", "the-le.txt");
            // Deleting any earlier copy means the read below only passes if this tap saved the
            // file.
            if (System.IO.File.Exists(saved)) System.IO.File.Delete(saved);
            screen.TapItem(attachment, r => (string)r["File_name"] == "the-le.txt");
            Assert.StartsWith("Thể lệ", System.IO.File.ReadAllText(saved));
        }

        [Fact]
        public void ADatePickedOnTheHomePageGoesIntoTheSearchAndAReturnBeforeTheDepartureIsRefused()
        {
            var (screen, _, _) = Home();
            // The departure is ten days ahead, so the return date picked later, five days before
            // it, falls before the departure.
            System.DateTime departure = System.DateTime.Today.AddDays(10);
            // The date field shows today's date as dd/MM/yyyy until a date is picked.
            screen.TapOn(System.DateTime.Today.ToString("dd/MM/yyyy"));
            // The pick command takes the calendar's number in the open popup and a date as
            // yyyy-MM-dd.
            screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " " + departure.ToString("yyyy-MM-dd"));
            screen.PickDaNangToHue();
            screen.TapOn("Tìm chuyến");
            // The search page's parameter carries the departure as #yyyyMMdd#, so 2024-03-15
            // appears as "#20240315#".
            Assert.Contains("#" + departure.ToString("yyyyMMdd") + "#", Assert.IsAssignableFrom<RenrelorForm>(screen.CurrentPage).strParameter);
            screen.Execute("back");
            screen.TapOn("Khứ hồi");
            screen.TapOn(System.DateTime.Today.ToString("dd/MM/yyyy")); // the return date
            screen.Execute("pick " + screen.NumberOf("] calendar", inPopup: true) + " " + departure.AddDays(-5).ToString("yyyy-MM-dd"));
            screen.TapOn("Tìm chuyến");
            // The expected alert says the return date must be on or after the departure date.
            Assert.Equal("Ngày về phải lớn hơn hoặc bằng ngày đi", screen.Alert());
        }

        [Fact]
        public void APromotionShowsItsTermsAndItsDetailsPage()
        {
            var (screen, _, home) = Home();
            screen.TapItem(home.Named<RenrelorListView>("lsDataKM"), r => (string)r["StrParameter"] == "KM01");
            var promotion = Assert.IsType<FrmCTKhuyenMai>(screen.CurrentPage);
            // The promotion page's own lsDataKM shows two items, its terms.
            Assert.Equal(2, promotion.Named<RenrelorListView>("lsDataKM").DisplayItems.Count);
            screen.Act(() => Screen.Tap(promotion.Named<RenrelorLabel>("cmdChiTiet")));
            // cmdChiTiet opens a popup whose single WebView points at the introduction page.
            var web = Phone.Run(() => Screen.Descendants(SfPopupLayout.OpenPopups.Last().ShownContent).OfType<WebView>().Single());
            Assert.EndsWith("/files/gioi-thieu.html", ((UrlWebViewSource)web.Source).Url);
            screen.Execute("back");
        }
    }
}
