/*
 * Makes list rows open a page when tapped. For a record row whose RenrelorDataRow carries a
 * non-blank PageName and Cp_name and a non-empty strParameter, it resolves PageName through
 * RenrelorSmodb and casts the result to RenrelorForm. It then passes both values, plus a Procedure
 * of "#" followed by Cp_name, and shows the form over the main page.
 */
using System;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorListViewCustomer : RenrelorListView
    {
        public RenrelorListViewCustomer()
        {
            ItemTapped += V_thisItemTapped;
        }

        private void V_thisItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Header, footer and group rows carry no RenrelorDataRow, so only record rows go further.
            if (e.ItemType != Syncfusion.ListView.XForms.ItemType.Record) { return; }
            var CbrowData = (RenrelorDataRow)e.ItemData;
            if (!CbrowData.ContainsKey("PageName")) { return; }
            if (!CbrowData.ContainsKey("Cp_name")) { return; }
            if (!CbrowData.ContainsKey("strParameter")) { return; }
            if (string.IsNullOrEmpty(CbrowData["PageName"].ToString())) { return; }
            if (string.IsNullOrEmpty(CbrowData["Cp_name"].ToString())) { return; }
            if (string.IsNullOrEmpty(CbrowData["strParameter"].ToString())) { return; }
            if (CbrowData["PageName"].ToString().Trim() == "") { return; }
            if (CbrowData["Cp_name"].ToString().Trim() == "") { return; }
            var renrelorSmodb = new RenrelorSmodb();
            var PageName = renrelorSmodb.GetObjectmobiApp(CbrowData["PageName"].ToString());
            // An unknown page name gives null and ends the tap quietly.
            if (PageName == null) { return; };
            var VRenrelorForm = (RenrelorForm)PageName;
            VRenrelorForm.cp_name = CbrowData["Cp_name"].ToString();
            VRenrelorForm.strParameter = CbrowData["strParameter"].ToString();
            // Built from cp_name, which is why cp_name has to be assigned first.
            VRenrelorForm.Procedure = "#" + VRenrelorForm.cp_name;
            VRenrelorForm.Show((ContentPage)Application.Current.MainPage);
        }
    }
}
