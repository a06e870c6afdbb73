/*
 * Covers four flows. The charter request form adds vehicles and sends them. The goods-sending
 * form's type, sizes and weights give a quote, and its places can be swapped. The parcels tab has
 * search, history filters and a date filter. An order's detail page can be cancelled with a reason
 * or rated. Each test starts a signed-in app. Controls are reached either by their rendered line
 * through TapOn, or by name through Named and then driven with Screen.Tap, Type or Pick inside
 * Act, which lets the app settle afterwards.
 */
using System.Linq;
using framewordv2;
using framewordv2.View.ContentView.HangHoa;
using ObneVan.Host;
using Syncfusion.XForms.Pickers;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class ParcelTests
    {
        [Fact]
        public void ACharterRequestCarriesItsVehicles()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Thuê xe hợp đồng");
            screen.TapOn("Thêm xe");
            Assert.Contains("button: Lưu (off)", screen.Render());
            // The add-vehicle popup's two lookup buttons are taken from the top popup's content in
            // order: the first picks the make, the second the model; Lưu starts off.
            var lookups = Phone.Run(() => Screen.Descendants(Syncfusion.XForms.PopupLayout.SfPopupLayout.OpenPopups.Last().ShownContent).OfType<RenrelorButtonLookup>().ToList());
            screen.Act(() => Screen.Tap(lookups[0]));
            screen.TapOn("item: Hyundai");
            screen.Act(() => Screen.Tap(lookups[1]));
            screen.TapOn("item: Universe 45 chỗ");
            screen.TapOn("button: Lưu");
            Assert.Contains("item: Hyundai | Universe 45 chỗ", screen.Render());
            screen.TapOn("Gửi yêu cầu");
            Assert.Contains("ĐÃ GỬI YÊU CẦU THUÊ XE.", screen.Render());
            screen.TapOn("Đóng");
            // After the confirmation closes, the added vehicle is gone from the form.
            Assert.DoesNotContain("item: Hyundai | Universe 45 chỗ", screen.Render()); // the form starts afresh
        }

        [Fact]
        public void TheGoodsTypeTurnsTheSizeFieldsOnOrOffAndTheSizesGiveAQuote()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Gửi hàng");
            screen.Execute("back");
            // The page captured after going back is the form whose named fields the rest of the
            // test drives.
            var page = screen.CurrentPage;
            var type = page.Named<RenrelorButtonLookup>("Ma_LoaiHH");
            screen.Act(() => Screen.Tap(type));
            screen.TapOn("item: Tài liệu");
            // "Tài liệu" disables Chieu_Dai; after switching to "Hàng hóa" the field is looked up
            // again and must be enabled.
            Assert.False(page.Named<RenrelorNumeric>("Chieu_Dai").IsEnabled);
            screen.Act(() => Screen.Tap(type));
            screen.TapOn("item: Hàng hóa");
            var length = page.Named<RenrelorNumeric>("Chieu_Dai");
            Assert.True(length.IsEnabled);
            // Filled top to bottom: the actual weight, left last, is quoted too.
            screen.Act(() => Screen.Pick(length, "30"));
            screen.Act(() => Screen.Pick(page.Named<RenrelorNumeric>("Khoi_luong"), "4"));
            screen.Act(() => Screen.Pick(page.Named<RenrelorNumeric>("Khoi_luong_Thuc"), "7"));
            Assert.Equal("105,000 đ", page.Named<RenrelorLabel>("Gia_Cuoc").Text); // 7 kg, the greater weight
            // Swapped places are sent the way round that the labels then show.
            screen.TapOn("Điểm gửi hàng");
            // Each place is typed into element 2 of the place chooser and then picked; cmdDoiChieu
            // swaps the two, so txtdiemgui shows Huế.
            screen.Execute("type 2 Đà");
            screen.TapOn("item: Đà Nẵng");
            screen.TapOn("Điểm nhận hàng");
            screen.Execute("type 2 Huế");
            screen.TapOn("item: Huế");
            screen.Act(() => Screen.Tap(page.Named<RenrelorIcon>("cmdDoiChieu")));
            Assert.Equal("Huế", page.Named<RenrelorLabel>("txtdiemgui").Text);
            screen.TapOn("Tính cước");
            Assert.Contains("ĐÃ GỬI YÊU CẦU GỬI HÀNG.", screen.Render());
        }

        [Fact]
        public void OrdersAreSearchedAndTheHistoryShowsSentReceivedOrCashOnDeliveryOrders()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("tab Hàng hóa");
            var parcels = Assert.IsType<cvHangHoa>(screen.CurrentPage.Named<Xamarin.Forms.ContentView>("stackMessage").Content);
            var sent = parcels.Named<RenrelorListView>("listHHGui");
            // A lower-case search still finds DH0002 alone; the search is cleared before moving to
            // history tab 2.
            screen.Act(() => Screen.Type(parcels.Named<RenrelorEntry>("txtSearchGui"), "dh0002"));
            Assert.Equal("DH0002", ((RenrelorDataRow)Assert.Single(sent.DisplayItems))["Ma_DH"]);
            screen.Act(() => Screen.Type(parcels.Named<RenrelorEntry>("txtSearchGui"), ""));
            screen.Act(() => Screen.Tap(parcels.Named<SfTabView>("TableMain"), "tab", 2));
            var history = parcels.Named<RenrelorListView>("listLS");
            Assert.Equal("DH0901", ((RenrelorDataRow)Assert.Single(history.DisplayItems))["Ma_DH"]);
            // Each filter change leaves one history row: frmNhan gives DH0902, and isCheck then
            // gives DH0901.
            screen.Act(() => Screen.Tap(parcels.Named<RenrelorFram>("frmNhan")));
            Assert.Equal("DH0902", ((RenrelorDataRow)Assert.Single(history.DisplayItems))["Ma_DH"]);
            screen.Act(() => Screen.Tap(parcels.Named<RenrelorCheckBox>("isCheck")));
            Assert.Equal("DH0901", ((RenrelorDataRow)Assert.Single(history.DisplayItems))["Ma_DH"]);
            // From 3 November on, only DH0902 is left, and it stays so with COD turned on and off.
            screen.TapOn("Lọc");
            // The first SfDatePicker in the filter popup sets the start date; after the search,
            // isCheck is toggled twice and DH0901 must still be gone.
            var from = Phone.Run(() => Screen.Descendants(SfPopupLayout.OpenPopups.Last().ShownContent).OfType<SfDatePicker>().First());
            screen.Act(() => Screen.Pick(from, "2026-11-03"));
            screen.TapOn("button: Tìm kiếm");
            screen.Act(() => Screen.Tap(parcels.Named<RenrelorCheckBox>("isCheck")));
            screen.Act(() => Screen.Tap(parcels.Named<RenrelorCheckBox>("isCheck")));
            Assert.DoesNotContain("DH0901", screen.Render());
        }

        [Fact]
        public void AnOrderShowsItsStepsAndIsCancelledWithAReasonOrRated()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("tab Hàng hóa");
            screen.TapOn("item: DH0002");
            Assert.Contains("step (NotStarted): Đã nhận hàng", screen.Render()); // waiting to be picked up
            screen.TapOn("Hủy đơn hàng");
            screen.TapOn("Chọn lý do hủy");
            screen.TapOn("item: Sai thông tin người nhận");
            screen.Execute("type " + screen.NumberOf("field \"Nhập nội dung diễn giải\"") + " Gửi lại đơn #3");
            // Console output is captured while confirming so the sent request text can be checked;
            // the original writer is restored in finally even if the tap throws.
            var sent = new System.IO.StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(sent);
            try { screen.TapOn("Xác nhận"); }
            finally { System.Console.SetOut(console); }
            Assert.Contains("ĐÃ HỦY ĐƠN HÀNG.", screen.Render());
            Assert.Contains("#Gửi lại đơn CHAR(35)CHAR(35)3#DV01#", sent.ToString()); // the note's '#' escaped, the fields in place

            // A fresh start opens DH0001, whose detail page offers a rating.
            screen = Phone.StartSignedIn();
            screen.TapOn("tab Hàng hóa");
            screen.TapOn("item: DH0001");
            screen.TapOn("Đánh giá");
            screen.TapOn("rating");
            screen.Execute("pick 3 5");
            screen.TapOn("Gửi đánh giá");
            Assert.Contains("CẢM ƠN BẠN ĐÃ ĐÁNH GIÁ.", screen.Render());
        }
    }
}
