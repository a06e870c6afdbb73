/*
 * Drives the signed-in app through its report folder, its list and the record menu by tapping
 * rendered labels and numbered controls, then checks the rendered text, the current page's type
 * name, alerts and state kept by ServerApp. Each test begins its own session with
 * Phone.StartSignedIn. "back" leaves a page or popup so the next step starts from the screen
 * before it. Numbered commands such as "tap 3", "hold N" or "pick N value" address a control by
 * the number NumberOf finds for a label in the rendered screen.
 */
extern alias server;
using ObneVan.Host;
using server::ObneVan.Server;
using Xunit;

namespace ObneVan.Tests
{
    public class ReportTests
    {
        [Fact]
        public void AReportFolderOpensItsReportsAndAReportRunsFromItsFilterIntoTheGridThatItsSearchNarrows()
        {
            // Both ways into the ticket reports are checked first, the folder's item and the
            // category bar, before a report is run and its grid searched.
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Báo cáo");
            // The folder's page is identified only by its type name, SmReport.
            Assert.Equal("SmReport", screen.CurrentPage.GetType().Name);
            screen.TapOn("item: Báo cáo vé");
            Assert.Contains("item: Vé hủy theo ngày", screen.Render());
            screen.Execute("back");
            screen.TapOn("item: Vé"); // the category bar
            Assert.Contains("item: Vé bán theo ngày", screen.Render());
            screen.Execute("back");
            screen.TapOn("item: Doanh thu theo tuyến");
            // The revenue-by-route report opens on its filter page, and confirming there runs it.
            Assert.Contains("Điều kiện lọc", screen.Render());
            screen.TapOn("Xác nhận");
            string grid = screen.Render();
            // The grid shows its three-column header and a total line of 200 tickets and
            // 30,000,000 in revenue.
            Assert.Contains("grid (3 rows): Tuyến | Số vé | Doanh thu", grid);
            Assert.Contains("Tổng cộng | 200 | 30,000,000", grid);
            screen.Execute("tap 3"); // the bar's filter icon: the report runs again
            // Confirming the filter popup again returns the same three-row grid, so a rerun does
            // not pile rows onto the earlier result.
            screen.TapOn("button: Xác nhận", inPopup: true);
            Assert.Contains("grid (3 rows): Tuyến | Số vé | Doanh thu\n", screen.Render());
            screen.Execute("tap 4"); // the bar's search icon
            // The search field's number is looked up by its label, and typing "huế" leaves the
            // grid with one row.
            screen.Execute("type " + screen.NumberOf("field (Tìm kiếm)") + " huế");
            Assert.Contains("grid (1 rows)", screen.Render());
        }

        [Fact]
        public void AReportWithItsRequiredFilterEmptyWarnsAndItsRowsRunOverTwoPages()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Báo cáo");
            screen.TapOn("item: Báo cáo vé");
            screen.TapOn("item: Vé bán theo ngày");
            // Confirming with no route chosen produces the alert checked next instead of a result.
            screen.TapOn("button: Xác nhận", inPopup: true);
            Assert.Equal("Chọn tuyến trước khi xem báo cáo/Choose a route first", screen.Alert());
            // The report is closed and opened afresh, so the second try starts from an empty
            // filter again.
            screen.Execute("back");
            screen.TapOn("item: Vé bán theo ngày");
            // The route picker's button has an empty label, so it is matched as "button: " inside
            // the popup.
            screen.TapOn("button: ", inPopup: true);
            screen.TapOn("item: Đà Nẵng - Huế", inPopup: true);
            screen.TapOn("button: Xác nhận", inPopup: true);
            Assert.Contains("grid (7 rows): Ngày | Số vé", screen.Render()); // the days of December the data holds
            screen.Execute("tap 3"); // the bar's filter icon
            // The start date control is found by its current value, 2026-12-01, and moved back to
            // 2026-07-01 to widen the range.
            screen.Execute("pick " + screen.NumberOf("date 2026-12-01", inPopup: true) + " 2026-07-01");
            screen.TapOn("button: Xác nhận", inPopup: true);
            // With 150 rows the result spans two pages, and a pager reading "page 1 of 2" appears.
            Assert.Contains("grid (150 rows): Ngày | Số vé", screen.Render());
            // Page 2 holds the remaining 10 rows, and a late-November date among them shows that
            // the widened range took effect.
            screen.Execute("pick " + screen.NumberOf("pager: page 1 of 2") + " 2");
            string shown = screen.Render();
            Assert.Contains("grid (10 rows)", shown);
            Assert.Contains("28/11/2026", shown);
        }

