/*
 * Holds one item row and the rows of a table that share its Ma_Hang value; isShow reports whether
 * any matched.
 */
namespace framewordv2.View.ContentView.TaiKhoan.ContentView
{
    public class DataNoti
    {
        public RenrelorDataRow dtdataItem { get; set; }
        public RenrelorDataTable Data { get; set; }
        public bool isShow
        {
            get
            {
                if (Data.Count > 0) return true;
                else return false;
            }
        }
        public void BindingData(RenrelorDataTable dt)
        {
            // Each call replaces Data with a new table; isShow reads Data.Count, so BindingData
            // must run first.
            Data = new RenrelorDataTable();
            foreach (RenrelorDataRow dr in dt.Select("Ma_Hang='" + dtdataItem["Ma_Hang"]?.ToString() + "'"))
            {
                Data.Add(dr);
            }
        }
    }

}
