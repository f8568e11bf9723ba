/*
 * A small modeless dialog with a progress bar and a status line, which SetProgress repaints on
 * demand while a scene is exported.
 */
using System.Windows.Forms;
using Autodesk.Revit.UI;
using System.Management;
using RevigoControls;

namespace Torratro.Revit.IndigoExporter.Forms
{
    public partial class ExportProgressForm : Form
    {
        public ExportProgressForm()
        {
            InitializeComponent();
        }

        public void SetProgress(int progress, string text)
        {
            // Value must lie within the bar's Minimum..Maximum, which is 0..100 because the
            // designer leaves them unchanged; otherwise WinForms throws
            // ArgumentOutOfRangeException.
            progressBar.Value = progress;
            lblProgress.Text = text;
            
            // Update
            lblProgress.Invalidate();
            // Invalidate followed by Update paints at once without waiting for the message loop,
            // so progress shows even while the calling thread is busy exporting.
            progressBar.Invalidate();
            progressBar.Update();
            lblProgress.Update();
            this.Update();
        }
    }
}
