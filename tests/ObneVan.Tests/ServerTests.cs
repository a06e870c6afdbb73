extern alias server;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using framewordv2;
using Xunit;

namespace ObneVan.Tests
{
    public class ServerTests
    {
        [Fact]
        public async Task AnswerArrivesAsDataSetWithTemplateRowsAndEmptyNoRowTables()
        {
            _ = LocalServer.Url;
            _ = Phone.Platform;
            var lib = new RenrelorSmlib();
            var login = await lib.SQLExecute("CP_MobiSysLogin_KH", "#device##+84912345678#");
            Assert.True(login.status);
            Assert.Equal("Y", login.data.Tables(0)[0]["Status"]);
            Assert.Equal("+84", login.data.Tables(1)[0]["ma_vung"]);
            Assert.Equal(login.data.Tables(0)[0].Keys, login.data.Tables(0).itemtemp.Keys);

            var wrong = await lib.SQLExecute("CP_MobiSysLoginCheckOTP", "device#+84912345678##OTP-AN#000000");
            Assert.Equal("N", wrong.data.Tables(0)[0]["Status"]);
            Assert.Empty(wrong.data.Tables(1));
            Assert.Contains("Ma_NN", wrong.data.Tables(1).Columns());
            Assert.Null(wrong.noRow);
        }

        [Fact]
        public async Task UnknownProcedureComesBackAsFailureWithTheServersMessage()
        {
            _ = LocalServer.Url;
            _ = Phone.Platform;
            var answer = await new RenrelorSmlib().SQLExecute("CP_NoSuchProcedure", "x");
            Assert.False(answer.status);
            Assert.Null(answer.data);
            Assert.Contains("CP_NoSuchProcedure", answer.message);
        }

        [Fact]
        public async Task AnUnknownCustomerIsNotFound()
        {
            _ = LocalServer.Url;
            _ = Phone.Platform;
            Phone.Run(() => { new UserInfo().logout(); return 0; }); // no customer's token either
            var answer = await new RenrelorSmlib().SQLExecute("CP_Mobi_LoadDataUser", "DV01#0900000000");
            Assert.False(answer.status);
            Assert.Contains("0900000000", answer.message);
        }

        static async Task<ReturnData> Ask(string procedure, string parameters)
        {
            _ = LocalServer.Url;
            _ = Phone.Platform;
            return await new RenrelorSmlib().SQLExecute(procedure, parameters, false);
        }

        [Fact]
        public async Task ASeatHeldOnTheDaySearchedIsBoughtForWhatItCostsAndLeavesTheCart()
        {
            _ = LocalServer.Url;
            server::ObneVan.Server.ServerApp.LoadCustomers();
            var map = await Ask("CP_Mobi_VTHK_SoDoGhe", "CH02#20261221");
            Assert.Equal("SR02-20261221", map.data.Tables(0)[0]["stt_rec"]);
            Assert.Equal(new System.DateTime(2026, 12, 21, 13, 30, 0), map.data.Tables(0)[0]["Ngay"]);
            await Ask("CP_Mobi_VTHK_SaveCart", "SR02-20261221#LT01#<DMCART><VITRI>B01</VITRI><TEN_VITRI>B01</TEN_VITRI><GIA_VE>200000</GIA_VE></DMCART>#DV01#0987654321");
            Assert.Equal(1L, (await Ask("CP_MobiKH_Tinh_So_Luong", "DV01#0987654321")).data.Tables(0)[0]["SL_Ve"]);
            Assert.Equal("Chiều đi 21/12/2026", (await Ask("CP_MoBi_VTHK_DsDatCho", "A#DV01#0987654321")).data.Tables(2)[0]["displayGroup"]);
            Assert.Equal("1", (await Ask("CP_Mobi_VTHK_SoDoGhe", "CH02#20261221")).data.Tables(2).First(r => (string)r["ViTri"] == "B01")["Is_ban"]);
            Assert.Equal("0", (await Ask("CP_Mobi_VTHK_SoDoGhe", "CH02#20261220")).data.Tables(2).First(r => (string)r["ViTri"] == "B01")["Is_ban"]);

            var bought = await Ask("CP_Mobi_VTHK_BanVe_Save", "C01#01.03#127.0.0.1#A##<VTHK_CTVE></VTHK_CTVE>#DV01#0987654321");
            Assert.Equal("20000000", bought.data.Tables(2).First(r => (string)r["key"] == "vnp_Amount")["value"]);
            string booking = (string)bought.data.Tables(0)[0]["Id_ve"];
            var transfer = await Ask("CP_Mobi_VTHK_ThanhToanCk", booking + "###DV01#0987654321");
            Assert.Equal(booking + " 0987654321", transfer.data.Tables(0)[0]["Noi_dung"]);
            Assert.Equal("200,000 đ", transfer.data.Tables(0)[0]["So_Tien"]);
            Assert.Equal(0L, (await Ask("CP_MobiKH_Tinh_So_Luong", "DV01#0987654321")).data.Tables(0)[0]["SL_Ve"]);
            // A ticket of a booking costs what is left to pay on it.
            var ticket = await Ask("CP_Mobi_VTHK_ThanhToan", "02#127.0.0.1#A#VE01#VE0001#DV01#0912345678");
            Assert.Equal("15000000", ticket.data.Tables(2).First(r => (string)r["key"] == "vnp_Amount")["value"]);
        }

