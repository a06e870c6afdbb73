/*
 * Shows the seat rows in dtGhe as a list, counts down each row's remaining seconds once per second
 * while any row still has time, and lets one row be chosen with a radio button. Saving copies the
 * chosen row's route, record, product and position values into public fields, sets isSaveOk and
 * closes the parent. dtGhe must be filled before V_Load is called.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.ThanhToan.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvGhepGhe : RenrelorContentView
    {
        public RenrelorDataTable dtGhe = new RenrelorDataTable();
        public RenrelorDataTable dtHanGio=new RenrelorDataTable();
        /// <summary>
        /// Holds the seconds of the row being processed during a timer tick.
        /// </summary>
        int timespan = 0;
        public string ID_LoTrinh="",Ma_Tuyen="",Stt_Rec="",Ma_SP="" ,ViTri="";

        /// <summary>
        /// Set to 1 once a timer has started, so later V_Load calls with rows do not start another
        /// one.
        /// </summary>
        int isload = 0;
        public cvGhepGhe()
        {
            InitializeComponent();
            V_AddHandle();
        }
        public void V_Load()
        {
            lsDataGhe.ItemsSource = dtGhe;
            // dtHanGio gets dtGhe's structure and acts as a marker during each tick for whether
            // any row still has time left.
            dtHanGio = dtGhe.Clone();
            if (dtGhe.Count > 0)
            {
                // Returning true keeps the timer ticking, and returning false stops it once no row
                // has time left.
                if(isload==0)Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                     {
                         dtHanGio.Clear();
                         foreach (RenrelorDataRow Item in dtGhe)
                         {
                             timespan = Convert.ToInt32(Item["So_Giay_CL"]);
                             // For example, a So_Giay_CL of 125 becomes 124 and is shown as
                             // "02:04".
                             timespan =timespan-1;
                             if (timespan > 0)
                             {
                                 Item["So_Giay_CL"] = timespan;
                                 Item["strSo_Giay_CL"] = TimeSpan.FromSeconds(timespan).ToString(@"mm\:ss");
                                 dtHanGio.Clear();
                                 dtHanGio.Add(Item);
                             }
                             else
                             {
                                 // When the time reaches zero, the row is marked expired and can
                                 // no longer be chosen.
                                 Item["strSo_Giay_CL"] = "Hết hiệu lực";
                                 Item["is_Chon"] = 0;
                                 Item["isEnable_Ve"] = 0;
                             }
                             // Pushes the changed values to the bound list item.
                             Item.RefreshData();
                         }
                         if (dtHanGio.Count > 0)
                         {
                             return true;
                         }
                         else
                         {
                             return false;
                         }
                     }
                 );
                isload = 1;
            }
        }

        void V_AddHandle()
        {
            iconClose.Clicked += V_Close;
            cmdSave.Clicked += V_Save;
        }

        private void V_Save(object sender, EventArgs e)
        {
            RenrelorDataTable dt = new RenrelorDataTable();
            // Only the first selected row is used. Nothing is saved when no row is selected.
            foreach (RenrelorDataRow ItemChon in dtGhe.Select("is_chon ='1'"))
            {
                dt.Add(ItemChon);
            }
            if (dt.Count == 0)
            {
                return;
            }
            // These fields and isSaveOk are set before thisParent.Close, so they hold the choice
            // once the dialog closes.
            ID_LoTrinh = dt.Rows(0)["ID_LoTrinh"].ToString();
            Ma_Tuyen = dt.Rows(0)["Ma_Tuyen"].ToString();
            Stt_Rec = dt.Rows(0)["Stt_Rec"].ToString();
            Ma_SP = dt.Rows(0)["Ma_SP"].ToString();
            ViTri = dt.Rows(0)["ViTri"].ToString();
            isSaveOk = true;
            thisParent.Close();
        }

        private void V_Checked(object sender, CheckedChangedEventArgs e)
        {
            // Unchecking events are ignored, and only the newly checked button acts.
            if (!e.Value)
                return;
            RenrelorDataRow row = (RenrelorDataRow)((RadioButton)sender).BindingContext;
            // Clears every row first so that only one row stays chosen.
            foreach (RenrelorDataRow Item in dtGhe)
            {
                Item["Is_chon"] = 0;
            }
            row["is_chon"] = 1;
            row.RefreshData();
        }

        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
