/*
 * Gathers the rows of a table whose Stt_Rec matches one chosen row and reports whether any were
 * found.
 */
using System;
using System.Linq;

namespace framewordv2.ContenView
{
    public class DataNoti
    {
        public RenrelorDataRow dtdataItem { get; set; }

        public RenrelorDataTable Data { get; set; }

        /// <summary>
        /// Data is only assigned in BindingData, so call that first.
        /// </summary>
        public bool isShow
        {
            get
            {
                if (Data.Count <= 0)
                    return false;
                return true;
            }
        }

        public void BindingData(RenrelorDataTable dt)
        {
            Data = new RenrelorDataTable();
            // dtdataItem must be set beforehand; a null Stt_rec value yields the filter
            // Stt_Rec=''.
            foreach (RenrelorDataRow rows in dt.Select("Stt_Rec='" + dtdataItem["Stt_rec"]?.ToString() + "'"))
            {
                Data.Add(rows);
            }
        }
    }
}
