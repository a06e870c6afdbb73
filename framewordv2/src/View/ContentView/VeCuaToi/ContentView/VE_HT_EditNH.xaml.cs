/*
 * Edits a refund bank account: the user picks a bank from a lookup and types branch, account
 * number and holder. The confirm button is enabled only while all four values are non-empty,
 * re-checked on every edit. Confirming copies the values into the public fields, flags the save
 * and closes the parent. The caller must assign dtDMNH and then call V_Load so the lookup has
 * data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VE_HT_EditNH : RenrelorContentView
    {
        public RenrelorDataTable dtDSVeHuy;
        public RenrelorDataTable dtDMNH;
        public string ma_HT_Hoan_Tien;
        public string tenNH;
        public string ma_NH;
        public string chiNhanh;
        public string STK;
        public string chuTK;
        public VE_HT_EditNH()
        {
            InitializeComponent();
            V_AddHandle();
        }
        /// <summary>
        /// Binds the lookup to the Ma_NH key and Ten_NH display columns, then sets the initial
        /// button state.
        /// </summary>
        public void V_Load()
        {
            txtNH.Field_Name = "Ma_NH";
            txtNH.Field_Display = "Ten_NH";
            txtNH.DtLookup = dtDMNH;
            V_CheckThongTin();
        }
        #region event
        void V_AddHandle()
        {
            cmdConfirm.Clicked += V_XacNhan;
            txtNH.ValueChange += TxtNH_ValueChange;
            txtChiNhanh.TextChanged += TextChanged;
            txtSTK.TextChanged += TextChanged;
            txtChuTK.TextChanged += TextChanged;
        }
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            V_CheckThongTin();
        }

        private void TxtNH_ValueChange(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            V_CheckThongTin();
        }
        #endregion

        #region func
        void V_CheckThongTin()
        {
            // The bank is tested only against an empty string, the text boxes against null and
            // empty; whitespace-only text still counts as filled.
            if (txtNH.Value == "" || txtChiNhanh.Text == null || txtSTK.Text == null || txtChuTK.Text == null || txtChiNhanh.Text == "" || txtSTK.Text == "" || txtChuTK.Text == "")
            {
                cmdConfirm.BackgroundColor = Color.FromHex("#EAEAEA");
                cmdConfirm.IsEnabled = false;
            }
            else
            {
                cmdConfirm.BackgroundColor = Color.FromHex("#D75300");
                cmdConfirm.IsEnabled = true;
            }
        }
        /// <summary>
        /// The caller reads these fields after the close, using isSaveOk to tell confirmation apart
        /// from dismissal.
        /// </summary>
        void V_XacNhan(object sender, EventArgs e)
        {
            tenNH = txtNH.Text;
            ma_NH = txtNH.Value;
            chiNhanh = txtChiNhanh.Text;
            STK = txtSTK.Text;
            chuTK = txtChuTK.Text;
            isSaveOk = true;
            thisParent.Close();
        }
        #endregion
    }
}
