/*
 * Builds a filter popup from two tables: each group row in dtNhomLoc is paired with the option
 * rows of dtdlLoc sharing its Ma_Nhom_Filter, and the pairs feed the list. Tapping an option makes
 * it the single chosen row in its group by rewriting Is_Chon and backColor on the shared rows.
 * isSaveOk starts false and only the save button sets it before closing, so the caller can tell a
 * save from a plain close. lotrinhdata separately wraps one row of a route table to supply its
 * position, connector visibility, dash pattern and text color.
 */
using framewordv2;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace mobiapv2.View.Customer.ChonXe.ContenView
{
    public class lotrinhdata
    {
        public RenrelorDataTable dtLotring;
        public RenrelorDataRow drLotring { get; set; }

        public bool isShowLine
        {
            get
            {
                // The connector shows for every row but the last, e.g. with three rows the row at
                // index 2 gets false.
                return !(dtLotring.IndexOf(drLotring) == dtLotring.Count - 1);
            }
        }

        public int index
        {
            get
            {
                return dtLotring.IndexOf(drLotring);
            }
        }

        public DoubleCollection StrokeDashArray
        {
            get
            {
                // "1" gives a 0,0 pattern; any other value gives 3-unit dashes with 3-unit gaps.
                if (drLotring["is_di"].ToString() == "1")
                {
                    DoubleCollection dc = new DoubleCollection();
                    dc.Add(0);
                    dc.Add(0);
                    return dc;
                }
                else
                {
                    DoubleCollection dc = new DoubleCollection();
                    dc.Add(3);
                    dc.Add(3);
                    return dc;
                }

            }
        }

        public string strtextcolor
        {
            get
            {
                // Only "0" gets the secondary color, so any other value, not just "1", uses the
                // main color.
                if (drLotring["is_di"].ToString() == "0")
                {
                    return renrelorDefault.textColorPhu;
                }
                return renrelorDefault.textColorChinh;
            }
        }
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvFillterLotrinh : RenrelorContentView
    {
        public RenrelorDataTable dtNhomLoc;
        public RenrelorDataTable dtdlLoc;
        List<datafillterLotrinh> datafillterLotrinhs = new List<datafillterLotrinh>();
        public cvFillterLotrinh()
        {
            InitializeComponent();
            this.isSaveOk = false;
        }
        /// <summary>
        /// dtNhomLoc and dtdlLoc must be assigned before this runs.
        /// </summary>
        public override void V_LoadData()
        {
            base.V_LoadData();
            foreach (RenrelorDataRow dr in this.dtNhomLoc)
            {
                datafillterLotrinh df = new datafillterLotrinh() { dr = dr };
                df.V_UpdateData(this.dtdlLoc);
                this.datafillterLotrinhs.Add(df);
            }
            this.lsDataFillter.ItemsSource = this.datafillterLotrinhs;
        }

        private void V_CLose(RenrelorLabel sender, EventArgs e)
        {
            this.thisParent.Close();
        }

        private void RenrelorListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Non-record items such as headers are ignored.
            if (e.ItemType!= Syncfusion.ListView.XForms.ItemType.Record)
            {
                return;
            }
            RenrelorDataRow dr = (RenrelorDataRow)e.ItemData;
            // The whole group, the tapped row included, is reset first, so the marks set
            // afterwards survive.
            foreach (RenrelorDataRow drloc in this.dtdlLoc.Select("Ma_Nhom_Filter='" + dr["Ma_Nhom_Filter"].ToString() + "'"))
            {
                drloc["backColor"] = "white";
                drloc["Is_Chon"] = "0";
                drloc.RefreshData();
            }
            dr["Is_Chon"] = "1";
            dr["backColor"] = "#D75300";
            dr.RefreshData();
        }

        private void cmdSave_Clicked(object sender, EventArgs e)
        {
            this.isSaveOk = true;
            this.thisParent.Close();
        }
    }
    public class datafillterLotrinh
    {
        public RenrelorDataRow dr { get; set; }

        public RenrelorDataTable dtloc { get; set; }

        public void V_UpdateData(RenrelorDataTable _dtLoc)
        {
            // A fresh table per call replaces earlier results instead of adding to them.
            dtloc = new RenrelorDataTable();
            foreach(RenrelorDataRow _drFil in _dtLoc.Select("Ma_Nhom_Filter='" + dr["Ma_Nhom_Filter"].ToString() + "'"))
            {
                this.dtloc.Add(_drFil);
            }
        }
        

    }
}
