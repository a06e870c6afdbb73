/*
 * Prepares and sends an email from the values of a stored procedure. The caller must set cp_name
 * and strParameter before V_LoadData. That method reads the mail server settings and the default
 * recipients, subject and body from row 0 of the result. Picked files are read into DataAtach,
 * which is also the list's source, so adding and deleting update the list directly. The send
 * button passes the settings, the edited fields, the attachments and the hosting popup to
 * V_SendEmail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using System.IO;

namespace framewordv2.View.ContentView
{
    public partial class CvSendEmail : RenrelorContentView
    {
        /// <summary>
        /// These server fields are set only by a successful V_LoadData; if it fails, they stay null
        /// or 0 and are still passed on when sending.
        /// </summary>
        string hostEmail;
        string fromemail;
        string passFormemail;
        int portEmail;

        public ObservableCollection<renrelorFileAtach>  DataAtach = new ObservableCollection<renrelorFileAtach>();
        public CvSendEmail()
        {
           
            InitializeComponent();
            // The height is read once here, as the main page height minus 200.
            this.stackListview.HeightRequest = (Application.Current.MainPage).Height - 200;
            this.V_Addhanler();
            lsData.ItemsSource = DataAtach;
        }
        private void V_Addhanler()
        {
            this.cmdAttachfile.Clicked += new RenrelorLabel.ClickedEvent(this.V_Atachfile);
            this.cmdSendEmail.Clicked += new RenrelorLabel.ClickedEvent(this.V_SendEmail);
        }
        public override async void V_LoadData()
        {
            base.V_LoadData();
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
            // Loading stops unless at least one table with a row came back; only row 0 is used.
            if (data.data.Count < 1)
            {
                return;
            }
            if (data.data.Tables(0).Count <1)
            {
                return;
            }
            this.hostEmail = data.data.Tables(0).Rows(0)["M_Mail_SmtpClientMail"].ToString();
            this.fromemail = data.data.Tables(0).Rows(0)["M_Mail_User"].ToString();
            this.passFormemail = data.data.Tables(0).Rows(0)["M_Mail_password"].ToString();
            // The port must fit in Int16, so a value above 32767 throws OverflowException.
            this.portEmail =Convert.ToInt16(data.data.Tables(0).Rows(0)["M_Mail_PortMail"]);
            this.txtTo.Text= data.data.Tables(0).Rows(0)["M_Mail_To"].ToString();
            this.txBCC.Text = data.data.Tables(0).Rows(0)["M_Mail_Bcc"].ToString();
            this.txtCC.Text= data.data.Tables(0).Rows(0)["M_Mail_Cc"].ToString();
            this.TxtSubject.Text= data.data.Tables(0).Rows(0)["M_Mail_subject"].ToString();
            this.TxtBody.Text = data.data.Tables(0).Rows(0)["M_Mail_body"].ToString();
        }
        private void V_SendEmail( RenrelorLabel sender, EventArgs e)
        {
            this.RenrelorSmodb.V_SendEmail(hostEmail,
                portEmail,
                fromemail,
                passFormemail,
                this.txtTo.Text,
                this.txBCC.Text,
                this.txtCC.Text,
                this.TxtSubject.Text,
                this.TxtBody.Text,
                this.DataAtach.ToList(),thisParent);
        }
        private async void V_Atachfile( RenrelorLabel sender, EventArgs e)
        {
            // Cancelling the picker returns null and adds nothing.
            FileResult file = await FilePicker.PickAsync(new PickOptions { PickerTitle = "Chọn file" });
            if (file == null)
            {
                return;
            }
            FileInfo fileInfo = new FileInfo(file.FullPath);
            // The whole file is read into memory when it is picked, so later changes to the file
            // are not sent.
            DataAtach.Add(new renrelorFileAtach
            {
                fileName = fileInfo.Name,
                filetype = fileInfo.Extension,
                pathfile = fileInfo.FullName,
                lsFile = File.ReadAllBytes(fileInfo.FullName)
            });
        }
        private void V_deleteItem(RenrelorLabel sender, EventArgs e)
        {
            // The attachment comes from the tapped item's binding context and is removed by object
            // reference.
            renrelorFileAtach object1 = (renrelorFileAtach)sender.BindingContext;
            this.DataAtach.Remove(object1);
        }
    }
}
