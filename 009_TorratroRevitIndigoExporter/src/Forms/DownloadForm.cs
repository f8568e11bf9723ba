/*
 * Shows a small dialog that downloads one URL to a local file and tracks its progress. The
 * download starts when the form is first shown, not in the constructor. The WebClient events then
 * drive the bar and close the form. The dialog result is OK only when the download finishes with
 * no error and wasn't cancelled; any failure or user cancel gives Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

namespace Torratro.Revit.IndigoExporter.Forms
{
    public partial class DownloadForm : Form
    {
        private string url;
        private string filename;
        private WebClient client;

        public DownloadForm(string _url, string _filename)
        {
            InitializeComponent();
            url = _url;
            filename = _filename;
            // The label shows the URL, not the target file name.
            lblName.Text = url;
        }

        private void DownloadForm_Shown(object sender, EventArgs e)
        {
            client = new WebClient();
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
            try
            {
                // DownloadFileAsync returns at once, so this catch only sees errors raised before
                // the transfer begins, such as a URL that new Uri can't parse.
                client.DownloadFileAsync(new Uri(url), filename);
            }
            catch (System.Exception)
            {
                this.DialogResult = DialogResult.Cancel;
                client.Dispose();
                this.Close();
            }
        }

        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs 0–100, which matches the progress bar's default range.
            progressBar.Value = e.ProgressPercentage;
        }

        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            this.DialogResult = (e.Cancelled || e.Error != null) ? DialogResult.Cancel : DialogResult.OK;
            client.CancelAsync();
            client.Dispose();
            this.Close();
        }

        private void btnCanel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            client.CancelAsync();
            client.Dispose();
            this.Close();
        }
    }
}