        [Fact]
        public void AListFiltersByItsTabsAndARecordsMenuShowsItsHistoryAndADashboard()
        {
            var screen = Phone.StartSignedIn();
            // The list opens on its all-records tab, with DC0002 present.
            screen.TapOn("item: Danh sách");
            Assert.Contains("item: DC0002", screen.Render());
            // The unpaid tab hides DC0002, and the all tab brings it back before a record is held.
            screen.TapOn("item: Chưa thanh toán");
            Assert.DoesNotContain("item: DC0002", screen.Render());
            screen.TapOn("item: Tất cả");
            // "hold" long-presses the numbered item, which opens the record's popup menu.
            screen.Execute("hold " + screen.NumberOf("item: DC0001"));
            screen.TapOn("item: Lịch sử", inPopup: true);
            // The history entry for DC0001 first raises an alert that carries the record code,
            // then lists the record's seat change.
            Assert.Equal("CP_MobiSysHistory#####DC0001", screen.Alert());
            Assert.Contains("item: Sửa | Đổi ghế A02", screen.Render());
            screen.Execute("back");
            screen.Execute("hold " + screen.NumberOf("item: DC0002"));
            screen.TapOn("item: Lịch sử", inPopup: true);
            // For DC0002 the history entry asks a question first, and "yes" answers it before the
            // payment-method edit is shown.
            screen.Execute("yes");
            Assert.Contains("item: Sửa | Thanh toán chuyển khoản", screen.Render());
            screen.Execute("back");
            screen.Execute("hold " + screen.NumberOf("item: DC0001"));
            // The dashboard's revenue item reaches the same SmReport page as the report folder.
            screen.TapOn("item: Bảng điều khiển", inPopup: true);
            screen.TapOn("item: Báo cáo doanh thu");
            Assert.Equal("SmReport", screen.CurrentPage.GetType().Name);
        }
    
