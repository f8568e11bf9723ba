/*
 * Starts downloading url to filename once the dialog is shown, shows the percentage on the
 * progress bar, and closes with OK on success or Cancel on error, cancellation or a failure to
 * start.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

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
            lblName.Text = url;
        }

        private void DownloadForm_Shown(object sender, EventArgs e)
        {
            // Created in Shown on the UI thread, so WebClient raises its progress and completion
            // events there and the controls can be set directly.
            client = new WebClient();
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(this.Completed);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.ProgressChanged);
            try
            {
                // new Uri throws on a malformed url before any download starts, and the catch then
                // closes with Cancel.
                client.DownloadFileAsync(new Uri(url), filename);
            }
            catch (Exception)
            {
                this.DialogResult = DialogResult.Cancel;
                client.Dispose();
                this.Close();
            }
        }

        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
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
