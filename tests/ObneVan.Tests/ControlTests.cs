/*
 * Tests for three of the app's custom controls: a grouped and sorted list, a date calendar with
 * lunar dates, and a lookup button. Each control is built in code inside Phone.Run, which hands
 * back the body's return value, and is driven with Screen.Tap. Table supplies the rows for the
 * list and lookup tests. The lookup test reads SfPopupLayout.OpenPopups before and after to check
 * that choosing a row closes the popup it opened.
 */
using System.Linq;
using framewordv2;
using ObneVan.Host;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Builds a table whose rows have the keys Ma, Nhom and Ten, one row per tuple. itemtemp is
        /// set from dt[0], so a caller must pass at least one row.
        /// </summary>
        static RenrelorDataTable Table(params (string ma, string nhom, string ten)[] rows)
        {
            var dt = new RenrelorDataTable();
            foreach (var (ma, nhom, ten) in rows)
                dt.Add(new RenrelorDataRow { ["Ma"] = ma, ["Nhom"] = nhom, ["Ten"] = ten });
            dt.itemtemp = dt[0].Clone();
            return dt;
        }

        [Fact]
        public void ListViewGroupsAndSortsRowsAsTheTableSaysAndRaisesTheTapWithTheRow()
        {
            Phone.Run(() =>
            {
                var dt = Table(("1", "Bắc", "Huế"), ("2", "Nam", "Cà Mau"), ("3", "Bắc", "Hà Nội"), ("4", "Nam", "Bến Tre"));
                // Grouping and sorting go by the column names set here, while the descriptors
                // below name valuegroup and valuekeySort.
                dt.columngroup = "Nhom";
                dt.columnsort = "Ten";
                var list = new RenrelorListView();
                list.DataSource.GroupDescriptors.Add(new GroupDescriptor { PropertyName = "valuegroup" });
                list.DataSource.SortDescriptors.Add(new SortDescriptor { PropertyName = "valuekeySort", Direction = ListSortDirection.Ascending });
                list.ItemTemplate = new DataTemplate(() => new Label().V_SetBinding(Label.TextProperty, "[Ma]"));
                list.GroupHeaderTemplate = new DataTemplate(() => new ViewCell { View = new Label().V_SetBinding(Label.TextProperty, "Key") });
                list.ItemsSource = dt;

                // The test pins Nam ahead of Bắc. Within each group rows sort by Ten: Bến Tre
                // before Cà Mau gives 4, 2, and Hà Nội before Huế gives 3, 1.
                Assert.Equal(new object[] { "Nam", "Bắc" }, list.Groups.Select(g => g.Key));
                Assert.Equal(new[] { "4", "2", "3", "1" }, list.DisplayItems.Cast<RenrelorDataRow>().Select(r => (string)r["Ma"]));
                // Children list each group header followed by its rows, so Children[4] is the
                // label for Ma "3".
                Assert.Equal(new[] { "Nam", "4", "2", "Bắc", "3", "1" }, list.Children.Cast<Label>().Select(l => l.Text));

                object tapped = null;
                list.ItemTapped += (s, e) => tapped = e.ItemData;
                // Row Ma "3" was the third row added, which is why the event must carry dt[2].
                Screen.Tap(list.Children[4], "item", list);
                Assert.Same(dt[2], tapped);
                return 0;
            });
        }

        [Fact]
        public void CalendarShowsTheLunarDateUnderEachDay()
        {
            var cells = Phone.Run(() =>
            {
                var calendar = new RenrelorDateCalendar();
                // Tapping the calendar's first label opens the popup, and the newest entry in
                // OpenPopups holds the SfCalendar.
                Screen.Tap(calendar.Children.OfType<RenrelorLabel>().First());
                var shown = (SfCalendar)SfPopupLayout.OpenPopups.Last().ShownContent;
                var feb = shown.LoadMonth(2024, 2);
                var sep = shown.LoadMonth(2024, 9);
                // Closes the popup so the open-popup list is left as it was found.
                SfPopupLayout.OpenPopups.Last().IsOpen = false;
                // The index into a loaded month is the day minus one, so feb[9] is 10 Feb and
                // sep[16] is 17 Sep.
                return new[] { feb[9], sep[16] };
            });
            // The lunar text is the last child of the Grid inside each cell's Frame.
            string Lunar(MonthCellLoadedEventArgs cell) => ((Label)((Grid)((Frame)cell.View).Content).Children.Last()).Text;
            Assert.Equal("1/1", Lunar(cells[0]));   // 10 Feb 2024: the lunar new year
            Assert.Equal("15", Lunar(cells[1]));    // 17 Sep 2024: the 15th of the 8th month
        }

        [Fact]
        public void LookupButtonTakesValueAndTextFromTheChosenRow()
        {
            // The popup count before the tap is the baseline for the final assert.
            int open = Phone.Run(() => SfPopupLayout.OpenPopups.Count);
            var button = Phone.Run(() =>
            {
                // Field_Name picks the column that becomes Value and Field_Display the column that
                // becomes Text.
                var b = new RenrelorButtonLookup { Field_Name = "Ma", Field_Display = "Ten", DtLookup = Table(("+84", "", "Việt Nam"), ("+1", "", "Hoa Kỳ")) };
                b.Tap();
                return b;
            });
            Phone.Run(() =>
            {
                var list = Screen.Descendants(SfPopupLayout.OpenPopups.Last().ShownContent).OfType<RenrelorListView>().Single();
                // No grouping is set, so Children[1] is the second row, "+1".
                Screen.Tap(list.Children[1], "item", list);
                return 0;
            });
            Assert.Equal("+1", button.Value);
            Assert.Equal("Hoa Kỳ", button.Text);
            Assert.Equal(open, SfPopupLayout.OpenPopups.Count);
        }
    }
}
