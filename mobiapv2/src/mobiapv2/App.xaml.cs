/*
 * Sets up the app: Android keyboard resizing, the license, a notification-open handler, the flash
 * screen and, for a logged-in user, a background location-permission check. Opened notifications
 * pick a form from three payload keys. On start, the app gets a SignalR listener for a hub URL
 * read from an environment variable, with a default.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OneSignalSDK.Xamarin.Core;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

namespace mobiapv2
{
    public partial class App : Xamarin.Forms.Application
    {
        public framewordv2.Module.ThongBao thongbao;
        framewordv2.SignalRListener sign;
        public App()
        {
            InitializeComponent();
            Application.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            
            renrelorDefault.license();

            thongbao = new framewordv2.Module.ThongBao("");
            thongbao.Mothongbao += V_MoThongBao;

            var user = new framewordv2.UserInfo();
            // The OBNEVAN_API variable is used when set; otherwise the default URL is used.
            user.ServerName = Environment.GetEnvironmentVariable("OBNEVAN_API") ?? "https://api.operator.example/";
            MainPage = new framewordv2.View.FlashScreen();
            if (renrelorDefault.isLogin)
            {
                // This runs without being awaited, so the constructor returns before the
                // permission check finishes.
                checkShareLocation();
            }
        }
        private async void checkShareLocation()
        {
            // This only reads the permission status and never asks for the permission.
            if (await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted)
            {
                // After the five-second wait, the alert shows on whatever page MainPage is at that
                // moment.
                await Task.Delay(5000);
                await MainPage.DisplayAlert("Thông báo", "Cấp quyền vị trí để tiếp tục sử dụng dịch vụ", "Ok");
                // This opens the app's system settings page, and the status is not checked again
                // afterwards.
                AppInfo.ShowSettingsUI();
            }
        }
        void V_MoThongBao(NotificationOpenedResult result)
        {
            Dictionary<string, object> payload = result.notification.additionalData;
            if (payload != null)
            {
                dynamic PAGENAME = null;
                dynamic CP_NAME = null;
                dynamic STRPARAMETER = null;
                payload.TryGetValue("PAGENAME", out PAGENAME);
                payload.TryGetValue("CP_NAME", out CP_NAME);
                payload.TryGetValue("STRPARAMETER", out STRPARAMETER);
                // With no logged-in user, the flash screen replaces the main page and the
                // notification's target form is dropped.
                if (!renrelorDefault.isLogin)
                {
                    framewordv2.View.FlashScreen fla = new framewordv2.View.FlashScreen();
                    App.Current.MainPage = fla;
                    return;
                }
                // Each value is used with ToString, and a payload missing any of these three keys
                // passes an empty string for it.
                thongbao.CallForm((PAGENAME ?? "").ToString(), (CP_NAME ?? "").ToString(), (STRPARAMETER ?? "").ToString());
            }
        }

        protected override void OnStart()
        {
            // The OBNEVAN_HUB variable gives the hub URL, and the default is used when it is
            // unset.
            sign = framewordv2.SignalRListener.getInstanceAsync(Environment.GetEnvironmentVariable("OBNEVAN_HUB") ?? "https://operator.example/hubservice");
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
