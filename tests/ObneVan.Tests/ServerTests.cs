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
            // Arguments travel as a single '#'-separated string, with empty positions where a
            // value is not given.
            var login = await lib.SQLExecute("CP_MobiSysLogin_KH", "#device##+84912345678#");
            Assert.True(login.status);
            Assert.Equal("Y", login.data.Tables(0)[0]["Status"]);
            Assert.Equal("+84", login.data.Tables(1)[0]["ma_vung"]);
            // The template row has the same keys as a real row, so a table still knows its columns
            // when it has no rows.
            Assert.Equal(login.data.Tables(0)[0].Keys, login.data.Tables(0).itemtemp.Keys);

            var wrong = await lib.SQLExecute("CP_MobiSysLoginCheckOTP", "device#+84912345678##OTP-AN#000000");
            Assert.Equal("N", wrong.data.Tables(0)[0]["Status"]);
            Assert.Empty(wrong.data.Tables(1));
            // An empty table still reports its columns through Columns().
            Assert.Contains("Ma_NN", wrong.data.Tables(1).Columns());
            // noRow stays null even when a table in the answer is empty.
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
            // After logout the request carries no customer token, so the failure comes only from
            // the unknown number.
            Phone.Run(() => { new UserInfo().logout(); return 0; }); // no customer's token either
            var answer = await new RenrelorSmlib().SQLExecute("CP_Mobi_LoadDataUser", "DV01#0900000000");
            Assert.False(answer.status);
            Assert.Contains("0900000000", answer.message);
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
            // Nothing is sent until both connections report Connected, checked every 20 ms.
            while (sender.hubConnection?.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected
                || receiver.hubConnection?.State != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                await Task.Delay(20);
            await sender.SendMsgAsync("seat A1 held");
            // The wait is capped at 10 seconds, so a message that never arrives fails the test
            // instead of hanging the run.
            var message = await got.Task.WaitAsync(System.TimeSpan.FromSeconds(10));
            // idToken carries the sender's token, which tells the receiver who sent the message.
            Assert.Equal("TK-AN", message.idToken);
            Assert.Equal("seat A1 held", message.Msgdata);
        }
    }
}
