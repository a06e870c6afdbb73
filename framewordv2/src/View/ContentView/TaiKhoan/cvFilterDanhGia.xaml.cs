/*
 * Shows an evaluation-code picker whose options come from the dtFilterDG table, keeps the current
 * pick in ma_danh_gia, and closes its parent either after marking the result saved or without
 * doing so.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.SfBusyIndicator.XForms;
using Plugin.Media;
using Syncfusion.SfListView.XForms;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.TextInputLayout;

namespace framewordv2.View.ContentView.TaiKhoan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvFilterDanhGia : RenrelorContentView
    {
        /// <summary>
        /// Needs to be set before V_Load, which binds it as the lookup's data source.
        /// </summary>
        public RenrelorDataTable dtFilterDG;
        public string ma_danh_gia = "";

        public cvFilterDanhGia()
        {
            InitializeComponent();
            V_AddHandle();
        }

        public void V_Load()
        {
            // An empty code falls back to "00" so the lookup opens with a value already selected.
            if (ma_danh_gia == "")
            {
                ma_danh_gia = "00";
            }

            Ma_Danh_Gia.Field_Name = "Ma_Danh_Gia";
            Ma_Danh_Gia.Field_Display = "Ten_Danh_Gia";
            Ma_Danh_Gia.DtLookup = dtFilterDG;
            Ma_Danh_Gia.Value = ma_danh_gia;
        }

        void V_AddHandle()
        {
            Ma_Danh_Gia.ValueChange += V_DanhGiaChanged;
            cmdSave.Clicked += V_Save;
        }
        void V_Save(object sender, EventArgs e)
        {
            // V_Close closes without setting isSaveOk, so only this path marks the choice as
            // saved.
            isSaveOk = true;
            thisParent.Close();
        }

        void V_DanhGiaChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            // Copies each new selection back into ma_danh_gia so the field holds the latest pick
            // after the view closes.
            ma_danh_gia = Ma_Danh_Gia.Value;
        }

        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