        [Fact]
        public void ARecordTakesANoteChangesItsPostAndPrintsFromItsMenu()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Danh sách");
            // The hold command is kept because the same record's menu is reopened several times
            // below.
            string hold = "hold " + screen.NumberOf("item: DC0001");
            screen.Execute(hold);
            screen.TapOn("item: Ghi chú", inPopup: true);
            screen.Execute("type " + screen.NumberOf("field (Ghi chú)") + " Gọi lại bàn #2 lúc 9 giờ");
            // Saving adds the note as an item dated today in dd/MM/yyyy form.
            screen.TapOn("button: Lưu");
            Assert.Contains("item: Gọi lại bàn #2 lúc 9 giờ | " + System.DateTime.Now.ToString("dd/MM/yyyy"), screen.Render()); // dated when saved
            string saved = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "WelbeNix", "ve-DC0001.txt");
            // Any earlier copy is deleted first, so the read below can only pass if this tap
            // writes the file.
            if (System.IO.File.Exists(saved)) System.IO.File.Delete(saved);
            screen.TapOn("item: ve-DC0001.txt");
            Assert.StartsWith("Đặt chỗ DC0001", System.IO.File.ReadAllText(saved));
            // OBNEVAN_PHOTO names the picture the attach action takes, and it is cleared in
            // finally so later taps and tests do not pick it up.
            System.Environment.SetEnvironmentVariable("OBNEVAN_PHOTO", System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "files", "avatar.png"));
            try { screen.TapOn("Đính kèm"); }
            finally { System.Environment.SetEnvironmentVariable("OBNEVAN_PHOTO", null); }
            Assert.Contains("item: avatar.png", screen.Render());
            var shown = new System.IO.StringWriter();
            var console = System.Console.Out;
            // Console output is captured only around the tap on the attachment and restored in
            // finally, so the "[launcher]" line with the file's full path can be checked.
            System.Console.SetOut(shown);
            try { screen.TapOn("item: avatar.png"); }
            finally { System.Console.SetOut(console); }
            Assert.Contains("[launcher] " + System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "files", "avatar.png"), shown.ToString());
            screen.Execute("back");
            screen.Execute(hold);
            screen.TapOn("item: Đổi trạng thái", inPopup: true);
            // Ticking the confirmed state and saving puts "Đã xác nhận" in DC0001's list line.
            screen.TapOn("[ ] Đã xác nhận");
            screen.TapOn("button: Lưu");
            Assert.Contains("item: DC0001 | Đà Nẵng - Huế | Đã xác nhận", screen.Render());
            screen.Execute(hold);
            screen.TapOn("item: In phiếu", inPopup: true);
            // Closing the print popup by its icon leaves no preview button on screen.
            screen.TapOn("(icon)", inPopup: true);
            Assert.DoesNotContain("Xem bản in", screen.Render());
            screen.Execute(hold);
            screen.TapOn("item: In phiếu", inPopup: true);
            // With the booking slip ticked, the preview opens the PDF page with one page.
            screen.TapOn("[ ] Phiếu đặt chỗ");
            screen.TapOn("Xem bản in");
            Assert.Equal("RenrelorFrmViewPDF", screen.CurrentPage.GetType().Name);
            Assert.Contains("pdf: 1 page(s)", screen.Render());
        }

        [Fact]
        public void ARecordConfirmedFromItsMenuLeavesTheList()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Danh sách");
            screen.Execute("hold " + screen.NumberOf("item: DC0001"));
            // Confirming from the menu drops DC0001 from the list, while DC0002 stays.
            screen.TapOn("item: Xác nhận", inPopup: true);
            Assert.DoesNotContain("item: DC0001", screen.Render());
            Assert.Contains("item: DC0002", screen.Render());
        }

        [Fact]
        public void ARecordsMenuSendsItsMailThroughTheMailServer()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Danh sách");
            screen.Execute("hold " + screen.NumberOf("item: DC0001"));
            screen.TapOn("item: Gửi email", inPopup: true);
            // Sending raises the success alert, and ServerApp.Mails must then hold a mail whose
            // text has both the expected To and Cc headers.
            screen.TapOn("Gửi", inPopup: true);
            Assert.Equal("Email gửi thành công/Send email successfully", screen.Alert());
            Assert.Contains(ServerApp.Mails, mail => mail.Contains("To: an@example.com") && mail.Contains("Cc: ketoan@bus-operator.example"));
        }

        [Fact]
        public void AListSwitchesBetweenListAndGridSearchesFiltersThroughALookupAddsAndOpensARecord()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Danh sách");
            // The page is cast to RenrelorList so its search box can be set directly.
            var list = (framewordv2.View.RenrelorList)screen.CurrentPage;
            Assert.Contains("list (2 items, 2 columns)", screen.Render());
            // Tapping "List" leaves the two-column grid layout.
            screen.TapOn("List");
            Assert.DoesNotContain("2 columns", screen.Render());
            // The search text is set inside screen.Act rather than typed, and the term DC0002
            // hides DC0001.
            screen.Act(() => list.txtsearch.Text = "DC0002");
            Assert.DoesNotContain("item: DC0001", screen.Render());
            // The search is cleared so the filter below is judged on the whole list.
            screen.Act(() => list.txtsearch.Text = "");
            screen.Execute("tap 3"); // the bar's filter icon
            screen.TapOn("button: ", inPopup: true);
            // The unpaid-bookings choice in the filter's lookup keeps DC0001 and drops DC0002.
            screen.TapOn("item: Đặt chỗ chưa thanh toán", inPopup: true);
            screen.TapOn("button: Xác nhận", inPopup: true);
            string shown = screen.Render();
            Assert.Contains("item: DC0001", shown);
            Assert.DoesNotContain("item: DC0002", shown);
            // "Thêm mới" opens a LoTrinh page, and after going back, tapping a record opens its
            // FrmCTVe detail page.
            screen.TapOn("button: Thêm mới");
            Assert.Equal("LoTrinh", screen.CurrentPage.GetType().Name);
            screen.Execute("back");
            screen.TapOn("item: DC0001");
            Assert.Equal("FrmCTVe", screen.CurrentPage.GetType().Name);
        }

        [Fact]
        public void AListInLookupModeKeepsOneCheckedRecordAndClosesOnConfirm()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Xử lý");
            // Two records are tapped one after the other, and only the last stays checked, so the
            // lookup keeps a single choice.
            screen.TapOn("item: Chọn: False | DC0001");
            screen.TapOn("item: Chọn: False | DC0002");
            string shown = screen.Render();
            Assert.Contains("Chọn: False | DC0001", shown);
            Assert.Contains("Chọn: True | DC0002", shown);
            // The page is kept here because confirming makes the main page current, while the
            // chosen row stays readable from ReturnDatatable.
            var lookup = Assert.IsType<framewordv2.View.RenrelorListExecute>(screen.CurrentPage);
            screen.TapOn("button: Xác nhận");
            Assert.Equal("RenrelorFrmMain", screen.CurrentPage.GetType().Name);
            Assert.Equal("DC0002", Assert.Single(lookup.ReturnDatatable)["Ma_Dat_Cho"]);
        }

        [Fact]
        public void TheRecordMenuOpensAPageAndDashboardsWithTheirChartsListsAndFigures()
        {
            var screen = Phone.StartSignedIn();
            screen.TapOn("item: Danh sách");
            string hold = "hold " + screen.NumberOf("item: DC0001");
            // Each pair names a menu entry and text its page must render, and for "Quản trị" that
            // text is a permission message rather than content.
            foreach (var (entry, shown) in new[]
            {
                ("Chi tiết vé", "item: Mã vé | VE0001"),
                ("Tài chính", "chart RenrelorPieSeries Số dư: xSeries=Tiền mặt, ySeries=120000000"),
                ("Kinh doanh", "Chưa giao"),
                ("Dịch vụ", "item: 43B-123.45 | 08:00 | Nguyễn Văn An"),
                ("Màn hình tổng hợp", "item: DC0001 | Đà Nẵng - Huế | 300,000"),
                ("Quản trị", "Chức năng này bạn chưa được phân quyền"),
                ("Chăm sóc khách hàng", "Danh sách khách đặt chỗ"),
                ("Tổng hợp", "Báo cáo tổng hợp"),
            })
            {
                // The menu is reopened for every entry because "back" closes the page the last
                // entry led to.
                screen.Execute(hold);
                screen.TapOn("item: " + entry, inPopup: true);
                Assert.Contains(shown, screen.Render());
                screen.Execute("back");
            }
        }
    }
}
