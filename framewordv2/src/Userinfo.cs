/*
 * Keeps the signed-in user's profile values in SecureStorage, each under a key produced by
 * MD5.CreateMD5 from the property name. Reads and writes block on the async storage calls and fall
 * back to empty strings on failure. V_Login calls the server procedure CP_MobiSysLogin_KH and,
 * when it succeeds, writes the returned token and profile fields through these properties. The
 * token is also passed to OneSignal as the external user id, and logout removes it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using framewordv2;
using Xamarin.Essentials;
using Xamarin.Forms;
using OneSignalSDK.Xamarin;

namespace framewordv2
{
    public class UserInfo
    {
        public string ServerName { get { return Getvalue("ServerName"); } set { this.setvalue("ServerName", value); } }
        public string Comment { get { return Getvalue("Comment"); } set { this.setvalue("Comment", value); } }
        public string urlImage { get { return Getvalue("urlImage"); } set { this.setvalue("urlImage", value); } }
        public string Email { get { return Getvalue("Email"); } set { this.setvalue("Email", value); } }
        public string UserName { get { return Getvalue("UserName"); } set { this.setvalue("UserName", value); } }
        public string Chuc_vu { get { return Getvalue("Chuc_vu"); } set { this.setvalue("Chuc_vu", value); } }
        public string Ma_Dvcs { get { return Getvalue("Ma_Dvcs"); } set { this.setvalue("Ma_Dvcs", value); } }
        public string M_Lan { get { return Getvalue("M_Lan"); } set { this.setvalue("M_Lan", value); } }
        public string cetificate
        {
            get
            {
                // The value is created on the first read as a new GUID and saved, so later reads
                // return the same value until storage is cleared. mac and IdDevice follow the same
                // pattern.
                if (string.IsNullOrEmpty(Getvalue("cetificate")))
                {
                    this.setvalue("cetificate", Guid.NewGuid().ToString());
                }
                return Getvalue("cetificate");
            }
        }
        public string mac
        {
            get
            {
                if (string.IsNullOrEmpty(Getvalue("mac")))
                {
                    this.setvalue("mac", Guid.NewGuid().ToString());
                }
                return Getvalue("mac");
            }
        }
        public string IdDevice
        {
            get
            {
                if (string.IsNullOrEmpty(Getvalue("IdDevice")))
                {
                    this.setvalue("IdDevice", Guid.NewGuid().ToString());
                }
                return Getvalue("IdDevice");
            }
        }
        public string strTokenId
        { get { return GetstrTokenId(); } set { this.setstrTokenId(value); } }

        /// <summary>
        /// async void, so the property setter returns before OneSignal is updated. Storage and
        /// OneSignal errors are ignored.
        /// </summary>
        public async void setstrTokenId(string value)
        {
            try
            {
                // The storage write is blocked on until it finishes. If it throws, the outer catch
                // skips the OneSignal update as well.
                Xamarin.Essentials.SecureStorage.SetAsync(MD5.CreateMD5("strTokenId"), value).Wait();
                try
                {
                    await OneSignal.Default.SetExternalUserId(value);
                }
                catch { }
            }
            catch { }


        }
        public string GetstrTokenId()
        {
            try
            {
                // Returns an empty string when the read throws. A missing entry passes through as
                // the storage call's result.
                return Xamarin.Essentials.SecureStorage.GetAsync(MD5.CreateMD5("strTokenId")).Result;
            }
            catch
            {
                return "";
            }
        }
        public UserInfo()
        {

        }
        public void logout()
        {
            // Only the token entry is removed. The profile values and the generated ids stay in
            // storage.
            Xamarin.Essentials.SecureStorage.Remove(MD5.CreateMD5("strTokenId"));
            renrelorDefault.isLogin = false;
            try
            {
                OneSignal.Default.RemoveExternalUserId();
            }
            catch { }
        }
        private void setvalue(string name, string value)
        {
            try
            {
                Xamarin.Essentials.SecureStorage.SetAsync(MD5.CreateMD5(name), value).Wait();
            }
            catch
            {
                // If the first write throws, an empty string is written instead. A failure of that
                // second write propagates to the caller.
                Xamarin.Essentials.SecureStorage.SetAsync(MD5.CreateMD5(name), "").Wait();
            }
        }
        private void setvaluelong(string name, long value)
        {
            try
            {
                Xamarin.Essentials.SecureStorage.SetAsync(MD5.CreateMD5(name), value.ToString()).Wait();
            }
            catch
            {
                Xamarin.Essentials.SecureStorage.SetAsync(MD5.CreateMD5(name), "").Wait();
            }
        }
        private string Getvalue(string name)
        {
            try
            {
                // A missing entry or a failed read both give an empty string, so callers test with
                // string.IsNullOrEmpty.
                return Xamarin.Essentials.SecureStorage.GetAsync(MD5.CreateMD5(name)).Result == null ? "" : Xamarin.Essentials.SecureStorage.GetAsync(MD5.CreateMD5(name)).Result;
            }
            catch
            {
                return "";
            }
        }
        private long Getvaluelong(string name)
        {
            try
            {
                // A missing, empty or non-numeric value makes the parse throw, so the result is 0.
                return long.Parse(Xamarin.Essentials.SecureStorage.GetAsync(MD5.CreateMD5(name)).Result.ToString());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The parameters are joined with '#': token, device id, an empty field, user name, then
        /// email. Returns false, with an optional alert, when the call fails or the server status
        /// is "N".
        /// </summary>
        /// <summary>
        /// Signs in again with the stored Email and UserName, showing no error.
        /// </summary>
        public Task<bool> V_Login(ContentPage _this) => V_Login(_this, Email, UserName, false);
        public async Task<bool> V_Login(ContentPage _this, string Email, string User_Name, bool isShowerror)
        {
            RenrelorSmlib RenrelorSmlib = new RenrelorSmlib();

            ReturnData returnData = await RenrelorSmlib.SQLExecute("CP_MobiSysLogin_KH", this.strTokenId + "#" + this.IdDevice + "##" + User_Name + "#" + Email, false);
            // The region table is cached from the first response that carries data, before the
            // status is checked. It is therefore kept even when the login is then refused.
            if (renrelorDefault.dtMaVung == null && returnData != null && returnData.data != null)
            {
                renrelorDefault.dtMaVung = returnData.data.Tables(1);
            }
            if (returnData == null)
            {
                if (isShowerror)
                    await _this.DisplayAlert("Thông báo", "Lỗi xảy ra", "Chấp nhận");
                return false;
            }
            if (returnData.data == null)
            {
                if (isShowerror)
                    await _this.DisplayAlert("Thông báo", returnData.message, "Chấp nhận");
                return false;
            }
            // id_otp is saved before the status check, so it is also set when the server answers
            // "N".
            renrelorDefault.id_otp = returnData.data.Tables(0)[0]["id_otp"].ToString();
            if (returnData.data.Tables(0)[0]["Status"].ToString().Trim().ToUpper() == "N")
            {
                if (isShowerror)
                    await _this.DisplayAlert("Thông báo", returnData.data.Tables(0)[0]["Note"].ToString().Trim(), "Chấp nhận");
                return false;

            }

            // Setting strTokenId also starts the OneSignal external id update, which is not
            // awaited.
            this.strTokenId = returnData.data.Tables(0)[0]["TokenKey"].ToString();
            this.Comment = returnData.data.Tables(0)[0]["Comment"].ToString();
            this.Ma_Dvcs = returnData.data.Tables(0)[0]["Ma_Dvcs"].ToString();
            this.urlImage = returnData.data.Tables(0)[0]["urlImage"].ToString();
            this.Email = returnData.data.Tables(0)[0]["Email"].ToString();
            if (returnData.data.Tables(0).ContainColumn("Chuc_vu"))
            {
                this.Chuc_vu = returnData.data.Tables(0)[0]["Chuc_vu"].ToString();
            }
            else
            {
                this.Chuc_vu = "";
            }
            if (returnData.data.Tables(0).ContainColumn("M_LAN"))
            {
                this.M_Lan = returnData.data.Tables(0)[0]["M_LAN"].ToString();
            }
            else
            {
                // When the response has no M_LAN column, M_Lan defaults to "V".
                this.M_Lan = "V";
            }
            RenrelorSmlib.Dispose();
            return true;
        }

    }
}
