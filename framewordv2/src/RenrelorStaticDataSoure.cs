using System.Linq;

namespace framewordv2
{
    /// <summary>
    /// Rows of the default data (renrelorDefault.dsDataDefault) as an item source: the table that
    /// KeySoure names, ordered by the column that KeyOrder names, at most QC_Qty rows. It stays empty
    /// while the default data is not loaded or has no such table.
    /// </summary>
    public class RenrelorStaticDataSoure : RenrelorDataTable
    {
        string keySoure = "", keyOrder = "";
        int qc_Qty;
        public string KeySoure { get => keySoure; set { keySoure = value; V_Fill(); } }
        public string KeyOrder { get => keyOrder; set { keyOrder = value; V_Fill(); } }
        public int QC_Qty { get => qc_Qty; set { qc_Qty = value; V_Fill(); } }

        void V_Fill()
        {
            Clear();
            var data = renrelorDefault.dsDataDefault;
            if (data == null || string.IsNullOrEmpty(keySoure) || !data.ContainsKey(keySoure)) return;
            var rows = data.Tables(keySoure).Rows().AsEnumerable();
            if (!string.IsNullOrEmpty(keyOrder)) rows = rows.OrderBy(r => r.ContainsKey(keyOrder) ? r[keyOrder]?.ToString() : "");
            foreach (var row in rows.Take(qc_Qty))
                Add(row);
        }
    }
}
