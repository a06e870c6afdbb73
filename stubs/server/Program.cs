// Stand-in for the operator's API server (a business back end that can't be had here): it speaks
// the app's wire protocol and answers each procedure from its data file data/<procedure>.json, an
// ordered list of answers, each with an optional regular expression ("match") over strParametter;
// the first that matches answers. It also hosts the image upload of the image host and the SignalR
// hub, and a mail receiver (SmtpServer) that prints each mail it gets. Run: dotnet run --project stubs/server -- --urls http://127.0.0.1:5080
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using framewordv2.Module;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObneVan.Server
{
    public static class ServerApp
    {
        public static void Main(string[] args)
        {
            var app = Build(args);
            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("[server] listening on " + string.Join(", ", app.Urls)
                + $"; mail on port {MailPort}, certificate {MailCertificate}"));
            app.Run();
        }

        /// <summary>Payments that a test has marked paid (by the procedure's strParametter); none otherwise.</summary>
        public static ConcurrentDictionary<string, bool> Paid { get; } = new ConcurrentDictionary<string, bool>();

        /// <summary>The mails the receiver got, as their text.</summary>
        public static ConcurrentQueue<string> Mails { get; } = new ConcurrentQueue<string>();

        /// <summary>The mail receiver's port, and the SHA-256 hash of the certificate it offers for STARTTLS.</summary>
        public static int MailPort { get; private set; }
        public static string MailCertificate { get; private set; }

        static readonly ConcurrentDictionary<string, byte[]> images = new ConcurrentDictionary<string, byte[]>();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSignalR();
            var app = builder.Build();
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");

            app.MapPost("/api/cyberapi", async (HttpContext http) =>
            {
                string body = (await new StreamReader(http.Request.Body).ReadToEndAsync()).Trim().Trim('\'', '"');
                // The payload is JSON encoded twice: a JSON string whose text is the request object.
                var request = JObject.Parse(JsonConvert.DeserializeObject<string>(RenrelorCompress.Decompress(body)));
                var call = request["Renrelor-data"];
                var answer = Answer(dataDir, (string)call["FunctionName"], (string)call["strParametter"] ?? "");
                return Results.Text("\"" + RenrelorCompress.Compress(JObject.Parse(Links(answer, http))) + "\"", "application/json");
            });

            app.MapPost("/api/RenrelorApiFile", async (HttpContext http) =>
            {
                var request = JObject.Parse(await new StreamReader(http.Request.Body).ReadToEndAsync());
                var call = request["Renrelor-data"];
                var answer = Answer(dataDir, (string)call["FunctionName"], call["strParametter"]?.ToString(Formatting.None) ?? "");
                return Results.Text(Links(answer, http), "application/json");
            });

            app.MapPost("/3/image", async (HttpContext http) =>
            {
                var request = JObject.Parse(await new StreamReader(http.Request.Body).ReadToEndAsync());
                string id = Guid.NewGuid().ToString("N").Substring(0, 12);
                images[id] = Convert.FromBase64String((string)request["image"]);
                string link = $"{http.Request.Scheme}://{http.Request.Host}/i/{id}.jpg";
                return Results.Json(new { success = true, status = 200, data = new { id, link } });
            });
            app.MapGet("/i/{id}.jpg", (string id) => images.TryGetValue(id, out var bytes) ? Results.Bytes(bytes, "image/jpeg") : Results.NotFound());

            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new Microsoft.Extensions.FileProviders.PhysicalFileProvider(Path.Combine(AppContext.BaseDirectory, "data", "files")),
                RequestPath = "/files",
            });
            app.MapHub<Hub>("/hubservice");
            StartMail(app.Lifetime.ApplicationStopping);
            return app;
        }

        /// <summary>The first answer of the procedure's data file whose "match" fits the parameters.</summary>
        public static JObject Answer(string dataDir, string procedure, string parameters)
        {
            string file = Directory.Exists(dataDir)
                ? Directory.GetFiles(dataDir, "*.json").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), procedure, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                return Failure($"The server has no procedure {procedure}.");
            foreach (JObject answer in JArray.Parse(File.ReadAllText(file)))
            {
                string match = (string)answer["match"];
                if (match != null && !Regex.IsMatch(parameters, match)) continue;
                if ((bool?)answer["paid"] == true && !Paid.ContainsKey(parameters)) continue;
                var result = new JObject
                {
                    ["status"] = answer["status"] ?? true,
                    ["message"] = answer["message"] ?? "",
                    ["data"] = answer["data"] ?? JValue.CreateNull(),
                    ["noRow"] = answer["noRow"] ?? JValue.CreateNull(),
                };
                Console.WriteLine($"[server] {procedure} {parameters}");
                return result;
            }
            return Failure($"The server has no answer of {procedure} for these parameters.");
        }

        /// <summary>Links in the data are written "{server}/files/...": they point at this server as the app reaches it;
        /// the mail server is "{mailhost}" and "{mailport}".</summary>
        static string Links(JObject answer, HttpContext http) =>
            answer.ToString(Formatting.None).Replace("{server}", http.Request.Scheme + "://" + http.Request.Host)
                .Replace("{mailhost}", http.Request.Host.Host).Replace("{mailport}", MailPort.ToString());

        /// <summary>Receives mail on the loopback interface, STARTTLS with a certificate made for this run. The port is the
        /// first free one from 2525: the app reads it as a 16-bit number.</summary>
        static void StartMail(System.Threading.CancellationToken stop)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            var certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            MailCertificate = certificate.GetCertHashString(HashAlgorithmName.SHA256);
            for (MailPort = 2525; ; MailPort++)
            {
                try { var probe = new TcpListener(IPAddress.Loopback, MailPort); probe.Start(); probe.Stop(); break; }
                catch (SocketException) { }
            }
            var options = new SmtpServer.SmtpServerOptionsBuilder().ServerName("127.0.0.1")
                .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, MailPort)).Certificate(certificate)).Build();
            var services = new SmtpServer.ComponentModel.ServiceProvider();
            services.Add(new MailStore());
            _ = new SmtpServer.SmtpServer(options, services).StartAsync(stop);
        }

        sealed class MailStore : SmtpServer.Storage.MessageStore
        {
            public override Task<SmtpServer.Protocol.SmtpResponse> SaveAsync(SmtpServer.ISessionContext context, SmtpServer.IMessageTransaction transaction,
                ReadOnlySequence<byte> buffer, System.Threading.CancellationToken cancellationToken)
            {
                string mail = Encoding.UTF8.GetString(buffer.ToArray());
                Mails.Enqueue(mail);
                Console.WriteLine(string.Join(Environment.NewLine, mail.Split("\r\n").Select(line => "[mail] " + line)));
                return Task.FromResult(SmtpServer.Protocol.SmtpResponse.Ok);
            }
        }

        static JObject Failure(string message)
        {
            Console.WriteLine("[server] " + message);
            return new JObject { ["status"] = false, ["message"] = message, ["data"] = JValue.CreateNull(), ["noRow"] = JValue.CreateNull() };
        }
    }

    /// <summary>The hub: a client registers with its token; a message goes to the other connections.</summary>
    public class Hub : Microsoft.AspNetCore.SignalR.Hub
    {
        public Task Register(string token) => Groups.AddToGroupAsync(Context.ConnectionId, "t:" + (token ?? ""));
        public Task SendMessage(string token, string message) => Clients.Others.SendAsync("ReceiveMessage", token, message);
    }
}
