/*
 * Loads one booking row when the page appears, binds it to the page and shows the cmdHuydatPhong
 * and cmdDanhGia buttons from flags in that row. Both button handlers read the row kept in drPH,
 * so they rely on OnAppearing having loaded it. After confirmation, cmdHuydatPhong runs the
 * command named in the row and closes the page when the returned status is true.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Effects;

namespace framewordv2.View.ContentView.KhachSan
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FrmCtKhachSan : RenrelorForm
  {

    private RenrelorDataRow drPH;
    public FrmCtKhachSan()
    {
      InitializeComponent();
      AddBarControl("Thông tin đặt phòng", false, false);
      V_AddHandle();
    }
    private void V_AddHandle()
    {
      this.cmdHuydatPhong.Clicked += V_cmdHuydatPhong;
      this.cmdDanhGia.Clicked += V_DanhGia;
    }
    protected override async void OnAppearing()
    {
      base.OnAppearing();
      var returnDataMsg = await RenrelorSmlib.SQLExecute(cp_name, strParameter, false);
      bool kt = await RenrelorSmodb.V_CheckDataReturnAsync(returnDataMsg);
      if (!kt) return;
      // Only the first row of the first table is used; a failed check returns earlier and leaves
      // drPH unchanged.
      this.drPH = returnDataMsg.data.Tables(0).Rows(0);
      var huy = this.drPH["Huy"].ToString();
      var danhgia = this.drPH["Danh_Gia"].ToString();
      // Any flag value other than the text "0" makes the button visible.
      cmdHuydatPhong.IsVisible = (huy != "0");
      cmdDanhGia.IsVisible = (danhgia != "0");
      BindingContext = drPH;
    }
    private void V_cmdHuydatPhong(object sender, EventArgs e)
    {

      msgbox("Xác nhận hủy đặt phòng?","Chấp nhận","Hủy", async (sendi, ei) =>
      {
        // The command and its parameters come from the loaded row itself.
        var cpsave = this.drPH["CP_Name_Huy"].ToString();
        var strTable = this.drPH["StrParameter_Huy"].ToString();
        var returnDataSave = await RenrelorSmlib.SQLExecute(cpsave, strTable, false);
        bool kt = await RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave);
        if (!kt) return;
        RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0),(isTrue,i) =>
        {
          // The page closes only on a true status; otherwise it stays open.
          if ((bool)isTrue)
          {
            Close();
          }
          return;
        });
        return;
      }, null);

      return;
    }
    private void V_DanhGia(object sender, EventArgs e)
    {
      RenrelorSmodb.CallForm(this.drPH);
      return;
    }
  }
}
