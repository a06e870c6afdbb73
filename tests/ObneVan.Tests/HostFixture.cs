using System;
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

        /// <summary>Starts the app as the head does: the application on the platform, then its screen.</summary>
        public static Screen StartApp()
        {
            _ = LocalServer.Url;
            var platform = Platform;
            platform.LoadApplication(() => new mobiapv2.App());
            return new Screen(platform);
        }

        public static T Run<T>(Func<T> work)
        {
            T result = default;
            Platform.Invoke(() => result = work());
            Platform.Settle(100);
            return result;
        }
    }
}
