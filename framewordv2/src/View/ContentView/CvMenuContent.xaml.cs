/*
 * Shows a popup menu of actions for one data row and runs the tapped action. V_LoadData must run
 * first: it stores the hosting popup and the row, then fills the list from the
 * CP_MobiSysGetMenuPopup procedure. V_itemtapp switches on each menu row's typeExe value. Each
 * known action closes the parent popup, then dials a number, opens a link, runs a stored procedure
 * or opens another form or view. A second popup built in the constructor is reused to host any
 * view opened by a POPUP entry.
 */
using framewordv2;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView
{
    public partial class CvMenuContent : RenrelorContentView
    {
        /// <summary>
        /// Popup that hosts this menu; it is only assigned in V_LoadData and every known action
        /// closes it, so taps before V_LoadData has run have no popup to close.
        /// </summary>
        private RenrelorPopup popupParent;
        /// <summary>
        /// When a caller sets this, a successful EXECUTE removes ItemData from its items source
        /// instead of updating the row; that source must be an
        /// ObservableCollection&lt;RenrelorDataRow&gt; or the cast fails.
        /// </summary>
        public RenrelorListView _lsDataReturn = null;
        /// <summary>
        /// Created once per menu and reused for every POPUP entry, so each such entry replaces the
        /// content of the previous one.
        /// </summary>
        RenrelorPopup cybernewPopup = new RenrelorPopup();
        public CvMenuContent()
        {
            InitializeComponent();
            cybernewPopup.PopupView.ShowHeader = false;
            cybernewPopup.PopupView.ShowFooter = false;
            cybernewPopup.PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
            // Width is read once here, so a later change in page size is not followed; for
            // example, a 400-wide page gives 368.
            cybernewPopup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
            this.lsData.ItemTapped += new Syncfusion.ListView.XForms.ItemTappedEventHandler(this.V_itemtapp);
        }
        public async void V_LoadData(string TableName, RenrelorDataRow item, RenrelorPopup popup)
        {
            this.popupParent = popup;
            this.ItemData = item;
            // The parameter string is TableName#row#  #Ma_Dvcs#UserName, where the row is
            // converted by ConvertdataToXm; the doubled '#' leaves an empty field between the row
            // data and the unit.
            ReturnData data = await this.RenrelorSmlib.SQLExecute("CP_MobiSysGetMenuPopup", TableName + '#' + this.RenrelorSmodb.ConvertdataToXm(item, TableName) + "##" + this.user.Ma_Dvcs + '#' + this.user.UserName);
            // A null result ends quietly, while a failed status shows the server message; in both
            // cases the list keeps its previous items.
            if (data == null)
            {
                return;
            }
            if (!data.status)
            {
                Msgbox(data.message);
                return;
            }
            // The list height is rows times ItemSize plus 30, so that every item fits without
            // scrolling; for example, 5 rows of size 40 give 230.
            this.stackListview.HeightRequest = data.data.Tables(0).Count * lsData.ItemSize + 30;
            this.lsData.ItemsSource = data.data.Tables(0);
        }
        private async void V_itemtapp(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Only data records act on a tap; other item kinds, such as headers, are ignored.
            if (e.ItemType != Syncfusion.ListView.XForms.ItemType.Record)
            {
                return;
            }
            RenrelorDataRow itemenu = (RenrelorDataRow)e.ItemData;
            // Only the text "false", in any letter case, disables an entry; empty or any other
            // value counts as enabled.
            if (itemenu["IsEnable"].ToString().ToUpper() == "False".ToUpper())
            {
                return;
            }
            // The code is trimmed and upper-cased, so " call " matches CALL; an unknown code falls
            // to default and leaves the menu open.
            switch (itemenu["typeExe"].ToString().Trim().ToUpper())
            {
                case "CALL":
                    popupParent.IsOpen = false;
                    string phgoidi = itemenu["valueDefault"].ToString();
                    try
                    {
                        // The handler is async void, so every exception from the dialer is caught
                        // and shown, because it could not reach any caller.
                        PhoneDialer.Open(phgoidi);
                    }
                    catch (ArgumentNullException anEx)
                    {
                        Msgbox(anEx.Message);
                    }
                    catch (FeatureNotSupportedException ex)
                    {
                        Msgbox(ex.Message);
                    }
                    catch (Exception ex)
                    {
                        Msgbox(ex.Message);
                    }
                    break;
                case "URL":
                    popupParent.IsOpen = false;
                    this.RenrelorSmodb.V_OpenWebsite(itemenu["valueDefault"].ToString());
                    break;
                case "HISTORY":
                    popupParent.IsOpen = false;
                    Msgbox(itemenu["Cp_name"].ToString()+"#####" +itemenu["strparameter"].ToString());
                    this.RenrelorSmodb.V_OpenHistory(itemenu["Cp_name"].ToString(), itemenu["strparameter"].ToString());
                    break;
                case "NOTE":
                    popupParent.IsOpen = false;
                    this.RenrelorSmodb.V_OpenNote(itemenu["Cp_name"].ToString(), itemenu["strparameter"].ToString());
                    break;
                case "CHANGEPOST":
                    popupParent.IsOpen = false;
                    // Unlike HISTORY, NOTE and SENDEMAIL, this action also receives the row the
                    // menu was opened for.
                    this.RenrelorSmodb.V_ChangePost(itemenu["Cp_name"].ToString(), itemenu["strparameter"].ToString(), ItemData);
                    break;
                case "SENDEMAIL":
                    popupParent.IsOpen = false;
                    this.RenrelorSmodb.V_OpenSendEmail(itemenu["Cp_name"].ToString(), itemenu["strparameter"].ToString());
                    break;
                case "EXECUTE":
                    popupParent.IsOpen = false;
                    // A non-empty valueDefault is shown as a confirmation question, and declining
                    // stops the action; an empty one runs it without asking.
                    string thongbao = itemenu["valueDefault"].ToString().Trim();
                    if (!string.IsNullOrEmpty(thongbao))
                    {
                        bool checkmsg = await Msgbox(thongbao, "Chấp nhận", "Hủy bỏ");
                        if (!checkmsg)
                        {
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(itemenu["cp_name"].ToString()))
                    {
                        break;
                    }
                    // Runs the procedure named in cp_name with the entry's stored parameter
                    // string.
                    ReturnData data = await this.RenrelorSmlib.SQLExecute(itemenu["cp_name"].ToString(), itemenu["strparameter"].ToString());
                    if (data == null)
                    {
                        break;
                    }
                    if (!data.status)
                    {
                        Msgbox(data.message);
                        break;
                    }
                    // The result needs a status column in table 0; without it, or when row 0 has
                    // status N (its note is shown), the action stops. Nothing follows the switch,
                    // so return and break both end the handler.
                    if (!data.data.Tables(0).ContainColumn("status"))
                    {
                        return;
                    }
                    if (data.data.Tables(0).Rows(0)["status"].ToString().Trim().ToUpper() == "N")
                    {
                        Msgbox(data.data.Tables(0).Rows(0)["note"].ToString().Trim());
                        break;
                    }
                    // The row is only changed when a second table exists and is empty; if table 1
                    // has any rows, nothing else happens.
                    if (data.data.Count < 2)
                    {
                        return;
                    }
                    if (data.data.Tables(1).Rows().Count >= 1)
                    {
                        break;
                    }
                    // A list set by the caller loses the row; otherwise row 0 of the result is
                    // copied into ItemData, provided a row was given.
                    if (_lsDataReturn!=null )
                    {
                        ((System.Collections.ObjectModel.ObservableCollection<RenrelorDataRow>)_lsDataReturn.ItemsSource).Remove(ItemData);
                    } else 
                    {
                        if (ItemData == null)
                        {
                            break;
                        }
                        this.RenrelorSmodb.V_UpdateRowToRow(data.data.Tables(0).Rows(0), ItemData);
                    }
                    break;
                case "PAGE":
                    popupParent.IsOpen = false;
                    // A null lookup skips the action, but a non-null object that is not a
                    // RenrelorForm makes the cast throw.
                    RenrelorForm mobiform = (RenrelorForm)this.RenrelorSmodb.GetObjectmobiApp(itemenu["PageName"].ToString());
                    if (mobiform == null)
                    {
                        break;
                    }
                    // Only the exact text "1" turns refreshing on.
                    mobiform.isRefreshItemData = itemenu["IsRefresh"].ToString() == "1";
                    mobiform.ItemData = this.ItemData;
                    mobiform.cp_name = itemenu["cp_name"].ToString();
                    mobiform.strParameter = itemenu["strparameter"].ToString();
                    mobiform.Procedure = "#" + itemenu["cp_name"].ToString();
                    // The form is shown over the main page, which must be a ContentPage for this
                    // cast to succeed.
                    mobiform.Show((ContentPage)(Application.Current.MainPage), null);
                    break;
                case "POPUP":
                    popupParent.IsOpen = false;
                    // The view's properties are set before its V_LoadData runs, so that the load
                    // can use cp_name, strParameter and ItemData; thisParent gives it the popup
                    // that hosts it.
                    RenrelorContentView mobiContentview = (RenrelorContentView)this.RenrelorSmodb.GetObjectmobiApp(itemenu["PageName"].ToString());
                    if (mobiContentview == null)
                    {
                        break;
                    }
                    mobiContentview.cp_name = itemenu["cp_name"].ToString();
                    mobiContentview.strParameter = itemenu["strparameter"].ToString();
                    mobiContentview.ReturnPageName = itemenu["PageName"].ToString();
                    mobiContentview.thisParent = cybernewPopup;
                    mobiContentview.ItemData = this.ItemData;
                    mobiContentview.V_LoadData();
                    cybernewPopup.ContentView = mobiContentview;
                    cybernewPopup.Show(false);

                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Closes the menu without running any action.
        /// </summary>
        private void RenrelorButton_Clicked(object sender, EventArgs e)
        {
            popupParent.IsOpen = false;
        }
    }
}
