/*
 * Checks the start sequence: the splash page first, then the login page with the +84 region set,
 * then a notification while logged out that sends the app back through the splash. Page changes
 * are recorded by watching the application's MainPage property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObneVan.Host;
using framewordv2;
using framewordv2.View;
using Xamarin.Forms;
using Xunit;

namespace ObneVan.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheLoginPageAndANotificationWhileLoggedOutGoesBackToTheSplash()
        {
            var screen = Phone.StartLoggedOut();
            // The main page is read before Settle, while the splash is still on screen.
            var splash = Assert.IsType<FlashScreen>(Phone.Run(() => Application.Current.MainPage));
            screen.Settle();
            Assert.Contains(Screen.Descendants(splash).OfType<Label>(), l => l.Text.StartsWith("©" + DateTime.Now.Year));
            Assert.IsType<RenrelorLogin>(screen.CurrentPage);
            Assert.Contains("button: +84", screen.Render()); // set as the page appeared
            // The splash has loaded the default data, whose banners the parcel page starts with.
            Assert.Equal(2, Phone.Run(() => renrelorDefault.dsDataDefault.Tables("QC_Qty").Count));

            var shown = new List<Type>();
            // The handler is attached on the main thread and records the type of each new main
            // page.
            Phone.Run(() => { Application.Current.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") shown.Add(Application.Current.MainPage.GetType()); }; return 0; });
            screen.Execute("notify FrmCTVe CP_X A");
            // Exactly two changes in this order: the splash, then the login page again.
            Assert.Equal(new[] { typeof(FlashScreen), typeof(RenrelorLogin) }, shown);
        }
    }
}
