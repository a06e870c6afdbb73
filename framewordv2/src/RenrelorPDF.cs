/*
 * PDF viewer that loads a document from a web address: assigning url stores it and downloads
 * synchronously with WebClient, handing the open response stream to LoadDocument.
 */
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.Net;
using Xamarin.Forms;

namespace framewordv2
{
    public class RenrelorPDF : SfPdfViewer
    {
        string _ur;
        public RenrelorPDF()
        {
        }

        public string url
        {
            set
            {
                _ur = value;
                LoadDocumentUrl(value);
            }
            get
            {
                return _ur;
            }
        }
        public void LoadDocumentUrl(string URL)
        {
            // OpenRead blocks the calling thread until the response arrives; a malformed URL
            // throws from the Uri constructor before any request is made.
            var client = new WebClient();
            var uri = new Uri(URL);
            var data = client.OpenRead(uri);
            LoadDocument(data);
        }


    }
}
