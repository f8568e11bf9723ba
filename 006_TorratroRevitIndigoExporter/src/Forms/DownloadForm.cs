/*
 * Downloads one URL to a local file in a small dialog. The download starts when the dialog is
 * first shown, and progress events move the bar. Completion, an error or Cancel sets DialogResult
 * and closes the dialog, so the caller sees OK only for a finished download.
 */
using System;
using System.ComponentModel;
using System.IO;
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
			try {
				Uri uri = new Uri(_url);
				// Shows only the last path segment, e.g. a URL whose path ends in model.zip shows
				// "model.zip"; text that is not an absolute URI is shown whole.
				this.lblName.Text = Path.GetFileName(uri.LocalPath);
			} catch (Exception) {
				this.lblName.Text = _url;
			}
		}
		
		void DownloadForm_Shown(object sender, EventArgs e)
		{
			
			client = new WebClient();
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
			client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
			
			try {
				client.DownloadFileAsync(new Uri(url), filename);
			} catch (Exception) {
				this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				client.Dispose();
				this.Close();
			}
			
		}
		
		private void ProgressChanged(System.Object sender, DownloadProgressChangedEventArgs e)
		{
			// Update progress information.
			this.progressBar.Value = e.ProgressPercentage;
		}
		private void Completed(object sender, AsyncCompletedEventArgs e)
		{
			// A cancelled or failed download gives Cancel; only a clean finish gives OK.
			this.DialogResult = (e.Cancelled || e.Error != null) ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK;
			client.CancelAsync();
			client.Dispose();
			this.Close();
		}
		
		void btnCanel_Click(object sender, EventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			client.CancelAsync();
			client.Dispose();
			this.Close();
		}
	}
}
