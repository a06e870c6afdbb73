/*
 * Lists the rows returned by cp_name with strParameter and lets the user run the action carried by
 * a checked row. V_LoadData binds the first result table to lsData and scrolls to its last row.
 * V_Save takes the first checked row and runs that row's own CP_name with its strParameter. If the
 * reply's Status is not "N" and a second table holds a row, that row is copied into ItemData. Save
 * then closes thisParent. A missing column, a disabled or missing checked row, or an empty reply
 * makes save return and keeps the popup open.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CvChangePost : RenrelorContentView
    {
        public CvChangePost()
        {
            InitializeComponent();
            this.stackListview.HeightRequest = Application.Current.MainPage.Height - 100;
            V_Addhanler();
        }

        public override async void V_LoadData()
        {
            // The base load runs first, before the busy indicator is shown and the query is sent.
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
            this.lsData.ItemsSource = x.data.Tables(0);
            // Row indexes start at 0, so Count-1 is the last row; with 5 rows it scrolls to index
            // 4.
            this.lsData.ScrollToRowIndex = x.data.Tables(0).Count-1;
            this.lsData.IsBusy = false;

        }

        void V_Addhanler()
        {
            this.webclose.Clicked += this.V_Close;
            this.cmdsave.Clicked += this.V_Save;
        }

        private async void V_Save(object sender, EventArgs e)
        {
            RenrelorDataTable x = (RenrelorDataTable)this.lsData.ItemsSource;
            // Save needs both the procedure-name column and the parameter column on the bound
            // table; without either, nothing is sent.
            if (x == null || !x.ContainColumn("CP_name"))
            {
                return;
            }
            if (!x.ContainColumn("strParameter"))
            {
                return;
            }
            string cp = "";
            string strparameter= "";
            string isEnable = "true";
            // Because of the break, only the first checked row counts. If no row is checked, cp
            // stays empty and the IsNullOrEmpty check below ends the save.
            foreach (RenrelorDataRow item in x)
            {
                if ((bool)item["isCheck"] == true)
                {
                    cp=item["CP_name"].ToString();
                    strparameter = item["strParameter"].ToString();
                    isEnable = item["IsEnable"].ToString();
                    break;
                }
            }
            // The comparison upper-cases and trims both sides, so "false", " False " and "FALSE"
            // all mark the row as disabled and stop the save.
            if(isEnable.ToUpper().Trim()== "false".ToUpper().Trim())
            {
                return;
            }
            if (string.IsNullOrEmpty(cp))
            {
                return;
            }
            if (string.IsNullOrEmpty(strparameter))
            {
                return;
            }
            ReturnData x1=await this.RenrelorSmlib.SQLExecute(cp, strparameter);
            if(x1 == null)
            {
                return;
            }
            if (!x1.status)
            {
                Msgbox(x1.message);
                return;
            }
            if (x1.data.Tables(0).Count < 1)
            {
                return;
            }
            if (!x1.data.Tables(0).ContainColumn("Status"))
            {
                return;
            }
            // A first-table Status of "N", after trimming and upper-casing (so "n" matches too),
            // shows that row's Note and leaves the popup open.
            if (x1.data.Tables(0).Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
            {
                Msgbox(x1.data.Tables(0).Rows(0)["Note"].ToString().Trim());
                return;
            }
            // A reply with only one table is a success with nothing to copy back, so the popup
            // just closes.
            if(x1.data.Count < 2)
            {
                this.thisParent.Close();
                return;
            }
            if (x1.data.Tables(1).Count < 1)
            {
                this.thisParent.Close();
                return;
            }
            // The returned row's values are copied into ItemData, and RefreshData is called so
            // views bound to that row show them before the popup closes.
            this.RenrelorSmodb.V_UpdateRowToRow(x1.data.Tables(1).Rows(0), this.ItemData);
            this.ItemData.RefreshData();            
            this.thisParent.Close();
        }

        void V_Close(RenrelorLabel sender, EventArgs e)
        {
            this.thisParent.Close();
        }
    }
}
