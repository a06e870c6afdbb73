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
using System.Threading;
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

        static string dataDir;

        /// <summary>Reads the customers of data/customers.json afresh, as at the start of a run: the seats in their carts are held from now.</summary>
        public static void LoadCustomers()
        {
            customers = new ConcurrentDictionary<string, JObject>(JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "customers.json")))
                .Properties().ToDictionary(p => p.Name, p => (JObject)p.Value));
            foreach (var seat in customers.Values.SelectMany(c => c["cart"] ?? new JArray())) seat["Held"] = DateTime.Now;
        }

        /// <summary>Every row of every table of a procedure's data file.</summary>
        public static IEnumerable<JObject> Rows(string procedure) => JArray.Parse(File.ReadAllText(Path.Combine(dataDir, procedure + ".json")))
            .SelectMany(answer => (answer["data"] as JObject)?.Properties().SelectMany(table => table.Value.OfType<JObject>()) ?? Enumerable.Empty<JObject>());

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSignalR();
            var app = builder.Build();
            dataDir = Path.Combine(AppContext.BaseDirectory, "data");
            LoadCustomers();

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
        /// the parameters' n-th field (fields are joined with '#', and a '#' in one is sent as CHAR(35)CHAR(35)),
        /// "{date#n}" that field's yyyyMMdd date (today when it has none), "{customer.X}" the field X of the customer
        /// whose phone is the last field, or else whose token the request carries. An answer that names a customer field
        /// or "saves" needs a known customer. "saves" writes the request into the customer: "xml" the fields of the XML
        /// sent (those the customer has), or {"X": n} field n into X.
        /// "record": [procedure, column, n] names the row of that procedure's data whose column is field n, which
        /// "{record.X}" reads; an unknown code is not found.</summary>
        public static JObject Answer(string dataDir, string procedure, string parameters, string token = null)
        {
            Console.WriteLine($"[server] {procedure} {parameters}");
            string file = Directory.Exists(dataDir)
                ? Directory.GetFiles(dataDir, "*.json").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), procedure, StringComparison.OrdinalIgnoreCase))
                : null;
            if (file == null)
                return Failure($"The server has no procedure {procedure}.");
            string[] fields = parameters.Split('#').Select(f => f.Replace("CHAR(35)CHAR(35)", "#")).ToArray();
            if (!customers.TryGetValue(fields[^1], out var customer))
                customer = customers.Values.FirstOrDefault(c => !string.IsNullOrEmpty(token) && (string)c["token"] == token);
            foreach (JObject answer in JArray.Parse(File.ReadAllText(file)))
            {
                string match = (string)answer["match"];
                if (match != null && !Regex.IsMatch(parameters, match)) continue;
                if ((bool?)answer["paid"] == true && !Paid.ContainsKey(parameters)) continue;
                if (customer == null && (answer["saves"] != null || answer.ToString().Contains("{customer.")))
                    return Failure($"The server has no customer {fields[^1]}.");
                JObject record = null;
                if (answer["record"] is JArray of)
                {
                    string code = fields.ElementAtOrDefault((int)of[2]) ?? "";
                    record = Rows((string)of[0]).FirstOrDefault(r => (string)r[(string)of[1]] == code);
                    if (record == null) return Failure($"The server has no record {code}.");
                }
                lock (customers)
                {
                    Save(answer["saves"], customer, parameters, fields);
                    var result = new JObject
                    {
                        ["status"] = answer["status"] ?? true,
                        ["message"] = answer["message"] ?? "",
                        ["data"] = Fill(answer["data"]?.DeepClone() ?? JValue.CreateNull(), fields, customer, record),
                        ["noRow"] = answer["noRow"] ?? JValue.CreateNull(),
                    };
                    Procedures.Answer(procedure, answer, result, fields, customer, customers.Values, record);
                    return result;
                }
            }
            return Failure($"The server has no answer of {procedure} for these parameters.");
        }

        static readonly Regex placeholder = new Regex(@"\{(#\d+|date#\d+|customer\.\w+|record\.\w+)\}");

        /// <summary>Fills the placeholders of the answer's strings; a string that is one placeholder takes the value's type.</summary>
        static JToken Fill(JToken token, string[] fields, JObject customer, JObject record)
        {
            JToken Value(string name)
            {
                if (name.StartsWith("customer.")) return customer[name.Substring(9)] ?? "";
                if (name.StartsWith("record.")) return record[name.Substring(7)] ?? "";
                string field = fields.ElementAtOrDefault(int.Parse(name.Substring(name.IndexOf('#') + 1))) ?? "";
                if (!name.StartsWith("date")) return field;
                return (DateTime.TryParseExact(field, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.Today)
                    .ToString("yyyy-MM-ddTHH:mm:ss");
            }
            switch (token)
            {
                case JContainer container:
                    foreach (var child in container.Children().ToList())
                        if (child is JProperty property) property.Value = Fill(property.Value, fields, customer, record);
                        else child.Replace(Fill(child, fields, customer, record));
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
    /// ("cart" of data/customers.json: seats held, by trip Stt_Rec, priced from the trip's seat map, with the passengers
    /// saved for them, and the time each has been held), the seats that hold and those a cart seat merges with, purchases and
    /// what they cost, refunds, the trip filter and day, quotes and prices from the request, the list filter's rows, and the
    /// rows within the dates asked for.</summary>
    static class Procedures
    {
        /// <summary>The bookings bought in this run (by Id_ve), with their amount.</summary>
        static readonly ConcurrentDictionary<string, long> orders = new ConcurrentDictionary<string, long>();
        static int payments;

        public static void Answer(string procedure, JObject answer, JObject result, string[] fields, JObject customer, IEnumerable<JObject> everyone, JObject record)
        {
            var data = result["data"] as JObject;
            var cart = customer?["cart"] as JArray;
            var empty = result["noRow"] as JArray ?? new JArray();
            DateTime? Day(int field) => DateTime.TryParseExact(fields.ElementAtOrDefault(field), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                && day.Year > 1900 ? day : (DateTime?)null; // 19000101 is the app's unset date
            if (answer["between"] is JArray between) // [table or tables, date column, field of the first day, field of the last, field of the on/off flag]
            {
                DateTime? first = Day((int)between[2]), last = Day((int)between[3]);
                if (first != null && last != null && (between.Count < 5 || fields.ElementAtOrDefault((int)between[4]) == "1"))
                    foreach (string table in between[0] is JArray tables ? tables.Values<string>() : new[] { (string)between[0] })
                    {
                        int index = data.Properties().ToList().FindIndex(t => t.Name == table);
                        if (empty.Values<int>().Contains(index)) continue;
                        var rows = data[table].Where(r => (DateTime)r[(string)between[1]] >= first && (DateTime)r[(string)between[1]] < last.Value.AddDays(1)).ToList();
                        if (rows.Count == 0) { rows.Add(data[table][0]); empty.Add(index); }
                        data[table] = new JArray(rows);
                    }
                // The header of the filter shows the dates asked for.
                if (first != null && last != null)
                    foreach (var header in data.Properties().SelectMany(t => t.Value).OfType<JObject>().Where(r => r["Ngay_CT1"] != null))
                    {
                        header["Ngay_CT1"] = first;
                        header["Ngay_CT2"] = last;
                        if (header["Is_Loc_Ngay"] != null && between.Count > 4) header["Is_Loc_Ngay"] = fields[(int)between[4]];
                    }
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
                            ["Gia_ve"] = (long)decimal.Parse(Column(row, "Gia_ve"), CultureInfo.InvariantCulture), ["Held"] = DateTime.Now,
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
                case "CP_MOBIKH_TINH_SO_LUONG": // unit#user: the seats in the cart
                    data["Table"][0]["SL_Ve"] = cart.Count;
                    break;
                case "CP_MOBI_VTHK_SODOGHE": // trip#day: the trip on the day searched (none: today, as the trip list heads it; on another day than the data's,
                                             // another trip); a seat in anyone's cart is taken
                    var head = data["Table"][0];
                    var departure = (DateTime)head["Ngay"];
                    if ((Day(1) ?? DateTime.Today) is DateTime on && on != departure.Date)
                    {
                        head["Ngay"] = on + departure.TimeOfDay;
                        head["stt_rec"] = head["stt_rec"] + "-" + on.ToString("yyyyMMdd");
                    }
                    string trip = (string)head["stt_rec"];
                    var taken = everyone.SelectMany(c => c["cart"] ?? new JArray()).Where(s => (string)s["Stt_Rec"] == trip).Select(s => (string)s["ViTri"]).ToList();
                    foreach (var seat in data["Table1"].Concat(data["Table2"]).Where(s => taken.Contains((string)s["ViTri"])))
                    {
                        seat["Is_ban"] = "1";
                        seat["BackColor_vitri"] = "#EAEAEA";
                    }
                    break;
                case "CP_MOBI_VTHK_DSDATCHO": // Table2 holds a row for each trip, Table3 a seat row for each: those of the cart's seats show, on their trip's day,
                                              // with what is left of the data's hold (So_Giay_CL) since the seat was put into the cart
                    var trips = cart.Select(s => (string)s["Stt_Rec"]).Distinct().Select(rec =>
                    {
                        var row = data["Table2"].First(t => (string)t["Stt_Rec"] == rec.Split('-')[0]).DeepClone();
                        row["Stt_Rec"] = rec;
                        if (rec.Contains('-'))
                            row["displayGroup"] = Regex.Replace((string)row["displayGroup"], @"\d\d/\d\d/\d{4}", DateTime.ParseExact(rec.Split('-')[1], "yyyyMMdd", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy"));
                        return row;
                    }).ToList();
                    var seats = cart.Select(s =>
                    {
                        var row = data["Table3"].First(r => (string)r["Stt_Rec"] == ((string)s["Stt_Rec"]).Split('-')[0]).DeepClone();
                        foreach (var column in new[] { "Id_Cart", "Stt_Rec", "ViTri", "Ten_ViTri", "Gia_ve", "Tieu_De_People" }) row[column] = s[column] ?? row[column];
                        long left = Math.Max(0, (long)row["So_Giay_CL"] - (long)(DateTime.Now - (DateTime)s["Held"]).TotalSeconds);
                        row["So_Giay_CL"] = left;
                        row["strSo_Giay_CL"] = TimeSpan.FromSeconds(left).ToString(@"mm\:ss");
                        return row;
                    }).ToList();
                    if (trips.Count == 0) { trips.Add(data["Table2"][0]); seats.Add(data["Table3"][0]); empty.Add(2); empty.Add(3); }
                    data["Table2"] = new JArray(trips);
                    data["Table3"] = new JArray(seats);
                    break;
                case "CP_MOBI_VTHK_BANVE_SAVE": // Id_Cart list#payment type#IP#A##seats as XML#unit#user: the seats sent are bought and leave the cart;
                                                // the booking costs their fares less promotion, points and discount (not below 0), as the cart totals them
                    var bought = cart.Where(s => fields[0].Split(',').Contains((string)s["Id_Cart"])).ToList();
                    bought.ForEach(s => s.Remove());
                    string booking = "VE" + (101 + orders.Count);
                    orders[booking] = (long)Math.Max(0, ServerApp.XmlRows(fields[5]).Sum(r => Number(r, "Gia_ve") - Number(r, "Khuyen_Mai") - Number(r, "Doi_Diem") - Number(r, "Giam_Gia")));
                    Pay(data, booking, orders[booking]);
                    break;
                case "CP_MOBI_VTHK_THANHTOAN": // 02#IP#A#booking#ticket (none: all of the booking)#unit#user
                    Pay(data, fields[3], Amount(fields[3], fields[4]));
                    break;
                case "CP_MOBI_VTHK_THANHTOANCK": // booking#ticket#bank account#unit#user: what it costs (the note names the booking and the customer)
                    data["Table"][0]["So_Tien"] = Money(Amount(fields[0], fields[1]));
                    break;
                case "CP_WEB_VTHK_BANVE_GETDOIDIEM": // A#1#ticket#value so far#points#unit#user: the points' value (the data's rate a point) off what is left to pay, not below 0;
                                                     // refused (status "N", with a note) above the customer's points or worth more than half the ticket
                    decimal asked = decimal.Parse(fields[4], CultureInfo.InvariantCulture);
                    long value = (long)(asked * (long)answer["rate"]);
                    string refused = asked > ((long?)customer?["Diem_TieuDung"] ?? 0) ? "Số điểm vượt quá điểm tích lũy hiện có."
                        : value * 2 > (long)record["Thanh_Tien"] ? "Giá trị đổi điểm vượt quá 50% giá vé." : null;
                    if (refused != null)
                    {
                        data["Table1"][0]["status"] = "N";
                        data["Table1"][0]["msg"] = "Y";
                        data["Table1"][0]["Note"] = refused;
                        break;
                    }
                    data["Table"][0]["Doi_Diem"] = value;
                    data["Table"][0]["strDoi_Diem"] = Money(value);
                    data["Table"][0]["strCon_Lai"] = Money(Math.Max(0, (long)record["Con_Lai"] - value));
                    break;
                case "CP_MOBI_VTHK_GHEP_GHE_LOAD": // cart's seats as XML#tapped seat as XML#unit#user: the cart's seats on another trip than the tapped seat's,
                                                   // each with its trip's route (as the cart heads it) and vehicle, its price and what is left of its hold
                    string tappedTrip = Column(ServerApp.XmlRows(fields[1])[0], "Stt_Rec");
                    var mergeable = ServerApp.XmlRows(fields[0]).Where(r => Column(r, "Stt_Rec") != tappedTrip).ToList();
                    if (mergeable.Count == 0) { empty.Add(0); break; }
                    data["Table"] = Each(data["Table"][0], mergeable);
                    var routes = ServerApp.Rows("CP_MoBi_VTHK_DsDatCho").Where(t => t["displayGroup"] != null).ToList();
                    var vehicles = ServerApp.Rows("CP_Mobi_VTHK_SoDoGhe").ToList();
                    for (int i = 0; i < mergeable.Count; i++)
                    {
                        string tripOf = Column(mergeable[i], "Stt_Rec").Split('-')[0];
                        data["Table"][i]["is_chon"] = "0";
                        data["Table"][i]["Ten_Tuyen"] = routes.First(t => (string)t["Stt_Rec"] == tripOf)["Ten_Tuyen"];
                        data["Table"][i]["Ten_SP"] = vehicles.First(t => (string)t["stt_rec"] == tripOf)["Ten_SP"];
                        data["Table"][i]["StrGia_Ve"] = Money(Number(mergeable[i], "Gia_ve"));
                    }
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
                case "CP_MOBI_VTHK_INFOCUS": // seats as XML#A#unit#user: a passenger row for each seat sent, by its cart line, as last saved
                    var passengers = ServerApp.XmlRows(fields[0]);
                    data["Table1"] = Each(data["Table1"][0], passengers);
                    for (int i = 0; i < passengers.Count; i++)
                    {
                        var seat = cart.FirstOrDefault(s => (string)s["Stt_Rec"] == Column(passengers[i], "Stt_Rec") && (string)s["ViTri"] == Column(passengers[i], "ViTri"));
                        data["Table1"][i]["id_cart"] = seat?["Id_Cart"] ?? "";
                        if (seat?["passenger"] is JObject saved)
                            foreach (var column in ((JObject)data["Table1"][i]).Properties().Where(p => p.Name != "id_cart"))
                                if (saved.GetValue(column.Name, StringComparison.OrdinalIgnoreCase) is JToken text) column.Value = ServerApp.Typed((string)text, column.Value);
                    }
                    break;
                case "CP_MOBI_VTHK_INFOCUS_SAVE": // passengers as XML#unit#user: each kept with its cart line, which shows it
                    var sent = ServerApp.XmlRows(fields[0]);
                    data["Table1"] = new JArray();
                    foreach (var row in sent)
                    {
                        var line = new JObject { ["id_cart"] = Column(row, "id_cart"), ["Tieu_De_People"] = Column(row, "Ten_KH") + " - " + Column(row, "Dien_Thoai") };
                        if (cart.FirstOrDefault(s => (string)s["Id_Cart"] == Column(row, "id_cart")) is JObject seat)
                        {
                            seat["passenger"] = new JObject(row.GroupBy(c => c.tag).Select(c => new JProperty(c.Key, c.First().text)));
                            seat["Tieu_De_People"] = line["Tieu_De_People"];
                        }
                        ((JArray)data["Table1"]).Add(line);
                    }
                    data["Table"][0]["Ghi_Chu_ThongTin"] = $"Đã cập nhật {sent.Count} hành khách";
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
                case "CP_MOBI_VTHH_GETGIACUOC": // request XML#unit#user: charged by the greater of the converted and the actual weight, at the data's rate a kg
                    var parcel = ServerApp.XmlRows(fields[0])[0];
                    decimal weight = Math.Max(Number(parcel, "Khoi_luong"), Number(parcel, "Khoi_luong_Thuc"));
                    data["Table"][0]["Khoi_luongTinhCuoc"] = weight;
                    data["Table"][0]["Gia_Cuoc"] = weight * (long)answer["rate"];
                    data["Table"][0]["strGia_Cuoc"] = Money(weight * (long)answer["rate"]);
                    break;
                case "CP_MOBI_KS_TIENPHONG": // hotel#class#request XML#unit#user: the class's nightly rate for each room and night
                    var stay = ServerApp.XmlRows(fields[2])[0];
                    data["Table"][0]["Tien_NT"] = Money((long)answer["rate"] * Number(stay, "SL_Phong") * Number(stay, "SL_Dem"));
                    break;
                case "CP_MOBI_VTHK_HOANTIEN": // A#booking#ticket: what the ticket was paid comes back, less the data's fee
                    long fee = (long)answer["fee"];
                    data["Table1"][0]["strPhi_Hoan_Tien"] = Money(fee);
                    data["Table"][0]["StrTien_Hoan"] = data["Table1"][0]["StrTien_Hoan"] = Money(Math.Max(0, (long)record["Da_TT"] - fee));
                    break;
                case "CP_MOBISYSLISTKHACHHANG": // the filter's expression: the rows that its Column='value' terms, joined by "and", name (1=1 is true)
                    var terms = Regex.Matches(fields[0], @"(\w+)\s*=\s*'([^']*)'").Select(m => (column: m.Groups[1].Value, value: m.Groups[2].Value)).ToList();
                    var named = data["Table"].Where(r => terms.All(t => (string)r[t.column] == t.value)).ToList();
                    if (named.Count == 0) { named.Add(data["Table"][0]); empty.Add(0); }
                    data["Table"] = new JArray(named);
                    break;
                case "CP_MOBI_KS_DANHGIA": // the request's day of booking
                    data["Table"][0]["strNgay_dat"] = ((DateTime)record["Ngay_Dat"]).ToString("dd/MM/yyyy");
                    break;
                case "CP_MOBISYSGETDATEATTACH_SAVE": // a note is dated when it is saved
                    data["Table"][0]["Datetime"] = DateTime.Now;
                    break;
                case "CP_RPT_DOANHTHU": // first day#last day#route (none: all): the days within, summed by route, and their total
                    var days = data["Table"].Where(r => (DateTime)r["Ngay"] >= Day(0) && (DateTime)r["Ngay"] <= Day(1) && (fields[2] == "" || (string)r["Ma_Tuyen"] == fields[2])).ToList();
                    JObject Sum(IEnumerable<JToken> rows, string name, string bold, string color) => new JObject
                    {
                        ["Ten_Tuyen"] = name, ["So_Ve"] = rows.Sum(r => (long)r["So_Ve"]), ["Doanh_Thu"] = rows.Sum(r => (long)r["Doanh_Thu"]), ["Bold"] = bold, ["backcolor"] = color,
                    };
                    data["Table"] = new JArray(days.GroupBy(r => (string)r["Ten_Tuyen"]).Select(g => Sum(g, g.Key, "0", "#FFFFFF")).Append(Sum(days, "Tổng cộng", "1", "#FFF6E9")));
                    break;
            }
            if (empty.Count > 0) result["noRow"] = empty;
        }

        /// <summary>What a booking (or one ticket of it) costs: a purchase of this run, or the tickets left to pay in the data.</summary>
        static long Amount(string booking, string ticket) => orders.TryGetValue(booking, out long amount) ? amount
            : ServerApp.Rows("CP_Mobi_VTHK_CTVe").Where(r => (string)r["Id_Ve"] == booking && r["Ma_Ve"] != null && (ticket == "" || (string)r["Ma_Ve"] == ticket))
                .Sum(r => (long)r["Con_Lai"]);

        /// <summary>The payment's booking and the card gateway's amount (in hundredths) and new transaction.</summary>
        static void Pay(JObject data, string booking, long amount)
        {
            data["Table"][0]["Id_ve"] = booking;
            string transaction = "TXN" + Interlocked.Increment(ref payments).ToString("0000");
            var values = new Dictionary<string, string> { ["vnp_Amount"] = (amount * 100).ToString(), ["vnp_TxnRef"] = transaction, ["vnp_OrderInfo"] = "Thanh toan ve " + transaction };
            foreach (var pair in data["Table2"].Where(p => p["key"] != null && values.ContainsKey((string)p["key"])))
                pair["value"] = values[(string)pair["key"]];
        }

        static string Money(decimal amount) => amount.ToString("#,0", CultureInfo.InvariantCulture) + " đ";

        static decimal Number(List<(string tag, string text)> row, string name) =>
            decimal.TryParse(Column(row, name), NumberStyles.Number, CultureInfo.InvariantCulture, out var number) ? number : 0;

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
