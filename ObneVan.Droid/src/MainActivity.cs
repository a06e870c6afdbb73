using System;
using System.Text;
using ObneVan.Host;

namespace ObneVan.Droid
{
    /// <summary>
    /// What the Android head's main activity did, on this machine: start the platform (the host
    /// stand-in), load the application, then run the main loop (the text screen).
    /// </summary>
    public static class MainActivity
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Console.InputEncoding = Encoding.UTF8;
            var platform = HostPlatform.Start();
            platform.LoadApplication(() => new mobiapv2.App());
            new Screen(platform).RunLoop(Console.In, Console.Out);
        }
    }
}
