/*
 * Helpers shared by the app's pages. One group turns rows, tables and datasets into tag-wrapped
 * text and into separator-joined field/value strings, and copies data between rows and tables.
 * Every ConvertdataToXm overload wraps its input and passes it on until the dataset version does
 * the writing. V_SetDataToDataset renames a result's tables from a map table.
 * V_SetDataDefaultAsync loads the shared renrelorDefault.dsDataDefault once and then fetches a
 * library file into the WelbeNix documents folder, which the save, download and load-by-DLL
 * helpers also use. The rest builds forms by type name via reflection, and opens popups, email,
 * geolocation and dialer actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using framewordv2;
using framewordv2.Service;
using framewordv2.View;
using framewordv2.View.ContentView;
using Xamarin.Essentials;
using Xamarin.Forms;
using static renrelorDefault;

public class RenrelorSmodb
{
    /// <summary>
    /// A null row gives an empty string instead of an empty table element. Any other row is wrapped
    /// in a one-element array and takes the same path as many rows.
    /// </summary>
    public string ConvertdataToXm(RenrelorDataRow dr, string tablename, string strlistcolumn = null, string strlistcolumnloaitru = null)
    {
        if (dr == null)
            return "";

        return ConvertdataToXm(new RenrelorDataRow[] { dr }, tablename, strlistcolumn, strlistcolumnloaitru);
    }
    /// <summary>
    /// Each row is copied into a new table so the table overload can serialize them. A null array
    /// gives an empty string.
    /// </summary>
    public string ConvertdataToXm(RenrelorDataRow[] drs, string tablename, string strlistcolumn = null, string strlistcolumnloaitru = null)
    {
        if (drs == null)
            return "";

        RenrelorDataTable dt = new RenrelorDataTable();
        foreach (var dr in drs)
        {
            dt.Add(dr);
        }
        return ConvertdataToXm(dt, tablename, strlistcolumn, strlistcolumnloaitru);
    }


    public string ConvertdataToXm(RenrelorDataTable cyberdt, string tablename, string strlistcolumn = null, string strlistcolumnloaitru = null)
    {
        if (cyberdt == null)
            return "";
        // Column lists arrive as comma-separated text. They are upper-cased and split so they
        // match the upper-cased keys compared later. Example: "ma,ten" becomes ["MA","TEN"]. Null
        // and empty both mean no filter. Items are not trimmed, so "MA, TEN" keeps " TEN" and that
        // column never matches.
        string[] strcolumn = strlistcolumn == null ? null : (string.IsNullOrEmpty(strlistcolumn) ? null : strlistcolumn.ToUpper().Split(","));
        string[] strcolumnloaitru = strlistcolumnloaitru == null ? null : (string.IsNullOrEmpty(strlistcolumnloaitru) ? null : strlistcolumnloaitru.ToUpper().Split(","));
        return ConvertdataToXm(new RenrelorDataTable[] { cyberdt }, new string[] { tablename }, strcolumn, strcolumnloaitru);
    }
    /// <summary>
    /// tablename is read in parallel with cyberdts, so it needs at least as many entries. Each name
    /// is upper-cased and becomes the dataset key, and later the element tag for that table's rows.
    /// </summary>
    public string ConvertdataToXm(RenrelorDataTable[] cyberdts, string[] tablename, string[] strlistcolumn = null, string[] strlistcolumnloaitru = null)
    {
        if (cyberdts == null)
            return "";

        RenrelorDataSet dataset = new RenrelorDataSet();
        for (int i = 0; i < cyberdts.Length; i++)
        {
            dataset.Add(tablename[i].ToUpper(), cyberdts[i]);
        }
        return ConvertdataToXm(dataset, strlistcolumn == null ? null : strlistcolumn.ToList(), strlistcolumnloaitru == null ? null : strlistcolumnloaitru.ToList());
    }

    /// <summary>
    /// Always writes four decimals with a dot separator, whatever the device culture. Example:
    /// 3.14159 gives "3.1416".
    /// </summary>
    public string ConvertNumericToString(double _so)
    {
        return _so.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each row becomes one element named after its upper-cased table, holding one child element
    /// per kept column. Rows follow one another with no root element around them, so two rows of
    /// table DM give "&lt;DM&gt;...&lt;/DM&gt;&lt;DM&gt;...&lt;/DM&gt;". When an include list is
    /// given, the exclusion list is ignored completely.
    /// </summary>
    public string ConvertdataToXm(RenrelorDataSet data, List<string> strlistcolumn = null, List<string> strlistcolumnloaitru = null)
    {
        if (data == null) return "";
        var root = "";

        foreach (var tb in data.Keys)
        {
            foreach (RenrelorDataRow dr in data[tb])
            {
                root += "<" + tb.ToUpper() + ">";
                foreach (var key in dr.Keys)
                {
                    if (!string.IsNullOrEmpty(key))
                    {

                        if (strlistcolumn != null)
                        {
                            // Keys are upper-cased before the lookup, so the lists must hold
                            // upper-case names. The string overloads upper-case them. A lower-case
                            // List passed here directly matches nothing, and the include case then
                            // drops every column.
                            if (!strlistcolumn.Contains(key.ToUpper())) continue;
                        }
                        else
                        {
                            if (strlistcolumnloaitru != null && strlistcolumnloaitru.Contains(key.ToUpper())) continue;
                        }
                        root += "<" + key.ToUpper() + ">";
                        // The format is chosen from the value's runtime type name. Numbers of
                        // every width share one four-decimal invariant format, booleans become 1
                        // or 0, and anything else is written as text.
                        switch (dr[key].GetType().Name.ToUpper())
                        {
                            case "DATETIME":
                                // Only the date part is kept, as yyyyMMdd. The time of day is
                                // dropped.
                                root += ((DateTime)dr[key]).ToString("yyyyMMdd");
                                break;
                            case "INT32":
                                // Integers also get four decimals, so 5 is written as "5.0000",
                                // the same shape as the floating-point columns.
                                root += ((int)dr[key]).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "DOUBLE":
                                root += ((double)dr[key]).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "DECIMAL":
                                root += ((decimal)dr[key]).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "SINGLE":
                                root += ((float)dr[key]).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "INT64":
                                root += ((long)dr[key]).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
                                break;
                            case "BOOL":
                                root += (bool)dr[key] ? "1" : "0";
                                break;
                            case "BOOLEAN":
                                root += (bool)dr[key] ? "1" : "0";
                                break;
                            default:
                                // Text and other types go inside CDATA so markup characters in
                                // values survive, and every '#' is removed first. Example: "A#B<C"
                                // becomes "<![CDATA[AB<C]]>".
                                root += "<![CDATA[" + dr[key].ToString().Replace("#", "") + "]]>";
                                break;
                        }
                        root += "</" + key.ToUpper() + ">";
                    }
                }
                root += "</" + tb.ToUpper() + ">";
            }
        }

        return root;
    }

    /// <summary>
    /// Returns true only for a non-null result whose status is true. A null result returns false
    /// with no message. A failed status shows the server message in an alert and waits for it to
    /// close before returning false.
    /// </summary>
    public async Task<bool> V_CheckDataReturnAsync(ReturnData _returndata)
    {
        if (_returndata == null) return false;
        if (!_returndata.status)
        {
            await Application.Current.MainPage.DisplayAlert("Thông báo", _returndata.message, "Ok");
            return false;
        }

        return true;
    }
    public async Task<string> LayvitrihientaiAsync()
    {
        // This uses the last location the device cached and does not ask for a fresh fix. When
        // none is cached, the method returns an empty string.
        var location = await Geolocation.GetLastKnownLocationAsync();

        if (location != null)
        {
            // Only the first placemark is used. Its five parts are joined with commas, so missing
            // parts leave adjacent commas, as in "A,,B,C,D".
            var placemark = (await Geocoding.GetPlacemarksAsync(location))?.FirstOrDefault();
            if (placemark != null)
                return placemark.FeatureName + "," + placemark.SubLocality + "," + placemark.SubAdminArea + "," + placemark.Locality + "," + placemark.CountryName;
        }
        return "";
    }

    /// <summary>
    /// Appends one new row to ToTb for each source row. Only columns that exist in both tables are
    /// copied, and the other columns keep whatever NewRow gave them. A null table or an empty
    /// source adds nothing.
    /// </summary>
    public void V_SQLTbToTb(RenrelorDataTable Fromtb, RenrelorDataTable ToTb)
    {
        if (Fromtb == null || ToTb == null) return;
        if (Fromtb.Count < 1) return;
        foreach (var itemdrfrom in Fromtb)
        {
            var drTo = ToTb.NewRow();
            foreach (var keyitem in Fromtb.Columns())
            {
                if (ToTb.ContainColumn(keyitem))
                {
                    drTo[keyitem] = itemdrfrom[keyitem];
                }
            }
            // Each new row is refreshed before it is added, so the table receives it with its
            // copied values already applied.
            drTo.RefreshData();
            ToTb.Add(drTo);

        }

    }
    /// <summary>
    /// Only keys the destination row already has are overwritten. Extra source keys are ignored and
    /// no columns are added. The row is refreshed once, after all copies.
    /// </summary>
    public void V_UpdateRowToRow(RenrelorDataRow nguon, RenrelorDataRow dich)
    {
        foreach (var key in nguon.Keys)
        {
            if (dich.ContainsKey(key))
            {
                dich[key] = nguon[key];
            }
        }
        dich.listfieldSearch = dich.listfieldSearch;
        dich.RefreshData();
    }
    public async Task V_SetDataDefaultAsync(RenrelorProgressBarDownload download)
    {
        // The default dataset is fetched only while the shared field is null, so it loads once per
        // process. A failed status or null data leaves the field null, and the next call tries
        // again.
        if (renrelorDefault.dsDataDefault == null)
        {
            RenrelorSmlib psmlib = new RenrelorSmlib();
            var returndata = await psmlib.SQLExecute("CP_MobiSysGetdataDefault", "#", false);
            if (returndata.status == true)
            {
                if (returndata.data != null)
                {
                    // The last table of the result is passed as the name map, so each result table
                    // is renamed by its tbIndex/TableName entry.
                    renrelorDefault.dsDataDefault = V_SetDataToDataset(returndata.data,
                        returndata.data.Tables(returndata.data.Count - 1));
                }
            }
            psmlib.Dispose();
        }

        // With no server domain the method stops here, after the defaults have already been
        // handled.
        if (string.IsNullOrEmpty(renrelorDefault.domainServer())) return;
        // Without a progress control, the fire-and-forget dowloadfile is used and the method
        // returns at once. With one, the download is awaited so the control can show progress.
        if (download == null)
        {
            dowloadfile(renrelorDefault.domainServer() + "/update/Renrelor.Customer.dll");
        }
        else
        {
            await download.DownloadFileAsync(renrelorDefault.domainServer() + "/update/Renrelor.Customer.dll");
        }

    }
    /// <summary>
    /// Returns a new dataset with the same tables in the same order, named from cdtTable. Each
    /// cdtTable row maps a tbIndex position to a TableName. Example: map rows (0,"DM") and (2,"CT")
    /// over source keys A, B, C give DM, B, CT. The map table itself is also copied when it sits
    /// inside cdsNguon.
    /// </summary>
    public RenrelorDataSet V_SetDataToDataset(RenrelorDataSet cdsNguon, RenrelorDataTable cdtTable)
    {
        if (cdsNguon == null) return null;
        if (cdtTable == null) return null;

        RenrelorDataSet cds = new RenrelorDataSet();
        string strCTName = "";
        Dictionary<int, string> dicTb = new Dictionary<int, string>();
        // intIndexBat starts at -1 and is lowered only by a negative tbIndex. With non-negative
        // indexes it stays -1, so every position goes through the map lookup.
        int intIndexBat = -1;
        foreach (var drtb in cdtTable)
        {
            // A repeated tbIndex makes Dictionary.Add throw. A non-numeric tbIndex makes
            // Convert.ToInt32 throw.
            dicTb.Add(Convert.ToInt32(drtb["tbIndex"].ToString()), drtb["TableName"].ToString());
            if (intIndexBat > Convert.ToInt32(drtb["tbIndex"].ToString()))
            {
                intIndexBat = Convert.ToInt32(drtb["tbIndex"].ToString());
            }
        }
        for (int ix = 0; ix < cdsNguon.Count; ix++)
        {
            strCTName = "";
            if (ix > intIndexBat)
            {
                if (dicTb.ContainsKey(ix))
                {
                    strCTName = dicTb[ix];
                }
                else
                {
                    // Positions with no map entry keep the name they already had in the source
                    // dataset.
                    strCTName = cdsNguon.ElementAt(ix).Key;
                }
            }
            else
            {
                strCTName = cdsNguon.ElementAt(ix).Key;
            }
            cds.Add(strCTName, cdsNguon.Tables(ix));
        }
        return cds;
    }


    /// <summary>
    /// Builds two parallel strings, field names and values, each item preceded by the separator, so
    /// splitting them yields an empty first element. Example: row {MA="X1", OK=true} gives strField
    /// "!~!MA!~!OK" and strValue "!~!X1!~!1".
    /// </summary>
    public void GetValueData(RenrelorDataRow Dr, ref string strField, ref string strValue,
        string Fieldexclusion = "", string strSplit = "!~!")
    {
        // Both outputs are cleared first, so a null row returns two empty strings rather than the
        // caller's old values.
        strField = "";
        strValue = "";
        if (Dr == null) return;
        string dt = "C";
        string strvalue = "";
        DateTime dtvalue;
        foreach (var key in Dr.Keys)
        {
            dt = Dr[key].GetType().Name.Trim().ToUpper();
            switch (dt)
            {
                case "DATETIME":

                    dtvalue = (DateTime)Dr[key];
                    strvalue = dtvalue.ToString("yyyyMMdd");
                    break;
                case "DECIMAL":
                case "DOUBLE":
                    // Uses the current culture's text, then turns commas into dots and removes
                    // spaces. Example: 2.5 shown as "2,5" on a comma-decimal device becomes "2.5".
                    strvalue = Dr[key].ToString().Trim()
                        .Replace(",", ".").Replace(" ", "");
                    break;
                case "BOOLEAN":
                    strvalue = (bool)Dr[key] ? "1" : "0";
                    break;
                default:
                    // The separator is removed from text values so they cannot split the list
                    // wrongly. '#' is then escaped through RenrelorTranstring, because "#" is
                    // passed as its split argument.
                    strvalue = Dr[key].ToString().Trim().Replace(strSplit, "");
                    strvalue = RenrelorTranstring(strvalue, "#");
                    break;
            }

            strValue += strSplit + strvalue;
            strField += strSplit + key;
        }

    }
    /// <summary>
    /// Replaces every '#' only when the split argument is "#" after trimming. With the default
    /// "!~!" the value comes back unchanged.
    /// </summary>
    public string RenrelorTranstring(string _value, string strSplit = "!~!")
    {
        string strValue = _value;
        if (strSplit.Trim().ToUpper() == "#".Trim().ToUpper())
        {
            strValue = _value.Replace("#", "CHAR(35)CHAR(35)");
        }
        return strValue;
    }
    public string ConvertToUnsign(string strInput)
    {
        // FormD splits accented letters into a base letter plus combining marks, and the regex
        // then strips the marks. Đ and đ do not decompose that way, so they are mapped by hand.
        // Example: "Đường" becomes "Duong".
        var normalizedString = strInput.Normalize(NormalizationForm.FormD);

        var regex = new Regex("\\p{IsCombiningDiacriticalMarks}+");
        var destination = regex.Replace(normalizedString, String.Empty)
                                .Replace('\u0111', 'd')
                                .Replace('\u0110', 'D');
        return destination;
    }
    public byte[] ToByteArray(Stream stream)
    {
        // The buffer size comes from Length, capped at int.MaxValue, so the stream must support
        // Length. The bytes are read with one Read call into that buffer.
        var length = stream.Length > Int32.MaxValue ? Int32.MaxValue : Convert.ToInt32(stream.Length);
        var buffer = new byte[length];
        stream.Read(buffer, 0, length);
        return buffer;
    }

    public byte[] StringToByteArray(string hex)
    {
        // Reads the text two hex digits at a time. Example: "0AFF" gives {0x0A, 0xFF}. The input
        // needs an even length, because an odd one makes the last Substring throw.
        return Enumerable.Range(0, hex.Length)
                         .Where(x => x % 2 == 0)
                         .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                         .ToArray();
    }
    /// <param name="filePath"> Đường dẫn file</param>
    /// <param name="strfilename">Tên file</param>
    public async void SaveFile(string strfilename, string data, string filePath = "")
    {
        // With no filePath, data is decoded from base64 and written as strfilename into the
        // WelbeNix documents folder. With a filePath, data is ignored and that existing file is
        // opened. Because the method is async void, callers cannot await it or catch its errors.
        string strPath = "";
        if (string.IsNullOrEmpty(filePath))
        {
            string root = Path.Combine
            (
                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                        "WelbeNix");

            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }

            root = Path.Combine(root, strfilename);
            File.WriteAllBytes(root, Convert.FromBase64String(data));
            strPath = root;
        }
        else
        {
            strPath = filePath;
        }

        // On iOS the platform ISave service opens the file first. If it throws, the code falls
        // through to the Essentials launcher below.
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            try
            {
                DependencyService.Get<ISave>().openfile(strfilename, strPath);
                return;
            }
            catch
            {
            }
        }
        var ofr = new OpenFileRequest();
        ofr.File = new ReadOnlyFile(strPath);
        // Only iOS tablets get a small source rectangle near the top-left for the share sheet.
        // Other devices pass an empty one.
        ofr.PresentationSourceBounds =
            (DeviceInfo.Platform == DevicePlatform.iOS &&
             Xamarin.Essentials.DeviceInfo.Idiom == DeviceIdiom.Tablet) ?
                new System.Drawing.Rectangle(0, 20, 0, 0) :
                System.Drawing.Rectangle.Empty;
        await Launcher.OpenAsync(ofr);

    }
    /// <summary>
    /// Writes the decoded bytes into the same WelbeNix folder that SaveFile uses, replacing any
    /// file with that name.
    /// </summary>
    public void savefiledll(string strfilename, string data)
    {
        string root = Path.Combine
            (
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "WelbeNix");

        if (!Directory.Exists(root))
        {
            Directory.CreateDirectory(root);
        }

        root = Path.Combine(root, strfilename);
        File.WriteAllBytes(root, Convert.FromBase64String(data));

    }
    /// <summary>
    /// Builds the path without checking that the file exists. It creates the folder as a side
    /// effect. GetObjectbydllname loads assemblies from this path.
    /// </summary>
    public string getPathfileDll(string strfilename)
    {
        string root = Path.Combine
            (
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            "WelbeNix");

        if (!Directory.Exists(root))
        {
            Directory.CreateDirectory(root);
        }

        return Path.Combine(root, strfilename);

    }
    public void dowloadfile(string url)
    {
        string root = Path.Combine
        (
           Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
           "WelbeNix");
        Directory.CreateDirectory(root);
        try
        {
            // The file is named after the URL's last segment and saved in the WelbeNix folder.
            // DownloadFileAsync only starts the transfer, so this method returns before the file
            // is written. The catch sees only errors raised while starting the download.
            var file = System.IO.Path.Combine(root, System.IO.Path.GetFileName(url));
            System.Net.WebClient webClient = new System.Net.WebClient();
            webClient.DownloadFileAsync(new Uri(url), file);
        }
        catch
        {

        }
    }
    /// <summary>
    /// The SMTP work runs on a background task while the loading overlay is shown. The outcome is
    /// reported on the main thread as an alert. The popup closes only when sending succeeded.
    /// </summary>
    public async void V_SendEmail(string hostEmail, int portemail, string fromemail, string passFormemail, string lsToemail,
        string lsBccEmail, string lsccemail, string subject, string body, List<renrelorFileAtach> lsAttachfile, RenrelorPopup popup)
    {
        var renrelorLoading = new RenrelorLoading();
        renrelorLoading.IsOpen = true;
        await Task.Run(() =>
        {
            string msgError = "";
            bool isSend = false;
            try
            {
                var Mail_Message =
            new System.Net.Mail.MailMessage();
                var SmtpServer =
                    new System.Net.Mail.SmtpClient();
                Mail_Message.From =
                    new System.Net.Mail.MailAddress(fromemail);
                Mail_Message.Subject = subject;
                Mail_Message.IsBodyHtml = true;
                Mail_Message.Body = body;
                SmtpServer.Port = portemail;
                SmtpServer.Host = hostEmail;
                SmtpServer.EnableSsl = true;
                SmtpServer.UseDefaultCredentials = false;
                SmtpServer.Credentials =
                    new System.Net.NetworkCredential(
                        fromemail, passFormemail);
                SmtpServer.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                foreach (var tomail in lsToemail.Trim().Split(","))
                {
                    if (!string.IsNullOrEmpty(tomail) && tomail.Contains("@"))
                    {
                        Mail_Message.To.Add(new System.Net.Mail.MailAddress(tomail.Trim()));
                    }
                }

                foreach (var tomailBcc in lsBccEmail.Trim().Split(","))
                {
                    if (!string.IsNullOrEmpty(tomailBcc) && tomailBcc.Contains("@"))
                    {
                        Mail_Message.Bcc.Add(new System.Net.Mail.MailAddress(tomailBcc.Trim()));
                    }
                }
                foreach (var tomailCc in lsccemail.Trim().Split(","))
                {
                    if (!string.IsNullOrEmpty(tomailCc) && tomailCc.Contains("@"))
                    {
                        Mail_Message.CC.Add(new System.Net.Mail.MailAddress(tomailCc.Trim()));
                    }
                }
                if (lsAttachfile != null)
                {
                    foreach (renrelorFileAtach fileAtach in lsAttachfile)
                    {
                        // Each attachment is built from its in-memory bytes and uses fileName as
                        // the name shown in the mail.
                        Mail_Message.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(fileAtach.lsFile), fileAtach.fileName));
                    }
                }
                SmtpServer.Send(Mail_Message);
                msgError = "Email gửi thành công/Send email successfully";
                isSend = true;
            }
            catch (Exception ex)
            {
                msgError = ex.Message;
                isSend = false;
            }
            // Alerts and the overlay must be changed on the UI thread. Any error raised there is
            // swallowed.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    Application.Current.MainPage.DisplayAlert("Thông báo", msgError, "Ok");
                    renrelorLoading.IsOpen = false;
                    if (isSend && popup != null)
                    {
                        popup.Close();
                    }
                }
                catch { }
            });
        });
    }
    /// <summary>
    /// An empty value gives white. Text containing '#' is parsed as hex, and anything else as a
    /// named color such as "Red". Any parse failure also gives white.
    /// </summary>
    public Color V_GetColor(string strColor)
    {
        try
        {
            if (string.IsNullOrEmpty(strColor)) return Color.White;
            if (strColor.Contains("#")) return Color.FromHex(strColor);
            var converter = new ColorTypeConverter();
            return (Color)converter.ConvertFromInvariantString(strColor);
        }
        catch { return Color.White; }
    }
    public bool IsPhoneNumber(string number)
    {
        // Matches only when the whole string is 9 to 11 digits. A leading '+', a space or a dash
        // makes it fail.
        return Regex.Match(number, @"^\d{9,11}$").Success;
    }


    /// <summary>
    /// Streams the response body to the WelbeNix folder in 1024-byte chunks and reports the
    /// fraction done to the progress bar. Progress&lt;T&gt; posts each report to the context it was
    /// created on. Any failure, including a non-success status, ends in an error alert instead of
    /// an exception.
    /// </summary>
    public async Task DownloadFileAsync(string url, ProgressBar progressBar)
    {
        IProgress<double> progress = new Progress<double>(obj => { progressBar.Progress = obj; });
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        CancellationToken cancellationToken = cancellationTokenSource.Token;
        try
        {
            HttpClient httpClient = new HttpClient();
            var response = await httpClient.GetAsync(url);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(string.Format("The request returned with HTTP status code {0}", response.StatusCode));
            }
            // The name comes from the Content-Disposition header, reduced to its file part. When
            // the header has no name, a fixed fallback name is used.
            string fileName = Path.GetFileName(response.Content.Headers?.ContentDisposition?.FileName ?? "");
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = "2500.pdf";
            }
            var totalData = response.Content.Headers.ContentLength.GetValueOrDefault(-1L);
            // Progress is reported only when the server sends Content-Length. Otherwise the file
            // still downloads, but the bar never moves.
            var canSendProgress = totalData != -1L && progress != null;
            var filePath = Path.Combine
                            (
                                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                        "WelbeNix");

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            filePath = Path.Combine(filePath, fileName);
            int bufferSize = 1024;
            using (var streamToReadFrom = await response.Content.ReadAsStreamAsync())
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, bufferSize))
            {
                var totalRead1 = 0L;
                var buffer = new byte[bufferSize];
                var isMoreDataToRead = true;

                do
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var read = await streamToReadFrom.ReadAsync(buffer, 0, buffer.Length, cancellationToken);

                    // A zero-byte read means the stream has ended. continue jumps to the loop
                    // test, which now fails and ends the loop.
                    if (read == 0)
                    {
                        isMoreDataToRead = false;
                        continue;
                    }

                    await fileStream.WriteAsync(buffer, 0, read);

                    totalRead1 += read;

                    if (canSendProgress)
                    {
                        // Example: 3072 bytes read of 10240 reports 0.3.
                        progress.Report((totalRead1 * 1d) / (totalData * 1d));
                    }
                } while (isMoreDataToRead);
            }
        }
        catch (Exception e)
        {
            await Application.Current.MainPage.DisplayAlert("Lỗi", e.Message, "OK");
        }
    }
    public void CallForm(RenrelorDataRow itemRow)
    {
        // All three keys must exist, and PageName and Cp_name must be non-empty, while
        // strParameter may be empty. The created object is cast to RenrelorForm and shown over the
        // main page, which must be a ContentPage.
        if (!itemRow.ContainsKey("PageName")) return;
        if (!itemRow.ContainsKey("Cp_name")) return;
        if (!itemRow.ContainsKey("strParameter")) return;
        if (string.IsNullOrEmpty(itemRow["PageName"].ToString())) return;
        if (string.IsNullOrEmpty(itemRow["Cp_name"].ToString())) return;
        var obj = GetObjectmobiApp(itemRow["PageName"].ToString());
        if (obj == null) return;
        RenrelorForm o = (RenrelorForm)obj;
        o.strParameter = itemRow["strParameter"].ToString();
        o.cp_name = itemRow["Cp_name"].ToString();
        // Procedure is cp_name with a leading '#'.
        o.Procedure = "#" + o.cp_name;
        o.Show((ContentPage)Application.Current.MainPage, null);
    }
    /// <summary>
    /// Same flow as the row overload, with the values passed in directly.
    /// </summary>
    public void CallForm(string PageName, string Cp_name, string strParameter)
    {
        if (string.IsNullOrEmpty(PageName)) return;
        if (string.IsNullOrEmpty(Cp_name)) return;
        var obj = GetObjectmobiApp(PageName);
        if (obj == null) return;
        RenrelorForm o = (RenrelorForm)obj;
        o.strParameter = strParameter;
        o.cp_name = Cp_name;
        o.Procedure = "#" + o.cp_name;
        o.Show((ContentPage)Application.Current.MainPage, null);
    }
    /// <summary>
    /// Resolution order is: the literal RenrelorList name (case-insensitive), then the executing
    /// assembly through GetObject, then the application's own assembly. Names are compared trimmed
    /// and lower-cased. First throws when nothing matches, and the catch turns that, or a failing
    /// constructor, into null. The type needs a public parameterless constructor.
    /// </summary>
    public object GetObjectmobiApp(string className)
    {
        if (className.ToUpper() == "RenrelorList".ToUpper()) return new RenrelorList();
        var obj = GetObject(className);
        if (obj != null) return obj;
        try
        {
            var type = Application.Current.GetType().Assembly.GetTypes()
            .Where(s => s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
            if (type == null) return null;
            return Activator.CreateInstance(type);
        }
        catch
        {
            return null;
        }
    }
    public object GetObjectbydllname(string className, string dllname)
    {
        try
        {
            // Loads the assembly file from the WelbeNix folder by name and builds the first type
            // whose name matches case-insensitively. A missing file or no match returns null.
            var type = System.Reflection.Assembly.LoadFile(getPathfileDll(dllname)).GetTypes()
                        .Where(s => s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
            if (type == null) return null;
            return Activator.CreateInstance(type);
        }
        catch
        {
            return null;
        }
    }
    public object GetObject(string className)
    {
        try
        {
            // Searches only the executing assembly. No match and constructor errors both return
            // null.
            var type = System.Reflection.Assembly.GetExecutingAssembly().GetTypes()
                        .Where(s => s.Name.ToLower().Trim() == className.ToLower().Trim()).First();
            if (type == null) return null;
            return Activator.CreateInstance(type);
        }
        catch
        {
            return null;
        }
    }
    public void V_ChangePost(string Cp_name, string Parameter, RenrelorDataRow ItemData)
    {
        // Same popup pattern as the other openers: header and footer hidden, content given the
        // procedure name and parameter, V_LoadData called before the content is attached, then
        // ShowBotton displays it. The content also gets the popup and the row so it can act on
        // them.
        RenrelorPopup popup = new RenrelorPopup();
        popup.PopupView.ShowFooter = false;
        popup.PopupView.ShowHeader = false;
        CvChangePost con = new CvChangePost
        {
            cp_name = Cp_name,
            strParameter = Parameter,
            thisParent = popup,
            ItemData = ItemData
        };
        con.V_LoadData();
        popup.ContentView = con;
        popup.ShowBotton(true, "");
    }
    public void V_OpenHistory(string Cp_name, string Parameter)
    {
        // History content keeps the popup reference in its popupWeb field.
        RenrelorPopup popup = new RenrelorPopup();
        popup.PopupView.ShowFooter = false;
        popup.PopupView.ShowHeader = false;
        CvHistory con = new CvHistory
        {
            cp_name = Cp_name,
            strParameter = Parameter,
            popupWeb = popup
        };
        con.V_LoadData();
        popup.ContentView = con;
        popup.ShowBotton(true, "");
    }
    public void V_OpenNote(string Cp_name, string Parameter)
    {
        // Unlike the popup openers, the note view is hosted in a full form with a bar titled for
        // notes and shown over the main page.
        RenrelorForm objfrom = new RenrelorForm();
        objfrom.AddBarControl("Note/Ghi chú", false, false);
        CvNote fr = new CvNote();
        fr.cp_name = Cp_name;
        fr.strParameter = Parameter;
        fr.V_LoadData();
        objfrom.Content = fr;
        objfrom.Show((ContentPage)Application.Current.MainPage, null);
    }
    public void V_OpenWebsite(string Url)
    {
        RenrelorPopup popup = new RenrelorPopup();
        popup.PopupView.ShowFooter = false;
        popup.PopupView.ShowHeader = false;
        // The web content receives the popup in popupWeb, so it can close itself.
        popup.ContentView = new CvWebsiteContent()
        {
            urlWeb = Url,
            popupWeb = popup
        };
        popup.ShowBotton(true, "");
    }
    public void V_OpenSendEmail(string Cp_name, string Parameter)
    {
        RenrelorPopup popup = new RenrelorPopup();
        popup.PopupView.ShowFooter = false;
        popup.PopupView.ShowHeader = false;
        CvSendEmail con = new CvSendEmail();
        con.cp_name = Cp_name;
        con.strParameter = Parameter;
        con.thisParent = popup;
        con.V_LoadData();
        popup.ContentView = con;
        // This popup alone gets a 16-unit margin around its view.
        popup.PopupView.Margin = 16;
        popup.ShowBotton(true, "");
    }
    public void V_Call(string telephone)
    {
        try
        {
            // Errors such as a missing dialer or a malformed number are silently ignored.
            PhoneDialer.Open(telephone);
        }
        catch { }
    }
    public async Task<List<double>> getLocationsAsync(string address)
    {
        try
        {
            // Returns the first geocoded match as [latitude, longitude]. No match or any geocoding
            // error gives null.
            var locations = await Geocoding.GetLocationsAsync(address);

            var location = locations?.FirstOrDefault();
            if (location != null)
                return new List<double>() { location.Latitude, location.Longitude };
        }
        catch
        {
            return null;
        }
        return null;
    }


    /// <summary>
    /// Reads only the first row of dtStatus. Status "N" (trimmed, any case) shows a red icon, and
    /// anything else a green one. On close, the handler gets a bool as its sender: true only for
    /// "Y". So a status that is neither Y nor N shows green but reports false.
    /// </summary>
    public void PopupNotifiStatus(RenrelorDataTable dtStatus, Action<object, EventArgs> eventHandler = null)
    {
        var stackLayout = new StackLayout
        {
            Padding = new Thickness(24, 16),
            Spacing = 16,
            WidthRequest = 310
        };

        RenrelorIcon renrelorIcon = new RenrelorIcon
        {
            FontSize = 64,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        if (dtStatus.Rows(0)["Status"].ToString().Trim().ToUpper() == "N")
        {
            renrelorIcon.Icon = "e888";
            renrelorIcon.TextColor = Color.Red;
        }
        else
        {
            renrelorIcon.Icon = "e2e6";
            renrelorIcon.TextColor = Color.Green;
        }

        RenrelorLabel renrelorLabel = new RenrelorLabel
        {
            Text = dtStatus.Rows(0)["Note"].ToString().Trim().ToUpper(),
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            MaxLines = 2
        };

        RenrelorButton btnModalClose = new RenrelorButton
        {
            Padding = new Thickness(0, 0, 0, 2),
            Text = "Đóng",
            HeightRequest = 32
        };
        RenrelorPopup popup = new RenrelorPopup();
        stackLayout.Children.Add(renrelorIcon);
        stackLayout.Children.Add(renrelorLabel);
        stackLayout.Children.Add(btnModalClose);
        popup.ContentView = stackLayout;
        // The popup is sized 32 units narrower than the current main page.
        popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
        popup.Show(false);
        // The close handler is attached after Show. It first closes the popup, then calls back.
        btnModalClose.Clicked += (senderb, e) =>
        {
            popup.IsOpen = false;
            if (eventHandler != null)
                eventHandler(dtStatus.Rows(0)["Status"].ToString().Trim().ToUpper() == "Y", null);
        };

    }
    /// <summary>
    /// Same layout as PopupNotifiStatus, but always shows the red icon, allows four lines of
    /// message and has no callback.
    /// </summary>
    public void PopupNotifiStatusFalse(string strMessage)
    {
        var stackLayout = new StackLayout
        {
            Padding = new Thickness(24, 16),
            Spacing = 16,
            WidthRequest = 310
        };

        RenrelorIcon renrelorIcon = new RenrelorIcon
        {
            FontSize = 64,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        renrelorIcon.Icon = "e888";
        renrelorIcon.TextColor = Color.Red;


        RenrelorLabel renrelorLabel = new RenrelorLabel
        {
            Text = strMessage,
            HorizontalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            MaxLines = 4
        };

        RenrelorButton btnModalClose = new RenrelorButton
        {
            HeightRequest = 36,
            Text = "Đóng",
            FontSize = 12,
        };
        RenrelorPopup popup = new RenrelorPopup();
        stackLayout.Children.Add(renrelorIcon);
        stackLayout.Children.Add(renrelorLabel);
        stackLayout.Children.Add(btnModalClose);
        popup.ContentView = stackLayout;
        popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
        popup.Show(false);
        btnModalClose.Clicked += (senderb, e) =>
        {
            popup.IsOpen = false;
        };

    }

    /// <summary>
    /// Shows the image source in a gray popup 32 units narrower than the main page. The image is
    /// stretched to fill a 300-unit-high area, so its aspect ratio is not kept.
    /// </summary>
    public void V_ShowImage(string Url_name)
    {
        var stack = new StackLayout()
        {
            BackgroundColor = Color.Gray,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };
        var popup = new RenrelorPopup();

        stack.Children.Add(new Image()
        {
            Aspect = Aspect.Fill,
            Source = Url_name,
            HeightRequest = 300,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
        });
        popup.ContentView = stack;
        popup.PopupView.BackgroundColor = Color.Gray;
        popup.PopupView.WidthRequest = Application.Current.MainPage.Width - 32;
        popup.Show(false);
    }
}
