/*
 * Shows a list of notes and file attachments and lets the user add to it. V_LoadData runs a stored
 * command: table 0 fills the list, and the first row of table 1 supplies the table name, key,
 * value and upload command that later calls reuse. Saving a note or uploading a file sends those
 * fields with the user's unit and name, then appends a row to the shown table. Tapping a
 * downloadable row either downloads the file by key and value or hands its local path to SaveFile.
 * Save and upload read fields set by V_LoadData, so they depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace framewordv2.View.ContentView
{
    public partial class CvNote : RenrelorContentView
    {
        public RenrelorPopup popupWeb;
        /// <summary>
        /// These context fields stay null until V_LoadData has read table 1.
        /// </summary>
        string tb_name;
        string key;
        string value;
        string CP_AttachFile;
        RenrelorDataTable dtData;
        public CvNote()
        {
           
            InitializeComponent();
            // The height is read once at construction, so it does not follow later page resizes.
            this.stackListview.HeightRequest = (Application.Current.MainPage).Height - 100;
            this.V_Addhanler();
        }
        public override async void V_LoadData()
        {
            base.V_LoadData();
            lsData.IsBusy = true;
            ReturnData data = await this.RenrelorSmlib.SQLExecute(this.cp_name, this.strParameter);
            if (data == null)
            {
                return;
            }
            if (!data.status)
            {
                Msgbox(data.message);
                return;
            }
            dtData = data.data.Tables(0);
            this.lsData.ItemsSource = dtData;
            // For an empty table this index is -1.
            this.lsData.ScrollToRowIndex = dtData.Count - 1;
            lsData.IsBusy = false;

            // Assumes table 1 has at least one row with these four columns.
            this.tb_name = data.data.Tables(1).Rows(0)["Tb_Name"].ToString();
            this.key = data.data.Tables(1).Rows(0)["key"].ToString();
            this.value = data.data.Tables(1).Rows(0)["value"].ToString();
            this.CP_AttachFile = data.data.Tables(1).Rows(0)["CP_AttachFile"].ToString();
        }
        private void V_Addhanler()
        {
            this.cmdsave.Clicked += new System.EventHandler(this.V_Save);
            this.cmdAttachfile.Clicked += new RenrelorLabel.ClickedEvent(V_SaveAttachfile);
        }
        private async void V_SaveAttachfile(RenrelorLabel sender, EventArgs e)
        {
            FileResult file = await FilePicker.PickAsync(new PickOptions { PickerTitle = "Chọn file" });
            // A null result means the picker was cancelled, so nothing is uploaded.
            if (file == null)
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(file.FullPath);
            // The file name is sent without its extension, and the extension is sent separately.
            // The whole file content is read into memory as bytes.
            Dictionary<string, object> pass = new Dictionary<string, object>();
            pass.Clear();
            pass.Add("M_Loai", "Save");
            pass.Add("M_Ma_Sub", tb_name);
            pass.Add("M_Ma_Sub_Detail", value);
            pass.Add("M_Stt", 0);
            pass.Add("M_File_Name", Path.GetFileNameWithoutExtension(fileInfo.FullName));
            pass.Add("M_File_Type", fileInfo.Extension);
            pass.Add("M_File_SIZE", fileInfo.Length);
            pass.Add("M_File_BIT", File.ReadAllBytes(fileInfo.FullName));
            pass.Add("M_Ma_Dvcs", user.Ma_Dvcs);
            pass.Add("M_User_Name", user.UserName);
            ReturnData data = await RenrelorSmlib.V_UploadImage(CP_AttachFile, pass);
            if (data == null)
            {
                return;
            }
            if (!data.status)
            {
                Msgbox(data.message);
                file = null;
                return;
            }
            // The row is built locally rather than reloaded from the server. FilePath holds the
            // device path, so a later tap on this row takes the local branch of lsData_ItemTapped
            // instead of downloading.
            RenrelorDataTable tbdata = (RenrelorDataTable)this.lsData.ItemsSource;
            RenrelorDataRow unit = tbdata.NewRow();
            // Stores the extension without the dot, so ".pdf" becomes "pdf".
            unit["file_type"] = fileInfo.Extension.Replace(".","");
            unit["is_download"] = true;
            unit["is_notcurrentUser"] ="false";
            unit["gridColumn"] = "3";
            unit["Datetime"] = DateTime.Now;
            unit["backgroundcolor"] = "#D8EAFF";
            unit["bordercolor"] = "#226CE0";
            unit["FilePath"] = fileInfo.FullName;
            unit["note"] = fileInfo.Name;
            unit["tb_name"] = tb_name;
            unit["key"] = key;
            file = null;
            tbdata.Add(unit);
            this.lsData.ItemsSource = tbdata;
            this.lsData.ScrollToRowIndex = tbdata.Count - 1;
        }
        private async void V_Save(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtNote.Text))
            {
                return;
            }
            // Joins table name, key, value, note, unit and user with '#'. Only the note first goes
            // through RenrelorTranstring with "#". For example, tb_name "A", key "K" and value "1"
            // give "A#K#1#<note>#<unit>#<user>".
            ReturnData data = await this.RenrelorSmlib.SQLExecute("CP_MobiSysGetdateAttach_Save",
                    this.tb_name + '#' + this.key + '#' + this.value + '#' + this.RenrelorSmodb.RenrelorTranstring(this.txtNote.Text, "#") + '#' + user.Ma_Dvcs + '#' + user.UserName);
            if (data == null)
            {
                return;
            }
            if (!data.status)
            {
                Msgbox(data.message);
                return;
            }
            this.txtNote.Text = "";
            // Copies the first returned row into a new row of dtData, the table bound in
            // V_LoadData, so adding it shows it in the list.
            RenrelorDataRow unit = dtData.NewRow();
            this.RenrelorSmodb.V_UpdateRowToRow(data.data.Tables(0).Rows(0), unit);
            dtData.Add(unit);
            this.lsData.ScrollToRowIndex = dtData.Count - 1;
        }
        private async void lsData_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps on anything other than a data record, such as headers or group rows, are
            // ignored.
            if (e.ItemType != Syncfusion.ListView.XForms.ItemType.Record)
                return;
            RenrelorDataRow item = (RenrelorDataRow)e.ItemData;
            // The cast requires this column to hold a bool, as rows added by upload set directly.
            if ((bool)item["is_Download"] == true)
            {
                // An empty path means the file is only on the server. It is fetched by key and
                // value, and its name and content are passed to SaveFile.
                if (string.IsNullOrEmpty(item["filepath"].ToString()))
                {
                    ReturnData data = await this.RenrelorSmlib.SQLExecute("CP_MobiDowloadFile", tb_name + "#" + item["key"].ToString() + "#" + item["value"].ToString() + "#" + user.Ma_Dvcs + "#" + user.UserName);
                    if (data == null)
                    {
                        return;
                    }
                    if (!data.status)
                    {
                        Msgbox(data.message);
                        return;
                    }
                    // If the server returns no row, there is nothing to save.
                    if (data.data.Tables(0).Count < 1)
                    {
                        return;
                    }
                    this.RenrelorSmodb.SaveFile(data.data.Tables(0).Rows(0)["file_name"].ToString(), data.data.Tables(0).Rows(0)["file_bit"].ToString(), item["filepath"].ToString());
                }
                else
                {
                    // The file already has a local path, as upload rows do, so SaveFile gets null
                    // content and that path.
                    this.RenrelorSmodb.SaveFile(item["Note"].ToString(), null, item["filepath"].ToString());
                }
            }
        }
    }
}
