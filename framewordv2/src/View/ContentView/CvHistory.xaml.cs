/*
 * Loads history rows with cp_name and strParameter and shows them grouped by loai_tl. Rows with a
 * blank loai_tl are dropped before the table is bound. The close button closes popupWeb, which the
 * caller must set.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CvHistory : RenrelorContentView
    {
        /// <summary>
        /// The popup that the close button closes; it is assigned from outside this class.
        /// </summary>
        public RenrelorPopup popupWeb;
        public CvHistory()
        {
            InitializeComponent();
            this.stackListview.HeightRequest = Application.Current.MainPage.Height - 100;
            V_Addhanler();
        }

        public override async void V_LoadData()
        {
            base.V_LoadData();
            this.lsData.IsBusy = true;
            ReturnData x = await this.RenrelorSmlib.SQLExecute(cp_name, strParameter);
            if(x == null)
            {
                return;
            }
            if (!x.status)
            {
                Msgbox(x.message);
                return;
            }
            // The loop runs backwards so that RemoveAt only shifts rows already checked. With rows
            // 0 to 3 and row 1 blank, removing it at i=1 moves rows 2 and 3, which were checked
            // before.
            for (int i = x.data.Tables(0).Count-1; i >= 0; i--)
            {
                if (x.data.Tables(0).Rows(i)["loai_tl"].ToString().Trim()== "")
                {
                    x.data.Tables(0).RemoveAt(i);
                }
            }
            // Grouping is set after filtering, so no group is built for a blank loai_tl.
            x.data.Tables(0).columngroup = "loai_tl";
            this.lsData.ItemsSource = x.data.Tables(0);
            this.lsData.IsBusy = false;
        }

        void V_Addhanler()
        {
            this.webclose.Clicked += this.V_Close;
        }

        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            this.popupWeb.Close();
        }

        private void lsData_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {

        }
    }
}
