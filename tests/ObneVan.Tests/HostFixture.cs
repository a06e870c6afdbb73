extern alias server;
using System;
using System.Linq;
using framewordv2;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using ObneVan.Host;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ObneVan.Tests
{
    /// <summary>The platform stand-in, started once for the test run, with an application on screen.</summary>
    public static class Phone
    {
        static readonly object gate = new object();
        public static HostPlatform Platform
        {
            get
            {
                lock (gate)
                {
                    var p = HostPlatform.Start();
                    p.Invoke(() => { if (Application.Current == null) Application.Current = new Application { MainPage = new ContentPage() }; });
                    return p;
                }
            }
        }

        /// <summary>The screen of the app the last test started.</summary>
        static Screen shown;

        /// <summary>Starts the app as the head does: the application on the platform, then its screen.</summary>
        public static Screen StartApp()
        {
            _ = LocalServer.Url;
            server::ObneVan.Server.ServerApp.LoadCustomers(); // each test starts from the server's data
            var platform = Platform;
            // The alerts a test left open are answered, so that the handlers waiting for them end.
            while (shown?.OpenAlert != null) shown.Execute("no");
            // A phone runs one app: the one a test started before no longer gets the notifications.
            typeof(OneSignalSDK.Xamarin.OneSignalClient).GetField("NotificationOpened", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(OneSignalSDK.Xamarin.OneSignal.Default, null);
            Run(() => { foreach (var popup in SfPopupLayout.OpenPopups.ToList()) popup.IsOpen = false; return 0; });
            platform.LoadApplication(() => new mobiapv2.App());
            return shown = new Screen(platform);
        }

        /// <summary>Starts the app with no customer signed in.</summary>
        public static Screen StartLoggedOut()
        {
            _ = LocalServer.Url;
            Run(() => { var user = new UserInfo { UserName = "", Email = "" }; user.logout(); return 0; });
            return StartApp();
        }

        /// <summary>Starts the app with a customer of the server's data remembered (the first, or the second): it opens on the main page.</summary>
        public static Screen StartSignedIn(bool second = false)
        {
            _ = LocalServer.Url;
            Run(() => second ? new UserInfo { strTokenId = "TK-BINH", UserName = "0987654321", Email = "binh@example.com" }
                : new UserInfo { strTokenId = "TK-AN", UserName = "0912345678", Email = "an@example.com" });
            var screen = StartApp();
            screen.Settle();
            return screen;
        }

        /// <summary>The message of the alert on screen, which the user then dismisses.</summary>
        public static string Alert(this Screen screen)
        {
            string message = (screen.OpenAlert as Xamarin.Forms.Internals.AlertArguments)?.Message;
            screen.Execute("yes");
            return message;
        }

        /// <summary>Does what the user does on the main thread, then lets the app settle.</summary>
        public static void Act(this Screen screen, Action action)
        {
            Platform.Invoke(action);
            screen.Settle();
        }

        /// <summary>An element the page (or view) names.</summary>
        public static T Named<T>(this Element root, string name) where T : Element => Run(() => root.FindByName<T>(name));

        /// <summary>Taps the list's first item whose row fits.</summary>
        public static void TapItem(this Screen screen, SfListView list, Func<RenrelorDataRow, bool> which) =>
            screen.Act(() => Screen.Tap(list.Children.First(c => c.BindingContext is RenrelorDataRow r && which(r)), "item", list));

        /// <summary>The number of the element whose line on the screen shows this text (the shortest such line, the first of equals), as the user reads it.</summary>
        public static string NumberOf(this Screen screen, string text, bool inPopup = false)
        {
            string shown = screen.Render();
            if (inPopup) shown = shown.Substring(shown.LastIndexOf("-- popup"));
            var line = shown.Split('\n').Where(l => l.Contains(text) && System.Text.RegularExpressions.Regex.IsMatch(l, @"\[\d+\]"))
                .OrderBy(l => l.Trim().Length).First();
            return System.Text.RegularExpressions.Regex.Match(line, @"\[(\d+)\]").Groups[1].Value;
        }

        /// <summary>On the home page, the places of a search from Đà Nẵng to Huế.</summary>
        public static void PickDaNangToHue(this Screen screen)
        {
            foreach (var (field, place) in new[] { ("Điểm khởi hành", "item: Đà Nẵng"), ("Chọn điểm đến", "item: Huế") })
            {
                screen.TapOn(field);
                screen.TapOn("GroupHeader: Miền Trung");
                screen.TapOn(place);
            }
        }

        /// <summary>Taps the element whose line shows this text.</summary>
        public static void TapOn(this Screen screen, string text, bool inPopup = false) => screen.Execute("tap " + screen.NumberOf(text, inPopup));

        /// <summary>The first element of this type in the popup on top.</summary>
        public static T InPopup<T>() => Run(() => Screen.Descendants(SfPopupLayout.OpenPopups.Last().ShownContent).OfType<T>().First());

        public static T Run<T>(Func<T> work)
        {
            if (!Platform.IsInvokeRequired) return work();
            T result = default;
            Platform.Invoke(() => result = work());
            Platform.Settle(100, userToAnswer: () => shown?.OpenAlert != null);
            return result;
        }
    }
}
