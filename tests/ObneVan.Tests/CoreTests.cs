/*
 * Unit checks of the framework's data helpers, run without the app on screen. They cover the
 * compressed wire format, row filtering through RenrelorDataTable.Select and RenrelorDataView, XML
 * written from a row by RenrelorSmodb.ConvertdataToXm, and RenrelorDataRow.Clone. Tickets builds
 * the three-row table with columns Ma and Qty that the filtering test reads.
 */
using System;
using System.Linq;
using framewordv2;
using framewordv2.Module;
using Newtonsoft.Json;
using Xunit;

namespace ObneVan.Tests
{
    public class CoreTests
    {
        [Fact]
        public void CompressedPayloadRoundTripsNonAsciiText()
        {
            string json = JsonConvert.SerializeObject(new { FunctionName = "CP_MobiSysLogin_KH", strParametter = "Nguyễn Văn Ấn#Đà Nẵng" });
            string wire = RenrelorCompress.Compress(json);
            // The compressed text holds no double quote, so it can sit inside a JSON string
            // unescaped.
            Assert.DoesNotContain("\"", wire);
            // Compress serialises its argument once more, so the text comes back JSON-encoded twice.
            Assert.Equal(json, JsonConvert.DeserializeObject<string>(RenrelorCompress.Decompress(wire)));
        }

        static RenrelorDataTable Tickets()
        {
            var dt = new RenrelorDataTable();
            foreach (var (code, qty) in new[] { ("A", 1), ("B", 7), ("C", 9) })
                dt.Add(new RenrelorDataRow { ["Ma"] = code, ["Qty"] = qty });
            return dt;
        }

        [Fact]
        public void SelectFiltersRowsAndKeepsTheOriginalObjects()
        {
            var dt = Tickets();
            // Only B has Qty over 5 and Ma other than 'C' (C has 9 but is excluded), so one row is
            // left; it must be the very object dt[1], not a copy, while "1=1" keeps all three.
            var rows = dt.Select("Qty > 5 AND Ma <> 'C'");
            Assert.Same(dt[1], Assert.Single(rows));
            Assert.Equal(3, dt.Select("1=1").Count);
            Assert.Empty(new RenrelorDataView(new RenrelorDataTable()) { stringfilter = "Ma = 'A'" }.data); // an empty table has no columns to filter
        }

        [Fact]
        public void ConvertdataToXmWritesEachTypeAndHonoursColumnLists()
        {
            var row = new RenrelorDataRow
            {
                ["Ngay"] = new DateTime(2026, 3, 5),
                ["Tien"] = 1234.5,
                ["Sl"] = 2,
                ["Chon"] = true,
                ["Ghi_chu"] = "a#b<c>",
            };
            var smodb = new RenrelorSmodb();
            // The tag is upper-cased, the date written as yyyyMMdd, every number given four
            // decimals (the int 2 too), true written as 1, and text wrapped in CDATA with '#'
            // dropped while '<' and '>' stay.
            Assert.Equal("<VE><NGAY>20260305</NGAY><TIEN>1234.5000</TIEN><SL>2.0000</SL><CHON>1</CHON><GHI_CHU><![CDATA[ab<c>]]></GHI_CHU></VE>",
                smodb.ConvertdataToXm(row, "ve"));
            // The third argument names the only columns to write; the fourth names columns to
            // leave out, so just NGAY and TIEN remain.
            Assert.Equal("<VE><TIEN>1234.5000</TIEN></VE>", smodb.ConvertdataToXm(row, "ve", "tien"));
            Assert.Equal("<VE><NGAY>20260305</NGAY><TIEN>1234.5000</TIEN></VE>", smodb.ConvertdataToXm(row, "ve", null, "sl,chon,ghi_chu"));
        }

        [Fact]
        public void CloneKeepsTheColumnsAndTheirTypes()
        {
            var row = new RenrelorDataRow { ["Ngay"] = DateTime.Now, ["Sl"] = 3, ["So"] = 4L, ["Tien"] = 2.5, ["Ten"] = "x", ["Chon"] = true };
            var clone = row.Clone();
            Assert.Equal(row.Keys.ToArray(), clone.Keys.ToArray());
            Assert.All(row.Keys, k => Assert.Equal(row[k].GetType(), clone[k].GetType()));
            // Clone keeps each key and the type of each value but resets the values, giving 1
            // January 1900 for the date and 0 for the int.
            Assert.Equal(new DateTime(1900, 1, 1), clone["Ngay"]);
            Assert.Equal(0, clone["Sl"]);
        }
    }
}
