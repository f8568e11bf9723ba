/*
 * A dialog holding a progress bar and a status label, both updated through SetProgress.
 */
using System;
using System.Windows.Forms;

namespace Torratro.Revit.IndigoExporter.Forms
{
    public partial class ExportProgressForm : Form
    {
        public ExportProgressForm()
        {
            this.InitializeComponent();
        }

        public void SetProgress(int progress, String text)
        {
            this.progressBar.Value = progress;
            lblProgress.Text = text;
            // Invalidate plus Update repaint at once instead of waiting for the message loop.
            // progress must stay within the bar's default 0 to 100 range.
            lblProgress.Invalidate();
            progressBar.Invalidate();
            progressBar.Update();
            lblProgress.Update();
            this.Update();
        }
    }
}
