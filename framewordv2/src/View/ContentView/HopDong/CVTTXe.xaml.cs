/*
 * Loads one stored-procedure result into the view and shows a tapped image in a popup. V_LoadData
 * binds the first row to the page and two further tables to the lists; a failed call shows its
 * message, a null result changes nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace framewordv2.View.ContentView.HopDong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CVTTXe : RenrelorContentView
    {
        /// <summary>
        /// Both codes go into the query's parameter string, so set them before V_LoadData runs.
        /// </summary>
        public string Ma_HangXe, Ma_LoaiXe;
        public RenrelorDataRow drPH;
        public RenrelorDataTable dtTienIch, dtAnhXe;
        public CVTTXe()
        {
            InitializeComponent();
        }
        public override async void V_LoadData()
        {
            base.V_LoadData();
            // Parameters travel as one '#'-joined string in this order; a null code becomes an
            // empty segment.
            var res = await RenrelorSmlib.SQLExecute("CP_Mobi_VTHD_ThongTinXe",
                Ma_HangXe + "#" + Ma_LoaiXe + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (res == null)
            {
                return;
            }
            if (!res.status)
            {
                Msgbox(res.message);
                return;
            }
            // The result must hold three tables, the first with at least one row.
            drPH = res.data.Tables(0).Rows(0);
            dtTienIch = res.data.Tables(1);
            dtAnhXe = res.data.Tables(2);

            this.BindingContext = drPH;
            listTienIch.ItemsSource = dtTienIch;
            listAnhXe.ItemsSource = dtAnhXe;
        }

        private void V_ImageClicked(RenrelorFram sender, EventArgs e)
        {
            // The tapped frame's binding context must be a RenrelorDataRow with a URL_Name column.
            RenrelorDataRow dr = (RenrelorDataRow)sender.BindingContext;
            RenrelorPopup p = new RenrelorPopup();
            p.ContentView = new StackLayout()
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children=
                {
                    new Image
                    {
                        HeightRequest=300,
                        Aspect=Aspect.Fill,
                        Source=dr["URL_Name"].ToString(),
                        HorizontalOptions=LayoutOptions.FillAndExpand,
                        VerticalOptions=LayoutOptions.FillAndExpand,
                    }
                },
            };
            p.PopupView.BackgroundColor = Color.Gray;
            // For example, a 400-wide page gives a 368-wide popup.
            p.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            p.Show();
        }
    }
}
