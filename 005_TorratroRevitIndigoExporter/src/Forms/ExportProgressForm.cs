/*
 * A fixed-size dialog with a progress bar and a centred status label, shown without a taskbar
 * entry. Export code drives it through SetProgress, which repaints both controls at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;


namespace Torratro.Revit.IndigoExporter.Forms
{
	public class ExportProgressForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label lblProgress;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 12);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(539, 23);
			this.progressBar.TabIndex = 0;
			// 
			// lblProgress
			// 
			this.lblProgress.AutoSize = true;
			this.lblProgress.BackColor = System.Drawing.SystemColors.Control;
			this.lblProgress.Location = new System.Drawing.Point(90, 38);
			this.lblProgress.MinimumSize = new System.Drawing.Size(400, 0);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(400, 13);
			this.lblProgress.TabIndex = 1;
			this.lblProgress.Text = "Waiting...";
			this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ExportProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(563, 57);
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ExportProgressForm";
			this.ShowInTaskbar = false;
			this.Text = "Exporting Progess";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public ExportProgressForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// progress must lie within the bar's Minimum and Maximum, which InitializeComponent leaves
		/// at the defaults of 0 and 100; any other value makes the ProgressBar throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void SetProgress(int progress, String text)
		{
			progressBar.Value = progress;
			lblProgress.Text = text;

			lblProgress.Invalidate();
			progressBar.Invalidate();

			// Update repaints the invalidated areas immediately instead of waiting for the message
			// loop, which a long synchronous export does not return to.
			progressBar.Update();
			lblProgress.Update();
			this.Update();
		}
	}
}
