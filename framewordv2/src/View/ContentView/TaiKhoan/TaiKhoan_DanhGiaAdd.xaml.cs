/*
 * Lets the user pick an entry from a TaiKhoan_DSDanhGia list, loads one row for it and submits
 * that row through CP_Mobi_DanhGia_Save. Picking sets cp_name and strParameter, which V_LoadData
 * runs to fill drPH and the binding context before cmdGui sends drPH.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using framewordv2.Controler;

namespace framewordv2.View.ContentView.TaiKhoan
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TaiKhoan_DanhGiaAdd : RenrelorForm
  {
    /// <summary>
    /// Row loaded by V_LoadData; it is null until a selection loads, and it is both the bound data
    /// and the saved payload.
    /// </summary>
    private RenrelorDataRow drPH;

    public TaiKhoan_DanhGiaAdd()
    {
      this.InitializeComponent();
      this.AddBarControl("Bài viết đánh giá phản hồi", false, false);
      this.cmdGui.Clicked += new EventHandler<EventArgs>(this.V_GuiYeuCau);
    }

    private async void V_GuiYeuCau(object sender, EventArgs e)
    {
      // The parameter string has three '#'-separated parts: the serialized row, the user's
      // Ma_Dvcs, then UserName.
      string paraSave = string.Concat(new string[]
      {
        base.RenrelorSmodb.ConvertdataToXm(this.drPH, "VTHK_Claim", null, null),
        "#",
        base.user.Ma_Dvcs,
        "#",
        base.user.UserName
      });
      ReturnData returnDataSave = await base.RenrelorSmlib.SQLExecute("CP_Mobi_DanhGia_Save", paraSave, false);
      if (await base.RenrelorSmodb.V_CheckDataReturnAsync(returnDataSave))
      {
        base.RenrelorSmodb.PopupNotifiStatus(returnDataSave.data.Tables(0), delegate(object iTrue, EventArgs ei)
        {
          if ((bool)iTrue)
          {
            // The form closes only when the popup callback passes true.
            base.Close();
          }
        });
      }
    }

    private void V_ChonChuyen(RenrelorLabel sender, EventArgs e)
    {
      TaiKhoan_DSDanhGia frm = new TaiKhoan_DSDanhGia();
      frm.Show((ContentPage)Application.Current.MainPage, null);
      string ma_Tuyen = "";
      // Fields are read only after the list form closes, and only if an item was chosen, so
      // cancelling leaves this form unchanged.
      frm.CloseEvent += delegate(RenrelorForm _sender)
      {
        if (frm.ItemSelect != null)
        {
          this.labelTuyen.Text = frm.ItemSelect["Ten_Tuyen"].ToString();
          ma_Tuyen = frm.ItemSelect["ma_Tuyen"].ToString();
          this.cp_name = frm.ItemSelect["CP_Name"].ToString();
          this.strParameter = frm.ItemSelect["StrParameter"].ToString();
          this.V_LoadData();
        }
      };
    }

    private async void V_LoadData()
    {
      ReturnData dataReturn = await base.RenrelorSmlib.SQLExecute(this.cp_name, this.strParameter, false);
      if (await base.RenrelorSmodb.V_CheckDataReturnAsync(dataReturn))
      {
        this.drPH = dataReturn.data.Tables(0).Rows(0);
        base.BindingContext = this.drPH;
        // The send button is disabled and greyed while labelTuyen is empty.
        if (this.labelTuyen.Text == null || this.labelTuyen.Text == "")
        {
          this.cmdGui.IsEnabled = false;
          this.cmdGui.BackgroundColor = Color.FromHex("#F4F4F4");
        }
        else
        {
          this.cmdGui.IsEnabled = true;
          this.cmdGui.BackgroundColor = Color.FromHex("#D75300");
        }
      }
    }
  }
}
