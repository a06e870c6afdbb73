/*
 * Wraps a SignalR hub connection as a process-wide singleton. Messages from the hub's
 * "ReceiveMessage" call are re-raised as MsgReceiveEvent carrying the sender id and the text.
 * Starting the connection and registering token run as one stored task. SendMsgAsync waits for
 * that task, reconnects if the connection is disconnected, registers again, and then sends.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;

namespace framewordv2
{
    public class SignalRListener
    {
        public class MsgReceiveEventArgs : EventArgs
        {
            public string idToken { get; set; }
            public string Msgdata { get; set; }
            public MsgReceiveEventArgs(string IdToken, string msgData)
            {
                this.idToken = IdToken;
                this.Msgdata = msgData;
            }

        }
        public delegate void MsgReceiveEventHandler(object sender, MsgReceiveEventArgs e);
        public event MsgReceiveEventHandler MsgReceiveEvent;

        public HubConnection hubConnection;
        public string token;
        /// <summary>
        /// The method is async void, so callers cannot await it and start errors are swallowed by
        /// the catch.
        /// </summary>
        public async void StartListen(string url)
        {
            try
            {
                hubConnection = new HubConnectionBuilder().WithUrl(url).Build();
                hubConnection.On<string, string>("ReceiveMessage", (user, dataMsg) =>
                {
                    V_EventData(user, dataMsg);
                });
                // The task is stored before it is awaited so that SendMsgAsync can wait for the
                // first connection attempt.
                startTask = StartAndRegisterAsync();
                await startTask;
            }
            catch (Exception)
            {
                // The connection stays disconnected, and SendMsgAsync starts it again.
            }
        }
        private Task startTask;
        private async Task StartAndRegisterAsync()
        {
            await hubConnection.StartAsync();
            // Register sends the value of token as it stands after StartAsync completes.
            await hubConnection.SendAsync("Register", token);
        }
        public static SignalRListener instance;
        /// <summary>
        /// Only the first call builds and starts a connection. Later calls return the same instance
        /// and ignore url.
        /// </summary>
        public static SignalRListener getInstanceAsync(string url)
        {
            if (instance == null)
            {
                instance = new SignalRListener();
                instance.StartListen(url);
            }
            return instance;
        }
        public async Task SendMsgAsync(string dataMsg)
        {
            // A faulted start is not awaited again, since that would rethrow. The disconnected
            // check below restarts the connection instead.
            if (startTask != null && !startTask.IsFaulted)
            {
                await startTask;
            }
            // A restart also re-registers token, so the hub can associate the new connection with
            // this client before the message is sent.
            if (hubConnection.State == HubConnectionState.Disconnected)
            {
                await hubConnection.StartAsync();
                await hubConnection.SendAsync("Register", token);
            }
            await hubConnection.SendAsync("SendMessage", token, dataMsg);
        }
        void V_EventData(string user, string dataMsg)
        {
            MsgReceiveEvent?.Invoke(this, new MsgReceiveEventArgs(user, dataMsg));
        }
    }
}
