extern alias server;
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using server::ObneVan.Server;

namespace ObneVan.Tests
{
    /// <summary>The stand-in server, started in-process on a free loopback port, with the app pointed at it.</summary>
    public static class LocalServer
    {
        static readonly Lazy<string> url = new Lazy<string>(() =>
        {
            // The phone's storage of these tests lives in a folder of their own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "obnevan-tests-" + Guid.NewGuid().ToString("N")));
            var app = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            string address = app.Urls.First();
            Environment.SetEnvironmentVariable("OBNEVAN_API", address + "/");
            Environment.SetEnvironmentVariable("OBNEVAN_HUB", address + "/hubservice");
            Environment.SetEnvironmentVariable("OBNEVAN_IMGUR", address);
            Environment.SetEnvironmentVariable("OBNEVAN_MAIL_CERT", ServerApp.MailCertificate);
            new framewordv2.UserInfo().ServerName = address + "/";
            return address;
        });

        public static string Url => url.Value;
    }
}
