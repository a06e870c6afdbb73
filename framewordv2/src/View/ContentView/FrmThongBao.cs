namespace framewordv2.View.ContentView
{
    /// <summary>
    /// The notifications page that the home bell opens: the notification list of
    /// ContenView/Notifi in a form.
    /// </summary>
    public class FrmThongBao : RenrelorForm
    {
        public FrmThongBao()
        {
            AddBarControl("Thông báo", false, false);
            Content = new ContenView.Notifi();
        }
    }
}
