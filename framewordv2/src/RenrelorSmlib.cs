/*
 * Sends requests to the app's server and to the Imgur image API, and returns the parsed reply or a
 * failure record. SQLExecute compresses a JSON envelope of date, token, and a function name with
 * its parameter string, posts it, and decompresses the reply into a ReturnData. It then keeps a
 * template row for each table and empties the tables listed in noRow. The two upload methods post
 * an uncompressed envelope to file endpoints and clear tables the same way. Server calls turn
 * exceptions into a ReturnData with status false and the exception message. The upload and image
 * calls always show a RenrelorLoading overlay, and SQLExecute shows it only when asked.
 */
using framewordv2.Module;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace framewordv2
{
    public partial class RenrelorSmlib : IDisposable
    {
        /// <summary>
        /// Has nothing to release, though RenrelorForm.Close still calls it after popping.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The server check below reads this instance, but the request address and headers read
        /// renrelorDefault.user. Both must agree on ServerName.
        /// </summary>
        private UserInfo user = new UserInfo();

        public async Task<ReturnData> SQLExecute(string router, string strQuery, bool isShowLoading = false)
        {
            ReturnData returnData = new ReturnData();
            // Returns early with status false when ServerName is empty, without showing the
            // overlay or sending anything.
            if (user.ServerName == "")
            {
                returnData.status = false;
                returnData.message = "Không có kết nối";
                return returnData;
            }
            // The overlay object is created either way, but it is opened only when isShowLoading
            // is true.
            RenrelorLoading renrelorLoading = new RenrelorLoading();
            if (isShowLoading == true)
            {
                renrelorLoading.IsOpen = true;
            }
            // The request runs on a pool thread, and the method resumes only after it finishes, so
            // returnData is complete when returned.
            await Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        client.BaseAddress = new Uri(user.ServerName);
                        client.DefaultRequestHeaders.Clear();
                        client.DefaultRequestHeaders.Add("Renrelor-cetificate", renrelorDefault.user.cetificate);
                        client.DefaultRequestHeaders.Add("Renrelor-Mac", renrelorDefault.user.mac);

                        // The envelope has three keys: the current time, the session token, and a
                        // RenrelorDataPost carrying router as FunctionName and strQuery as
                        // strParametter.
                        Dictionary<string, object> objData = new Dictionary<string, object>();
                        objData.Add("Renrelor-Date", DateTime.Now);
                        objData.Add("Renrelor-Token", renrelorDefault.user.strTokenId);
                        objData.Add("Renrelor-data", new RenrelorDataPost()
                        {
                            FunctionName = router,
                            strParametter = strQuery,
                        });

                        // The compressed JSON is wrapped in single quotes so that the body is sent
                        // as a JSON string literal.
                        using (var content = new StringContent("'" + RenrelorCompress.Compress(Newtonsoft.Json.JsonConvert.SerializeObject(objData)).ToString() + "'", Encoding.UTF8, "application/json"))
                        {
                            using (var response = await client.PostAsync("/api/cyberapi", content))
                            {
                                // Reads the reply with .Result, which blocks only this pool
                                // thread. Every double quote is removed from the reply text before
                                // decompression.
                                using (var stream = new System.IO.StringReader(RenrelorCompress.Decompress(response.Content.ReadAsStringAsync().Result.ToString().Replace("\"", ""))))
                                {
                                    using (var reader = new JsonTextReader(stream))
                                    {
                                        JsonSerializer serializer = JsonSerializer.CreateDefault();
                                        returnData = serializer.Deserialize<ReturnData>(reader);
                                        // Deserialize can return null for an empty reply, and then
                                        // reading returnData.data throws, so the catch builds a
                                        // fresh failure record.
                                        if (returnData.data != null)
                                        {
                                            // Each table's itemtemp gets item.Value[0].Clone()
                                            // before the noRow step runs, so a table emptied next
                                            // still keeps that row.
                                            foreach (KeyValuePair<string, RenrelorDataTable> item in returnData.data)
                                            {
                                                item.Value.itemtemp = item.Value[0].Clone();
                                            }
                                        }
                                        if (returnData.data != null && returnData.noRow != null)
                                        {
                                            // noRow entries are positions in the dictionary's
                                            // enumeration order passed to Tables(int), and any
                                            // position greater than Count is skipped.
                                            foreach (int item in returnData.noRow)
                                            {
                                                if (returnData.data.Count >= item)
                                                {
                                                    returnData.data.Tables(item).Clear();
                                                }
                                            }
                                        }
                                        // noRow is cleared so that callers see only the trimmed
                                        // tables.
                                        returnData.noRow = null;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // returnData can be null here when deserialization returned null.
                    if (returnData == null)
                    {
                        returnData = new ReturnData();
                    }
                    returnData.status = false;
                    returnData.data = null;
                    returnData.message = e.Message;
                }
                // The overlay is closed through the main thread because this code runs on a pool
                // thread, and errors while closing are ignored.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        if (isShowLoading == true)
                        {
                            renrelorLoading.IsOpen = false;
                        }
                    }
                    catch { }
                });
            });
            return returnData;
        }

        /// <summary>
        /// Unlike SQLExecute, this checks no server name, always shows the overlay, sends
        /// uncompressed JSON and copies no template row, and noRow is left on the returned object.
        /// </summary>
        public async Task<ReturnData> V_UploadImage(string Cp_Name, Dictionary<string, object> objectDicParameter)
        {
            RenrelorLoading renrelorLoading = new RenrelorLoading();
            renrelorLoading.IsOpen = true;
            ReturnData returnData = new ReturnData();
            try
            {

                var apiBaseUrl = renrelorDefault.user.ServerName;
                var _client = new HttpClient
                {
                    BaseAddress = new Uri(apiBaseUrl)
                };
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Add("Renrelor-cetificate", renrelorDefault.user.cetificate);
                _client.DefaultRequestHeaders.Add("Renrelor-Mac", renrelorDefault.user.mac);
                RenrelorDataPostFile renrelorDataPost = new RenrelorDataPostFile();
                renrelorDataPost.FunctionName = Cp_Name;
                renrelorDataPost.strParametter = objectDicParameter;

                var data = new Dictionary<string, object>
                {
                    { "Renrelor-Date", DateTime.Now },
                    { "Renrelor-Token", renrelorDefault.user.strTokenId },
                    { "Renrelor-data", renrelorDataPost },
                };
                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var contentData = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("/api/RenrelorApiFile", contentData);
                var contents = await response.Content.ReadAsStringAsync();
                // A null or non-JSON reply makes returnData null, and the next line then throws
                // into the catch. There a new ReturnData replaces the null before the failure is
                // recorded.
                returnData = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnData>(contents);

                if (returnData.data != null && returnData.noRow != null)
                {
                    foreach (int item in returnData.noRow)
                    {
                        if (returnData.data.Count >= item)
                        {
                            returnData.data.Tables(item).Clear();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (returnData == null)
                {
                    returnData = new ReturnData();
                }
                returnData.status = false;
                returnData.data = null;
                returnData.message = e.Message;
            }
            renrelorLoading.IsOpen = false;
            return returnData;
        }
        /// <summary>
        /// The same flow as V_UploadImage, but the whole RenrelorDataPostFileSaveDisk object goes as
        /// Renrelor-data. Its FunctionName is set by the caller, and Cp_Name is not sent.
        /// </summary>
        public async Task<ReturnData> V_UploadImageSaveFile(string Cp_Name, RenrelorDataPostFileSaveDisk objectDicParameter)
        {
            RenrelorLoading renrelorLoading = new RenrelorLoading();
            renrelorLoading.IsOpen = true;
            ReturnData returnData = new ReturnData();
            try
            {
                var _client = new HttpClient
                {
                    BaseAddress = new Uri(renrelorDefault.user.ServerName)
                };
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Add("Renrelor-cetificate", renrelorDefault.user.cetificate);
                _client.DefaultRequestHeaders.Add("Renrelor-Mac", renrelorDefault.user.mac);
                var data = new Dictionary<string, object>
                {
                    { "Renrelor-Date", DateTime.Now },
                    { "Renrelor-Token", renrelorDefault.user.strTokenId },
                    { "Renrelor-data", objectDicParameter },
                };
                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var contentData = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("/api/RenrelorAPIFileSaveDiskController", contentData);
                var contents = await response.Content.ReadAsStringAsync();
                returnData = Newtonsoft.Json.JsonConvert.DeserializeObject<ReturnData>(contents);

                if (returnData.data != null && returnData.noRow != null)
                {
                    foreach (int item in returnData.noRow)
                    {
                        if (returnData.data.Count >= item)
                        {
                            returnData.data.Tables(item).Clear();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (returnData == null)
                {
                    returnData = new ReturnData();
                }
                returnData.status = false;
                returnData.data = null;
                returnData.message = e.Message;
            }
            renrelorLoading.IsOpen = false;
            return returnData;
        }

        /// <summary>
        /// Returns null on any failure rather than a failure record, so callers must check for
        /// null.
        /// </summary>
        public async Task<RenrelorDataImgur> V_PostImageToimgur(string strImage)
        {
            RenrelorLoading renrelorLoading = new RenrelorLoading();
            renrelorLoading.IsOpen = true;
            RenrelorDataImgur renrelorDataImgur = null;
            try
            {
                // The base address comes from an environment variable when it is set, and
                // otherwise from the public Imgur API host.
                var apiBaseUrl = Environment.GetEnvironmentVariable("OBNEVAN_IMGUR") ?? "https://api.imgur.com";

                var _client = new HttpClient
                {
                    BaseAddress = new Uri(apiBaseUrl)
                };
                _client.DefaultRequestHeaders.Clear();
                _client.DefaultRequestHeaders.Add("authorization", "Client-ID YOUR_IMGUR_CLIENT_ID");
                var data = new Dictionary<string, string>
                {
                    { "image", strImage},
                };
                // The image string goes as the single field named image in a JSON body.
                var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(data);
                var contentData = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var response = await _client.PostAsync("/3/image", contentData);
                var contents = await response.Content.ReadAsStringAsync();
                renrelorDataImgur = Newtonsoft.Json.JsonConvert.DeserializeObject<RenrelorDataImgur>(contents);
            }
            catch (Exception)
            {
                renrelorDataImgur = null;
            }

            // The overlay closes on both the success and failure paths, because exceptions are
            // caught above.
            renrelorLoading.IsOpen = false;
            return renrelorDataImgur;
        }
    }
    /// <summary>
    /// Same shape as RenrelorDataPost, but the parameters are a dictionary, so values such as file
    /// data go through as JSON objects.
    /// </summary>
    public class RenrelorDataPostFile
    {
        public string FunctionName { get; set; }
        public Dictionary<string, object> strParametter { get; set; }
    }
    /// <summary>
    /// Payload for the save-to-disk endpoint. Every property is serialized under Renrelor-data.
    /// </summary>
    public class RenrelorDataPostFileSaveDisk
    {
        public string FunctionName { get; set; }
        public string strParametter { get; set; }
        public string RootPath { get; set; }
        public string RootKey { get; set; }
        public string Key { get; set; }
        public Dictionary<string, object> ListFile { get; set; }
    }
    /// <summary>
    /// Receives the Imgur reply, with data kept as a loose dictionary of fields.
    /// </summary>
    public class RenrelorDataImgur
    {
        public Dictionary<string, object> data { get; set; }
        public bool success { get; set; }
        public string status { get; set; }
    }
    /// <summary>
    /// Payload that SQLExecute nests under Renrelor-data.
    /// </summary>
    public class RenrelorDataPost
    {
        public string FunctionName { get; set; }
        public string strParametter { get; set; }
    }
}
