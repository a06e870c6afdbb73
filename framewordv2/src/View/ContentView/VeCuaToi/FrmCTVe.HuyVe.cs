/*
 * Cancels either one ticket row or the whole ticket group on this form, through stored procedures
 * run by RenrelorSmlib.SQLExecute. Each cancellation first runs CP_VTHK_BanVe_HuyVe_CanhBao. When
 * its first row has status "N", the cancel procedure is handed to msgbox as the callback of a
 * dialog showing that row's Note; otherwise it runs at once. After a successful cancel, the
 * returned first row is copied onto the affected rows, the buttons are rechecked with
 * V_CheckBtnAll, and an "update#" message carrying the affected stt_rec values is sent through
 * SignalRListener.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace framewordv2.View.ContentView.VeCuaToi
{
    public partial class FrmCTVe : RenrelorForm
    {
        #region //Xử lý hủy vé
        /// <summary>
        /// The warning query takes '#'-joined parameters: a leading "A", the ticket id and code,
        /// then the user's Ma_Dvcs and UserName. dr is the displayed row that receives the cancel
        /// result.
        /// </summary>
        async void HuyVe(string Id_Ve, string ma_Ve, string cp_NameHuyVe, string StrParameterHuyVe, RenrelorDataRow dr)
        {
            ReturnData rt = await RenrelorSmlib.SQLExecute("CP_VTHK_BanVe_HuyVe_CanhBao", "A#" + Id_Ve + "#" + ma_Ve + "#" + user.Ma_Dvcs + "#" + user.UserName);
            if (await RenrelorSmodb.V_CheckDataReturnAsync(rt))
            {
                RenrelorDataRow drNote = rt.data.Tables(0).Rows(0);
                // ToUpper makes the check case-insensitive; any other status, including an empty
                // one, skips the dialog and cancels directly.
                if (drNote["status"].ToString().ToUpper() == "N")
                {
                    msgbox(drNote["Note"].ToString(), "Chấp nhận", "Hủy", async (sendi, ei) =>
                    {
                        ReturnData rt = await RenrelorSmlib.SQLExecute(cp_NameHuyVe, StrParameterHuyVe);
                        if (await RenrelorSmodb.V_CheckDataReturnAsync(rt))
                        {
                            RenrelorDataRow rc = rt.data.Tables(0).Rows(0);
                            RenrelorSmodb.PopupNotifiStatus(rt.data.Tables(0));
                            // Copying rc into dr before RefreshData makes the view show the new
                            // values; the broadcast names only this row's stt_rec.
                            RenrelorSmodb.V_UpdateRowToRow(rc, dr);
                            dr.RefreshData();
                            V_CheckBtnAll();
                            await SignalRListener.instance.SendMsgAsync("update#" + dr["stt_rec"].ToString());
                        }
                    });
                }
                else
                {
                    // Same steps as the dialog callback, run without asking first.
                    ReturnData rt1 = await RenrelorSmlib.SQLExecute(cp_NameHuyVe, StrParameterHuyVe);
                    if (await RenrelorSmodb.V_CheckDataReturnAsync(rt1))
                    {
                        RenrelorDataRow rc = rt1.data.Tables(0).Rows(0);
                        RenrelorSmodb.PopupNotifiStatus(rt1.data.Tables(0));
                        RenrelorSmodb.V_UpdateRowToRow(rc, dr);
                        dr.RefreshData();
                        V_CheckBtnAll();
                        await SignalRListener.instance.SendMsgAsync("update#" + dr["stt_rec"].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both paths of HuyVeGrpIn; it returns a Task so those callers can await it.
        /// </summary>
        async Task HuyVeGrp(string cp_NameHuyVe, string StrParameterHuyVe)
        {
            ReturnData rt = await RenrelorSmlib.SQLExecute(cp_NameHuyVe, StrParameterHuyVe);

            if (await RenrelorSmodb.V_CheckDataReturnAsync(rt))
            {
                RenrelorDataRow rc = rt.data.Tables(0).Rows(0);
                RenrelorSmodb.PopupNotifiStatus(rt.data.Tables(0));
                // A returned status of "N" stops after the popup, leaving every row unchanged and
                // sending no message.
                if (rc["Status"].ToString().ToUpper() == "N")
                {
                    return;
                }
                string listid = "";
                // Every row of dtDSVe gets the same result row. The id list skips stt_rec values
                // it already contains, so rows A1, A1, B2 give "A1#B2".
                foreach (RenrelorDataRow item in dtDSVe)
                {
                    if (listid.Contains(item["stt_rec"].ToString()) == false)
                    {
                        listid += (string.IsNullOrEmpty(listid) ? "" : "#") + item["stt_rec"].ToString();
                    }
                    RenrelorSmodb.V_UpdateRowToRow(rc, item);
                    item.RefreshData();
                }
                // drPH is updated last with the same result, so V_CheckBtnAll sees the updated
                // rows.
                RenrelorSmodb.V_UpdateRowToRow(rc, drPH);
                drPH.RefreshData();
                V_CheckBtnAll();
                await SignalRListener.instance.SendMsgAsync("update#" + listid);
            }
        }

        async void HuyVeGrpIn(string Id_Ve, string cp_NameHuyVe, string StrParameterHuyVe)
        {
            // The ticket code slot is left empty ("##"), so the warning is asked for by Id_Ve
            // alone.
            ReturnData rt = await RenrelorSmlib.SQLExecute("CP_VTHK_BanVe_HuyVe_CanhBao", "A#" + Id_Ve + "##" + user.Ma_Dvcs + "#" + user.UserName);
            if (await RenrelorSmodb.V_CheckDataReturnAsync(rt))
            {
                RenrelorDataRow drNote = rt.data.Tables(0).Rows(0);
                if (drNote["status"].ToString().ToUpper() == "N")
                {
                    msgbox(drNote["Note"].ToString(), "Chấp nhận", "Hủy", async (sendi, ei) =>
                    {
                        await HuyVeGrp(cp_NameHuyVe, StrParameterHuyVe);
                    });
                }
                else
                {
                    await HuyVeGrp(cp_NameHuyVe, StrParameterHuyVe);
                }
            }
        }
        #endregion
    }
}
