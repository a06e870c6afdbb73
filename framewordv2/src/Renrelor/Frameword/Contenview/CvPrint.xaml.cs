/*
 * Lists print templates returned by a stored-procedure call and opens the chosen one as a PDF.
 * V_LoadData runs RenrelorSmlib.SQLExecute with cp_name and strParameter, binds the first table to
 * lsData and scrolls to its last row. Save finds the checked template, then V_ViewPdf hands it to
 * the PDF viewer and closes the parent.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2;

namespace Renrelor.Frameword.Contenview
{
    public partial class CvPrint : RenrelorContentView
    {
        public CvPrint()
        {
            this.InitializeComponent();
            this.stackListview.HeightRequest = 300;           
            V_Addhanler();
        }
        #region Lib
        private void V_Addhanler()
        {
            this.webclose.Clicked += V_Close;
            this.cmdsave.Clicked += V_Save;
        }
        public async override void V_LoadData()
        {
            base.V_LoadData();  
            var b = await RenrelorSmlib.SQLExecute(this.cp_name, this.strParameter, false);
            // A null result stops loading silently; a failed status shows its message instead of
            // binding data.
            if (b == null) return;
            if (!b.status)
            {
                Msgbox(b.message);
                return;
            }                
            lsData.ItemsSource = b.data.Tables(0);
            lsData.ScrollToRowIndex= b.data.Tables(0).Count - 1;
        }
        private void V_Save(object sender, EventArgs e)
        {
            RenrelorDataTable d = (RenrelorDataTable)lsData.ItemsSource;
            if (!d.ContainColumn("CP_name")) return;
            if (!d.ContainColumn("strParameter")) return;
            string cp_namePrint = "";
            string strParameterPrint = "";
            foreach (RenrelorDataRow rs in d)
            {
                // Rows are read in order: a row whose isCheck text is "0" ends the save with the
                // not-selected message, and the first row whose isCheck is true supplies the
                // template.
                if (rs["isCheck"].ToString() == "0")
                {
                    Msgbox("Bạn chưa chọn mẫu in");

                    return;
                }

                if ((bool)rs["isCheck"])
                {
                    cp_namePrint = rs["CP_name"].ToString();
                    strParameterPrint = rs["strParameter"].ToString();
                    break;
                }
            }
            if (string.IsNullOrEmpty(cp_namePrint)) return;
            if (string.IsNullOrEmpty(strParameterPrint)) return;            
            V_ViewPdf(cp_namePrint, strParameterPrint);
        }
        private void V_Close(RenrelorLabel sender, EventArgs e)
        {
            this.thisParent.Close();
        }
        private void V_ViewPdf(string cp_namePrint,string strParameterPrint)
        {
            // Joins the fields with '#', first turning any '#' inside the parameters into "!~!";
            // e.g. template "A" with parameters "x#y" gives "A#x!~!y#" followed by user.Ma_Dvcs,
            // '#' and user.UserName.
            framewordv2.View.RenrelorFrmViewPDF vIewC = new framewordv2.View.RenrelorFrmViewPDF()
            {
                cp_name = "",

                strParameter = cp_namePrint + "#" + strParameterPrint.Replace("#","!~!") + "#"+ user.Ma_Dvcs + "#"+ user.UserName,
                Procedure = "",
            };

            vIewC.Show((ContentPage)Application.Current.MainPage, null);
            this.thisParent.Close();
        }
        #endregion
    }
}
