/*
 * Keeps the rows of a table whose Stt_Rec matches that of dtdataItem; set dtdataItem before
 * calling BindingData, after which isShow tells whether any rows matched.
 */
using System;
namespace framewordv2.View.ContentView.TaiKhoan
{
    public class DataDSVeDanhGia
    {
        public RenrelorDataRow dtdataItem { get; set; }
        public RenrelorDataTable Data { get; set; }
        public bool isShow
        {
            get
            {
                if (Data.Count <= 0) return false;
                return true;
            }
        }
        public void BindingData(RenrelorDataTable dt) 
        {
            // A new table on each call, so binding again replaces the earlier rows rather than
            // adding to them.
            Data = new RenrelorDataTable();
            // Single quotes are doubled so the value stays one quoted literal, e.g. A'B becomes
            // 'A''B'.
            var rs = dt.Select("Stt_Rec = '" + dtdataItem["Stt_Rec"]?.ToString()?.Replace("'", "''") + "'");
            foreach (var item in rs)
            {
                Data.Add(item);
            }
        }
    }
}
