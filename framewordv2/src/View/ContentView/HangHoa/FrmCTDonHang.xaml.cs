/*
 * Shows one order's details. Each time the page appears it runs RenrelorSmlib.SQLExecute with the
 * form's cp_name and strParameter and splits the result: row 0 of table 0 is the order header,
 * table 1 feeds the image list, table 2 becomes the vertical status steps, and table 3 is kept for
 * the item-info popup. Flags in the header row decide whether the cancel button, rating button and
 * description block show, and the row then becomes the binding context. The cancel and rating
 * buttons open other forms whose page, query name and parameters are read from that same header
 * row.
 */
using Syncfusion.SfBarcode.XForms;
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.HangHoa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCTDonHang : RenrelorForm
    {
        /// <summary>
        /// Order header row; null until OnAppearing loads it. The click handlers read their target
        /// columns from it.
        /// </summary>
        RenrelorDataRow drPH;
        /// <summary>
        /// Status rows, one per step, rebuilt into stepProgress on each load.
        /// </summary>
        RenrelorDataTable dtTrangThai;
        /// <summary>
        /// Item details handed to cvInfoHH when V_InfoHH opens the popup.
        /// </summary>
        RenrelorDataTable dtInfoHH;
        public FrmCTDonHang()
        {
            InitializeComponent();
            this.BackgroundColor = renrelorColor.RenrelorFormBackgroundColor;
            AddBarControl("Chi tiết đơn hàng", false, false);
            V_AddHandle();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing runs every time the page is shown, so the data is fetched again when
            // returning from the cancel or rating form.
            ReturnData returnDataMsg = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
            // If the check fails, the method returns before touching any field, so the previous
            // data and steps stay as they were.
            if (await RenrelorSmodb.V_CheckDataReturnAsync(returnDataMsg) == false) { return; }
            // The first table must hold at least one row.
            drPH = returnDataMsg.data.Tables(0).Rows(0);
            dtTrangThai = returnDataMsg.data.Tables(2);
            dtInfoHH = returnDataMsg.data.Tables(3);
            listImage.ItemsSource = returnDataMsg.data.Tables(1);
            stepProgress.Orientation = StepOrientation.Vertical;
            stepProgress.TitleAlignment = StepTitleAlignment.Start;
            stepProgress.NotStartedStepStyle.MarkerShapeType = StepShapeType.Square;
            stepProgress.NotStartedStepStyle.MarkerStrokeColor = Color.Gray;
            stepProgress.NotStartedStepStyle.MarkerContentType = StepContentType.Image;
            stepProgress.NotStartedStepStyle.MarkerContentFillColor = renrelorDefault.backgroundButtonOk;
            stepProgress.InProgressStepStyle.MarkerContentType = StepContentType.Image;
            stepProgress.InProgressStepStyle.MarkerShapeType = StepShapeType.Circle;
            stepProgress.InProgressStepStyle.MarkerFillColor = Color.Green;
            stepProgress.CompletedStepStyle.MarkerShapeType = StepShapeType.Circle;
            stepProgress.CompletedStepStyle.MarkerContentType = StepContentType.Text;
            stepProgress.CompletedStepStyle.MarkerContentFillColor = Color.White;
            stepProgress.CompletedStepStyle.MarkerFillColor = Color.Green;
            // Clearing first keeps repeated appearances from stacking duplicate steps.
            stepProgress.Children.Clear();
            foreach (RenrelorDataRow drFor in dtTrangThai)
            {
                RenrelorStepView stepView = new RenrelorStepView();
                // Ngam_Dinh carries the step's status state as text for RenrelorStepView.
                stepView.stringStatus = drFor["Ngam_Dinh"].ToString();
                stepView.PrimaryFormattedText = new FormattedString();
                stepView.PrimaryFormattedText.Spans.Add(new Span() { Text = drFor["Ten_Post"].ToString(), FontSize = 14, FontFamily = "VNP_Bold" });
                // The leading newline puts the step note on its own line under the bold title.
                stepView.PrimaryFormattedText.Spans.Add(new Span() { Text = string.Format("\n{0}", drFor["Ghi_Chu_Post"].ToString()), FontSize = 12, LineHeight = 1.8 });
                stepView.SecondaryFormattedText = new FormattedString();
                stepView.SecondaryFormattedText.Spans.Add(new Span() { Text = drFor["Ngay"].ToString(), FontSize = 12, FontAttributes = FontAttributes.Bold });
                stepView.SecondaryFormattedText.Spans.Add(new Span() { Text = string.Format("\n\r{0}", drFor["Gio"].ToString()), FontSize = 12, TextColor = Color.FromHex("#b6b0b2") });
                stepProgress.Children.Add(stepView);
            }
            // Only the exact text "0" hides the button. Any other value, empty included, shows it.
            // The same rule applies to the two checks below.
            if (drPH["Huy"].ToString() == "0")
            {
                cmdHuy.IsVisible = false;
            }
            else
            {
                cmdHuy.IsVisible = true;
            }
            if (drPH["Danh_Gia"].ToString() == "0")
            {
                cmdDanhGia.IsVisible = false;
            }
            else
            {
                cmdDanhGia.IsVisible = true;
            }
            if (drPH["VisibleMo_Ta"].ToString() == "0")
            {
                stackMoTa.IsVisible = false;
            }
            else
            {
                stackMoTa.IsVisible = true;
            }
            // Set last, so the XAML bindings resolve against the freshly loaded header row.
            BindingContext = drPH;
        }
        private void V_AddHandle()
        {
            cmdHuy.Clicked += V_HuyDonHang;
            cmdDanhGia.Clicked += V_DanhGia;
        }
        private void V_DanhGia(object sender, EventArgs e)
        {
            // The rating target comes from the header row, so the returned data chooses which page
            // opens and with what parameters.
            string strParameterDanhGia = drPH["strParameter"].ToString();
            string cpDanhGia = drPH["CP_Name"].ToString();
            string pageDanhGia = drPH["PageName"].ToString();
            RenrelorSmodb.CallForm(pageDanhGia, cpDanhGia, strParameterDanhGia);
        }
        private void V_HuyDonHang(object sender, EventArgs e)
        {
            // Cancelling uses the *_Huy_Load columns in the same way.
            string strParameterHuyDon = drPH["strParameter_Huy_Load"].ToString();
            string cpHuyDon = drPH["CP_Name_Huy_Load"].ToString();
            string pageHuyDon = drPH["PageName_Huy_Load"].ToString();
            RenrelorSmodb.CallForm(pageHuyDon, cpHuyDon, strParameterHuyDon);
        }
        private void V_InfoHH(RenrelorLabel sender, EventArgs e)
        {
            RenrelorPopup popup = new RenrelorPopup();
            cvInfoHH cvHH = new cvInfoHH();
            cvHH.dtInfo = dtInfoHH;
            // V_Load runs after dtInfo is assigned, so the view is built from this order's item
            // table.
            cvHH.V_Load();
            cvHH.thisParent = popup;
            popup.ContentView = cvHH;
            popup.ShowBotton(false, "Lọc kết quả");
            popup.Closed += (sei, ei) =>
            {
            };
        }
        private async void cmdcopy_Clicked(RenrelorLabel sender, EventArgs e)
        {
            // Guards against a tap before the first successful load.
            if (drPH == null) { return; }
            // Ma_DH is copied to the clipboard first, then a one-second toast confirms the copied
            // code.
            await Xamarin.Essentials.Clipboard.SetTextAsync(drPH["Ma_DH"].ToString());
            await this.DisplayToastAsync("Đã sao chép \n" + drPH["Ma_DH"].ToString(), 1000);
        }
    }
}
