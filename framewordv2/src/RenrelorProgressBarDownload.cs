/*
 * A progress bar with two labels beneath it that downloads a URL to a file while showing how far
 * it has got. DownloadFileAsync streams the response body in 1 KB chunks into a file under My
 * Documents, reporting each chunk's fraction to ProgressBar through an IProgress and writing the
 * percentage into lblDownloaded. lblSendDownload is left for callers to fill. Progress only shows
 * when the server sends a Content-Length.
 */
using System;
using Xamarin.Forms;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

namespace framewordv2
{
    public class RenrelorProgressBarDownload : StackLayout
    {
        public ProgressBar ProgressBar = new ProgressBar
        {
            ProgressColor = Color.FromHex(renrelorDefault.RenrelorColor2)
        };
        public RenrelorLabel lblDownloaded = new RenrelorLabel
        {
            renrelorLabeType=RenrelorLabeType.labelPhu,
            HorizontalOptions=LayoutOptions.End,
            HorizontalTextAlignment=TextAlignment.End
        };
        public RenrelorLabel lblSendDownload = new RenrelorLabel() { };
        public RenrelorProgressBarDownload()
        {

            Children.Add(ProgressBar);
            // The left column stretches, and the right column is 100 units wide for the percentage
            // text.
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 100 });
            grid.Children.Add(lblSendDownload, 0, 0);
            grid.Children.Add(lblDownloaded, 1, 0);
            Children.Add(grid);
        }

        /// <summary>
        /// Saves the file into a WelbeNix folder under My Documents, showing progress while it
        /// downloads. A failure, HTTP errors included, is shown in an alert.
        /// </summary>
        public async Task DownloadFileAsync(string url)
        {
            
            // Progress<T> posts callbacks to the context captured here, so calling from the UI
            // thread keeps ProgressBar updates on it.
            IProgress<double> progress = new Progress<double>(obj => { 
                ProgressBar.Progress = obj; 
            });
            CancellationTokenSource cancelToken = new CancellationTokenSource();
            CancellationToken token = cancelToken.Token;
            try
            {
                var client = new HttpClient();
                // GetAsync returns once the headers arrive, so the read loop below streams the
                // body from the network.
                var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                if (!response.IsSuccessStatusCode)
                {
                    // The message carries the status code's enum name, e.g. NotFound, and the
                    // catch below shows it.
                    throw new Exception($"The request returned with HTTP status code {response.StatusCode}");
                }
                // Falls back to the name "2500.pdf" when the response carries no
                // Content-Disposition file name.
                var fileName=response?.Content?.Headers?.ContentDisposition?.FileName ?? "2500.pdf";
                // -1 stands for a missing Content-Length, which turns progress reporting off.
                var total = response.Content.Headers.ContentLength.GetValueOrDefault(-1);
                
                var canSendProgress = total != -1 && progress != null;   
                var filepath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "WelbeNix");
                
                if (!System.IO.Directory.Exists(filepath)) { System.IO.Directory.CreateDirectory(filepath);  }
                // Strips surrounding quotes, then GetFileName drops any directory part, so
                // "../a.pdf" becomes "a.pdf" and the file stays inside the folder.
                fileName = System.IO.Path.GetFileName(fileName.Trim('"'));
                if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                {
                    fileName = "2500.pdf";
                }
                // FileMode.Create below overwrites an existing file of the same name.
                filepath = System.IO.Path.Combine(filepath, fileName);
                var bufferSize = 1024;
                using (var fileStream = new FileStream(filepath,  
          FileMode.Create, FileAccess.Write, FileShare.None, bufferSize))   
                {  
                    using (var stream = await response.Content.ReadAsStreamAsync())  
                    {  
                        var totalRead = 0L;  
                        var buffer = new byte[bufferSize];  
                        var isMoreDataToRead = true; 
                        do  
                        {  
                            token.ThrowIfCancellationRequested();  
                            var read = await stream.ReadAsync(buffer, 0, buffer.Length, token);  
                            // A zero-byte read marks the end of the body and ends the loop.
                            if (read == 0)  
                            {  
                                isMoreDataToRead = false;  
                            }  
                            else  
                            {  
                                await fileStream.WriteAsync(buffer, 0, read);  
                                totalRead += read;  
                                if (canSendProgress)  
                                {  
                                    progress.Report((totalRead * 1d) / (total * 1d));
                                    // Example: a total of 4096 after two 1024-byte reads gives 0.5
                                    // and "50%"; the ### format prints nothing for a value that
                                    // rounds to 0, so the very start shows just "%".
                                    lblDownloaded.Text= $"{((totalRead * 1d) / (total * 1d))*100:###}%";
                                }  
                            }  
                        }  
                        while (isMoreDataToRead);  
                    }  
                }  
            }
            catch (Exception e)
            {
                // Any failure, whether from the request, the folder or the write, ends here; a
                // partly written file stays on disk.
                await Application.Current.MainPage.DisplayAlert("Lỗi", e.Message, "OK");
            } 

        }
    }
}
