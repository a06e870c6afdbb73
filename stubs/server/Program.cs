// Stand-in for the operator's API server (a business back end that can't be had here): it speaks
// the app's wire protocol and answers each procedure from its data file data/<procedure>.json, an
// ordered list of answers, each with an optional regular expression ("match") over strParametter;
// the first that matches answers. Answers are filled from the request and from the customer it names
// (data/customers.json: profile fields, which saves change, and the cart), within one run. It also
// hosts the image upload of the image host and the SignalR hub, and a mail receiver (SmtpServer) that
// prints each mail it gets. Run: dotnet run --project stubs/server -- --urls http://127.0.0.1:5080
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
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

        /// <summary>The known customers by phone (data/customers.json), as this run has changed them.</summary>
        static ConcurrentDictionary<string, JObject> customers = new ConcurrentDictionary<string, JObject>();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSignalR();
            var app = builder.Build();
            string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            customers = new ConcurrentDictionary<string, JObject>(JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "customers.json")))
                .Properties().ToDictionary(p => p.Name, p => (JObject)p.Value));

            app.MapPost("/api/cyberapi", async (HttpContext http) =>
            {
                string body = (await new StreamReader(http.Request.Body).ReadToEndAsync()).Trim().Trim('\'', '"');
                // The payload is JSON encoded twice: a JSON string whose text is the request object.
                var request = JObject.Parse(JsonConvert.DeserializeObject<string>(RenrelorCompress.Decompress(body)));
                var call = request["Renrelor-data"];
                var answer = Answer(dataDir, (string)call["FunctionName"], (string)call["strParametter"] ?? "", (string)request["Renrelor-Token"]);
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

        /// <summary>The first answer of the procedure's data file whose "match" fits the parameters, filled in: "{#n}" is
        /// the parameters' n-th field (fields are joined with '#'), "{date#n}" that field's yyyyMMdd date (today when it
        /// has none), "{customer.X}" the field X of the customer whose phone is the last field, or else whose token the
        /// request carries. An answer that names a customer field or "saves" needs a known customer. "saves" writes the
        /// request into the customer: "xml" the fields of the XML sent (those the customer has), or {"X": n} field n into X.</summary>
        public static JObject Answer(string dataDir, string procedure, string parameters, string token = null)
        {
            Console.WriteLine($"[server] {procedure} {parameters}");
            string file = Directory.Exists(dataDir)
                ? Directory.GetFiles(dataDir, "*.json").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), procedure, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                return Failure($"The server has no procedure {procedure}.");
            string[] fields = parameters.Split('#');
            if (!customers.TryGetValue(fields[^1], out var customer))
                customer = customers.Values.FirstOrDefault(c => !string.IsNullOrEmpty(token) && (string)c["token"] == token);
            foreach (JObject answer in JArray.Parse(File.ReadAllText(file)))
            {
                string match = (string)answer["match"];
                if (match != null && !Regex.IsMatch(parameters, match)) continue;
                if ((bool?)answer["paid"] == true && !Paid.ContainsKey(parameters)) continue;
                if (customer == null && (answer["saves"] != null || answer.ToString().Contains("{customer.")))
                    return Failure($"The server has no customer {fields[^1]}.");
                lock (customers)
                {
                    Save(answer["saves"], customer, parameters, fields);
                    var result = new JObject
                    {
                        ["status"] = answer["status"] ?? true,
                        ["message"] = answer["message"] ?? "",
                        ["data"] = Fill(answer["data"]?.DeepClone() ?? JValue.CreateNull(), fields, customer),
                        ["noRow"] = answer["noRow"] ?? JValue.CreateNull(),
                    };
                    Procedures.Answer(procedure, answer, result, fields, customer, customers.Values);
                    return result;
                }
            }
            return Failure($"The server has no answer of {procedure} for these parameters.");
        }

        static readonly Regex placeholder = new Regex(@"\{(#\d+|date#\d+|customer\.\w+)\}");

        /// <summary>Fills the placeholders of the answer's strings; a string that is one placeholder takes the value's type.</summary>
        static JToken Fill(JToken token, string[] fields, JObject customer)
        {
            JToken Value(string name)
            {
                if (name.StartsWith("customer.")) return customer[name.Substring(9)] ?? "";
                string field = fields.ElementAtOrDefault(int.Parse(name.Substring(name.IndexOf('#') + 1))) ?? "";
                if (!name.StartsWith("date")) return field;
                return (DateTime.TryParseExact(field, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.Today)
                    .ToString("yyyy-MM-ddTHH:mm:ss");
            }
            switch (token)
            {
                case JContainer container:
                    foreach (var child in container.Children().ToList())
                        if (child is JProperty property) property.Value = Fill(property.Value, fields, customer);
                        else child.Replace(Fill(child, fields, customer));
                    return token;
                case JValue value when value.Type == JTokenType.String:
                    string text = (string)value;
                    var whole = placeholder.Match(text);
                    if (whole.Success && whole.Length == text.Length) return Value(whole.Groups[1].Value).DeepClone();
                    return placeholder.Replace(text, m => Value(m.Groups[1].Value).ToString());
            }
            return token;
        }

        static void Save(JToken saves, JObject customer, string parameters, string[] fields)
        {
            if (saves == null) return;
            if (saves.Type == JTokenType.String)
            {
                foreach (var row in XmlRows(parameters))
                    foreach (var (tag, text) in row)
                    {
                        var property = customer.Properties().FirstOrDefault(p => string.Equals(p.Name, tag, StringComparison.OrdinalIgnoreCase));
                        if (property != null) property.Value = Typed(text, property.Value);
                    }
                return;
            }
            foreach (var property in ((JObject)saves).Properties())
                customer[property.Name] = fields.ElementAtOrDefault((int)property.Value) ?? "";
        }

        /// <summary>A value of the request's XML in the type of the value it replaces: numbers, booleans ("1"/"0") and dates (yyyyMMdd).</summary>
        public static JToken Typed(string text, JToken old)
        {
            switch (old.Type)
            {
                case JTokenType.Integer: return (long)decimal.Parse(text, CultureInfo.InvariantCulture);
                case JTokenType.Float: return double.Parse(text, CultureInfo.InvariantCulture);
                case JTokenType.Boolean: return text == "1";
                case JTokenType.Date:
                    return DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? new JValue(date) : text;
            }
            return text;
        }

        /// <summary>The rows of the XML the app writes into a parameter (RenrelorSmodb.ConvertdataToXm): each an element
        /// per column, the text plain or in CDATA.</summary>
        public static List<List<(string tag, string text)>> XmlRows(string text) =>
            Regex.Matches(text, @"<(\w+)>((?:<(\w+)>.*?</\3>)*)</\1>", RegexOptions.Singleline).Select(row =>
                Regex.Matches(row.Groups[2].Value, @"<(\w+)>(?:<!\[CDATA\[(.*?)\]\]>|([^<]*))</\1>", RegexOptions.Singleline)
                    .Select(column => (column.Groups[1].Value, column.Groups[2].Success ? column.Groups[2].Value : column.Groups[3].Value)).ToList()).ToList();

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

    /// <summary>The back end's own rules for some procedures, applied to the answer of the data file: each customer's cart
    /// ("cart" of data/customers.json: seats held, by trip Stt_Rec, priced from the trip's seat map) and the seats that hold,
    /// the trip filter, and a report's dates.</summary>
    static class Procedures
    {
        public static void Answer(string procedure, JObject answer, JObject result, string[] fields, JObject customer, IEnumerable<JObject> everyone)
        {
            var data = result["data"] as JObject;
            var cart = customer?["cart"] as JArray;
            var empty = result["noRow"] as JArray ?? new JArray();
            if (answer["between"] is JArray between) // [table, date column, field of the first day, field of the last]
            {
                DateTime Day(int field) => DateTime.ParseExact(fields[field], "yyyyMMdd", CultureInfo.InvariantCulture);
                string table = (string)between[0];
                var rows = data[table].Where(r => (DateTime)r[(string)between[1]] >= Day((int)between[2]) && (DateTime)r[(string)between[1]] <= Day((int)between[3])).ToList();
                if (rows.Count == 0) { rows.Add(data[table][0]); empty.Add(data.Properties().ToList().FindIndex(t => t.Name == table)); }
                data[table] = new JArray(rows);
            }
            switch (procedure.ToUpperInvariant())
            {
                case "CP_MOBI_VTHK_SAVECART": // stt_rec#ID_LoTrinh#seats as XML#unit#user
                    foreach (var row in ServerApp.XmlRows(fields[2]))
                    {
                        if (cart.Any(s => (string)s["Stt_Rec"] == fields[0] && (string)s["ViTri"] == Column(row, "ViTri"))) continue;
                        int next = cart.Select(s => int.Parse(((string)s["Id_Cart"]).Substring(1))).DefaultIfEmpty(0).Max() + 1;
                        cart.Add(new JObject
                        {
                            ["Id_Cart"] = "C" + next.ToString("00"), ["Stt_Rec"] = fields[0], ["ID_LoTrinh"] = fields[1],
                            ["ViTri"] = Column(row, "ViTri"), ["Ten_ViTri"] = Column(row, "Ten_Vitri"),
                            ["Gia_ve"] = (long)decimal.Parse(Column(row, "Gia_ve"), CultureInfo.InvariantCulture),
                        });
                    }
                    int held = cart.Count(s => (string)s["Stt_Rec"] == fields[0]);
                    data["Table"][0]["SL_Ghe_Da_Chon"] = held;
                    data["Table"][0]["StrSL_Ghe_Da_Chon"] = $"Đã chọn {held} chỗ";
                    break;
                case "CP_MOBI_VTHK_XOACART": // A#ID_LoTrinh#Stt_Rec#seat#unit#user
                    foreach (var seat in cart.Where(s => (string)s["Stt_Rec"] == fields[2] && (string)s["ViTri"] == fields[3]).ToList())
                        seat.Remove();
                    break;
                case "CP_MOBI_VTHK_SODOGHE": // a seat in anyone's cart is taken
                    string trip = (string)data["Table"][0]["stt_rec"];
                    var taken = everyone.SelectMany(c => c["cart"] ?? new JArray()).Where(s => (string)s["Stt_Rec"] == trip).Select(s => (string)s["ViTri"]).ToList();
                    foreach (var seat in data["Table1"].Concat(data["Table2"]).Where(s => taken.Contains((string)s["ViTri"])))
                    {
                        seat["Is_ban"] = "1";
                        seat["BackColor_vitri"] = "#EAEAEA";
                    }
                    break;
                case "CP_MOBI_VTHK_DSDATCHO": // Table2 holds a row for each trip, Table3 a seat row for each: those of the cart's seats show
                    var trips = data["Table2"].Where(t => cart.Any(s => (string)s["Stt_Rec"] == (string)t["Stt_Rec"])).ToList();
                    var seats = cart.Select(s =>
                    {
                        var row = data["Table3"].First(r => (string)r["Stt_Rec"] == (string)s["Stt_Rec"]).DeepClone();
                        foreach (var column in new[] { "Id_Cart", "ViTri", "Ten_ViTri", "Gia_ve" }) row[column] = s[column];
                        return row;
                    }).ToList();
                    if (trips.Count == 0) { trips.Add(data["Table2"][0]); seats.Add(data["Table3"][0]); empty.Add(2); empty.Add(3); }
                    data["Table2"] = new JArray(trips);
                    data["Table3"] = new JArray(seats);
                    break;
                case "CP_MOBI_VTHK_DOIDIEM": // A#seats as XML#unit#user: a row for each seat sent
                    data["Table1"] = Each(data["Table1"][0], ServerApp.XmlRows(fields[1]));
                    foreach (var row in data["Table1"]) row["Ten_ViTri"] = row["ViTri"];
                    break;
                case "CP_MOBI_VTHK_DOIDIEM_SAVE": // A#seats as XML#unit#user: the points go to the ticked seats
                    var points = data["Table"][0];
                    data["Table"] = new JArray(ServerApp.XmlRows(fields[1]).Select(row => Column(row, "Is_Chon") == "1"
                        ? new JObject { ["Id_Cart"] = Column(row, "Id_Cart"), ["Doi_Diem"] = points["Doi_Diem"], ["So_Diem"] = points["So_Diem"] }
                        : new JObject { ["Id_Cart"] = Column(row, "Id_Cart"), ["Doi_Diem"] = 0, ["So_Diem"] = 0 }));
                    break;
                case "CP_MOBI_VTHK_INFOCUS": // seats as XML#A#unit#user: a passenger row for each seat sent, by its cart line
                    var passengers = ServerApp.XmlRows(fields[0]);
                    data["Table1"] = Each(data["Table1"][0], passengers);
                    for (int i = 0; i < passengers.Count; i++)
                        data["Table1"][i]["id_cart"] = cart.FirstOrDefault(s => (string)s["Stt_Rec"] == Column(passengers[i], "Stt_Rec")
                            && (string)s["ViTri"] == Column(passengers[i], "ViTri"))?["Id_Cart"] ?? "";
                    break;
                case "CP_MOBI_VTHK_DSCHUYEN": // the trips of the groups ticked in the filter (XML in the first field), by their column of the group's code
                    var ticked = ServerApp.XmlRows(fields[0]).Where(r => Column(r, "Is_Chon") == "1").ToList();
                    foreach (var filter in data["Table6"]) filter["Is_Chon"] = ticked.Any(r => Column(r, "Ten_Filter") == (string)filter["Ten_Filter"]) ? "1" : "0";
                    foreach (var table in new[] { "Table1", "Table2" })
                    {
                        var shown = data[table].Where(t => ticked.GroupBy(r => Column(r, "Ma_Nhom_Filter"))
                            .All(g => g.Any(r => Column(r, "Ten_Filter") == (string)t[g.Key]))).ToList();
                        if (shown.Count == 0) { shown.Add(data[table][0]); empty.Add(int.Parse(table.Substring(5))); }
                        data[table] = new JArray(shown);
                    }
                    break;
            }
            if (empty.Count > 0) result["noRow"] = empty;
        }

        static string Column(List<(string tag, string text)> row, string name) =>
            row.FirstOrDefault(c => string.Equals(c.tag, name, StringComparison.OrdinalIgnoreCase)).text ?? "";

        /// <summary>The template row once for each row of the request's XML, with the columns that both have taken from the XML.</summary>
        static JArray Each(JToken template, List<List<(string tag, string text)>> rows) => new JArray(rows.Select(row =>
        {
            var copy = (JObject)template.DeepClone();
            foreach (var property in copy.Properties().ToList())
                if (row.Any(c => string.Equals(c.tag, property.Name, StringComparison.OrdinalIgnoreCase)))
                    property.Value = ServerApp.Typed(Column(row, property.Name), property.Value);
            return copy;
        }));
    }
}
