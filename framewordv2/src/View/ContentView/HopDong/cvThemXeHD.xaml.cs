/*
 * Lets the user pick a vehicle make and type for a contract row, then confirm it. The caller must
 * set dtDmHangXe, dtDmLoaiXe and drXe before V_LoadData runs. V_LoadData wires both lookups to
 * those tables, filters types by the row's make, sets the quantity to 1 and binds the row.
 * Changing the make re-filters the types, choosing a type enables Save, and the info icon opens a
 * popup with details for the chosen pair.
 */
using Syncfusion.SfPicker.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace framewordv2.View.ContentView.HopDong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cvThemXeHD : RenrelorContentView
    {
        public RenrelorDataTable dtDmHangXe;
        public RenrelorDataTable dtDmLoaiXe;
        /// <summary>
        /// Created once and reused for every info click, so V_CloseTTXe closes whichever content
        /// was last shown.
        /// </summary>
        RenrelorPopup popupTTXe = new RenrelorPopup();
        public RenrelorDataRow drXe;

        public cvThemXeHD()
        {
            InitializeComponent();
            V_AddHandle();
        }
        public override void V_LoadData()
        {
            Ma_HangXe.Field_Name = "Ma_HangXe";
            Ma_HangXe.Field_Display = "Ten_HangXe";
            Ma_HangXe.DtLookup = dtDmHangXe;

            Ma_LoaiXe.Field_Name = "Ma_LoaiXe";
            Ma_LoaiXe.Field_Display = "Ten_LoaiXe";
            // The filter is built by concatenation, so a make of ABC gives Ma_HangXe='ABC'.
            Ma_LoaiXe.strFillter = "Ma_HangXe='" + drXe["Ma_HangXe"].ToString() + "'";
            Ma_LoaiXe.DtLookup = dtDmLoaiXe;

            // The quantity is overwritten with 1 on every load, before RefreshData and binding, so
            // the view shows it.
            drXe["So_Luong"] = 1;
            drXe.RefreshData();
            BindingContext = drXe;
        }
        void V_AddHandle()
        {
            cmdClose.Clicked += V_Close;
            cmdSave.Clicked += V_Save;
            Ma_HangXe.ValueChange += V_Ma_HangXeChanged;
            Ma_LoaiXe.ValueChange += V_Ma_LoaiXeChanged;
            infoXe.Clicked += V_InfoXe;
        }

        private void V_Ma_LoaiXeChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            // Save is styled and enabled only after a type has been chosen.
            cmdSave.BackgroundColor = Color.FromHex("#D75300");
            cmdSave.IsEnabled = true;
        }

        void V_InfoXe(RenrelorFram sender, EventArgs e)
        {
            CVTTXe vTTXe = new CVTTXe();
            StackLayout fram1 = new StackLayout()
            {
                Spacing = 0,
                Padding = new Thickness(0),
            };
            StackLayout boder10 = new StackLayout()
            {
                Spacing = 16,
                Padding = new Thickness(16),
                Orientation = StackOrientation.Horizontal
            };
            RenrelorLabel lblTieuDe = new RenrelorLabel()
            {
                Text = "Thông tin xe",
                TextColor = Color.FromHex("#323232"),
                FontFamily = "VNP_Medium",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // This local cmdClose hides the field of the same name, and its click closes only the
            // popup.
            RenrelorIcon cmdClose = new RenrelorIcon()
            {
                Icon = "e5cd",
                FontSize = 20,
                Margin = new Thickness(0, 4, 0, 0),
                ActivClick = true,
            };
            cmdClose.Clicked += V_CloseTTXe;
            boder10.Children.Add(cmdClose);
            boder10.Children.Add(lblTieuDe);
            fram1.Children.Add(boder10);
            fram1.Children.Add(vTTXe);


            // Both codes must be set before V_LoadData so the detail view loads that pair.
            vTTXe.Ma_HangXe = Ma_HangXe.Value;
            vTTXe.Ma_LoaiXe = Ma_LoaiXe.Value;
            vTTXe.V_LoadData();
            popupTTXe.ContentView = fram1;
            popupTTXe.ShowBotton(false, "");

        }
        void V_CloseTTXe(RenrelorLabel sender, EventArgs e)
        {
            popupTTXe.Close();
        }

        private void V_Ma_HangXeChanged(RenrelorButtonLookup _thiDg, RenrelorDataRow item, RenrelorDataRow senderObject)
        {
            Ma_LoaiXe.Field_Name = "Ma_LoaiXe";
            Ma_LoaiXe.Field_Display = "Ten_LoaiXe";
            // Uses the lookup's current Value, so the type list follows the newly chosen make.
            Ma_LoaiXe.strFillter = "Ma_HangXe='" + Ma_HangXe.Value + "'";
            Ma_LoaiXe.DtLookup = dtDmLoaiXe;
        }

        void V_Save(object sender, EventArgs e)
        {
            // Compares the text form, so only a value rendering exactly as "0" is rejected.
            if (drXe["So_luong"].ToString() == "0")
            {
                Msgbox("Số lượng xe phải lớn hơn 0");
                return;
            }
            // Set before closing so the caller can tell a save from V_Close, which leaves it
            // unchanged.
            isSaveOk = true;
            thisParent.Close();
        }

        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            thisParent.Close();
        }
    }
}