        [Fact]
        public async Task QuotesAndPricesFollowWhatIsAsked()
        {
            var parcel = await Ask("CP_Mobi_VTHH_GetGiaCuoc", "<VTHH_YCGUIHANG><KHOI_LUONG>2.0000</KHOI_LUONG><KHOI_LUONG_THUC>4.0000</KHOI_LUONG_THUC></VTHH_YCGUIHANG>#DV01#0912345678");
            Assert.Equal("60,000 đ", parcel.data.Tables(0)[0]["strGia_Cuoc"]);
            var room = await Ask("CP_Mobi_Ks_TienPhong", "KS01#STD#<KS_YCDATPHONG><SL_PHONG>2.0000</SL_PHONG><SL_DEM>3.0000</SL_DEM></KS_YCDATPHONG>#DV01#0912345678");
            Assert.Equal("5,400,000 đ", room.data.Tables(0)[0]["Tien_NT"]);
            var points = await Ask("CP_Web_VTHK_BanVe_GetDoiDiem", "A#1#VE0001#0#300#DV01#0912345678");
            Assert.Equal(("30,000 đ", "120,000 đ"), ((string)points.data.Tables(0)[0]["strDoi_Diem"], (string)points.data.Tables(0)[0]["strCon_Lai"]));
            Assert.Equal("Hạng Vàng", (await Ask("CP_Mobi_VTHK_DoiDiem", "A#<DMCART><ID_CART>C01</ID_CART><VITRI>A02</VITRI></DMCART>#DV01#0987654321")).data.Tables(0)[0]["Ten_Hang"]);
        }

        [Fact]
        public async Task ListsKeepTheRowsOfTheDatesAskedFor()
        {
            var tickets = await Ask("CP_Mobi_VTHK_DsVe", "A#20261201#20261221#1#DV01#0912345678");
            Assert.Equal(new[] { "DC0001" }, tickets.data.Tables(0).Select(r => (string)r["Ma_Dat_Cho"]));
            Assert.Empty(tickets.data.Tables(2)); // the history of November
            Assert.Equal(new System.DateTime(2026, 12, 1), tickets.data.Tables(4)[0]["Ngay_CT1"]);
            Assert.Equal(2, (await Ask("CP_Mobi_VTHK_DsVe", "A#20261201#20261221#0#DV01#0912345678")).data.Tables(0).Count);
            var revenue = await Ask("CP_RPT_DoanhThu", "20261201#20261215#DN-HUE");
            Assert.Equal(new[] { "Đà Nẵng - Huế 90", "Tổng cộng 90" }, revenue.data.Tables(0).Select(r => r["Ten_Tuyen"] + " " + r["So_Ve"]));
            var parcels = await Ask("CP_Mobi_VTHH_DsDonHang", "20261101#20261130#DV01#0987654321");
            Assert.Empty(parcels.data.Tables(0));
            Assert.Equal(new[] { "DH0902 01", "DH0901 02" }, parcels.data.Tables(2).Select(r => r["Ma_DH"] + " " + r["Loai_Don"]));
        }

        [Fact]
        public async Task ARecordAskedForByItsCodeIsThatRecordOrNotFound()
        {
            Assert.Equal("Đà Nẵng - Quảng Ngãi", (await Ask("CP_Mobi_VTHK_DanhGia", "VE0003")).data.Tables(0)[0]["Ten_tuyen"]);
            Assert.Equal("Khách sạn Bãi Biển", (await Ask("CP_Mobi_Ks_CTYeuCau", "YC02")).data.Tables(0)[0]["Ten_KS"]);
            Assert.Equal("DH0101", (await Ask("CP_Mobi_VTHH_HuyLoad", "DH0101")).data.Tables(0)[0]["Ma_DH"]);
            var unknown = await Ask("CP_Mobi_VTHK_ViTriXe", "VE9999");
            Assert.False(unknown.status);
            Assert.Contains("VE9999", unknown.message);
        }

        [Fact]
        public async Task HubCarriesAMessageFromOneListenerToAnother()
        {
            string hub = LocalServer.Url + "/hubservice";
            var sender = new SignalRListener { token = "TK-AN" };
            var receiver = new SignalRListener { token = "TK-BINH" };
            var got = new TaskCompletionSource<SignalRListener.MsgReceiveEventArgs>();
            receiver.MsgReceiveEvent += (s, e) => got.TrySetResult(e);
            sender.StartListen(hub);
            receiver.StartListen(hub);
            while (sender.hubConnection?.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected
                || receiver.hubConnection?.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                await Task.Delay(20);
            await sender.SendMsgAsync("seat A1 held");
            var message = await got.Task.WaitAsync(System.TimeSpan.FromSeconds(10));
            Assert.Equal("TK-AN", message.idToken);
            Assert.Equal("seat A1 held", message.Msgdata);
        }
    }
}
