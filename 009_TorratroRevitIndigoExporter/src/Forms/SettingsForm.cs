/*
 * Edits a RevigoRenderSettingsV2 for Indigo rendering through a tabbed dialog. The constructor
 * fills every dropdown: 3D views from the active Revit document, DPI and paper sizes, white
 * balance, exposure presets, films found in the Indigo install, lighting, environment and render
 * mode. Load then copies the settings into the controls, and FormClosing builds a new settings
 * object from them. Resolution comes either from screen mode, where width and height stay tied to
 * the view's aspect ratio, or from print mode, where paper size times DPI is fitted to that ratio.
 * The shared initialising flag silences the resizing logic while controls are being filled or
 * written programmatically.
 */
using System.Linq;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.Utility;
using RevigoControls;
using System.IO;
using Torratro.Revit.IndigoExporter.Databases;

namespace Torratro.Revit.IndigoExporter.Forms
{
	public partial class SettingsForm : Form
	{
		private ViewSet m_allViews = new ViewSet();

		/// <summary>
		/// Combo entry pairing display text with a dots-per-inch value; ToString gives the ComboBox
		/// its visible text.
		/// </summary>
		private class DpiItem
		{
			private string name;
			public double dpi;

			public DpiItem(string name_, double dpi_)
			{
				name = name_;
				dpi = dpi_;
			}

			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// Combo entry for a 3D view, holding its aspect ratio (computed once when listed) that the
		/// sizing code treats as width divided by height.
		/// </summary>
		private class ViewItem
		{
			private string name;
			public double aspect_ratio;
			public View3D view;

			public ViewItem(string name_, double aspect_ratio_, View3D view_)
			{
				name = name_;
				aspect_ratio = aspect_ratio_;
				view = view_;
			}

			/// <summary>
			/// The returned name is both the visible text and the key matched against
			/// settings.cameraName in Load and stored back in FormClosing.
			/// </summary>
			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// Paper size in inches, since it is multiplied by DPI; sizeX is the short side and sizeY
		/// the long side, as in A4 8.3 by 11.7.
		/// </summary>
		private class PrintSizeItem
		{
			private string name;
			public double sizeX;
			public double sizeY;

			public PrintSizeItem(string name_, double sizeX_, double sizeY_)
			{
				name = name_;
				sizeX = sizeX_;
				sizeY = sizeY_;
			}

			public override string ToString()
			{
				return name;
			}
		}

		/// <summary>
		/// True from construction until the end of Load. While true, CalculateRenderSize returns at
		/// once and the width and height handlers skip their aspect-ratio coupling.
		/// </summary>
		bool initialising = true;

		public RevigoRenderSettingsV2 settings;

		/// <summary>
		/// Selecting default indexes below raises the change handlers; the DPI, size and
		/// orientation ones reach CalculateRenderSize, which does nothing yet because initialising
		/// is true. AddCameraViews needs the command data described there.
		/// </summary>
		public SettingsForm(RevigoRenderSettingsV2 settings_)
		{
			initialising = true;
			InitializeComponent();

			this.AddCameraViews();
			this.settings = settings_;

			// Populate listbox of dpi options for print resolution
			cbxDPI.Items.Add(new DpiItem("75 DPI", 75.0));
			cbxDPI.Items.Add(new DpiItem("150 DPI", 150.0));
			cbxDPI.Items.Add(new DpiItem("200 DPI", 200.0));
			cbxDPI.Items.Add(new DpiItem("300 DPI", 300.0));
			cbxDPI.Items.Add(new DpiItem("600 DPI", 600.0));
			cbxDPI.Items.Add(new DpiItem("1200 DPI", 1200.0));
			cbxDPI.SelectedIndex = 0;

			// Populate listbox of paper sizes for print resolution
			cbxSize.Items.Add(new PrintSizeItem("A0", 33.1, 46.8));
			cbxSize.Items.Add(new PrintSizeItem("A1", 23.4, 33.1));
			cbxSize.Items.Add(new PrintSizeItem("A2", 16.5, 23.4));
			cbxSize.Items.Add(new PrintSizeItem("A3", 11.7, 16.5));
			cbxSize.Items.Add(new PrintSizeItem("A4", 8.3, 11.7));
			cbxSize.Items.Add(new PrintSizeItem("A5", 5.8, 8.3));
			cbxSize.SelectedIndex = 0;

			// Fill whitebalance dropdown
			cbxWhiteBalance.Items.Add("E");
			cbxWhiteBalance.Items.Add("D50");
			cbxWhiteBalance.Items.Add("D55");
			cbxWhiteBalance.Items.Add("D65");
			cbxWhiteBalance.Items.Add("D75");
			cbxWhiteBalance.Items.Add("A");
			cbxWhiteBalance.Items.Add("B");
			cbxWhiteBalance.Items.Add("C");
			cbxWhiteBalance.Items.Add("9300");
			cbxWhiteBalance.Items.Add("F2");
			cbxWhiteBalance.Items.Add("F7");
			cbxWhiteBalance.Items.Add("F11");
			cbxWhiteBalance.SelectedIndex = 0;

			// Fill exposure preset dropdown
			cbxExposurePreset.Items.Add("Auto Exposure");
			cbxExposurePreset.Items.Add("Exterior");
			cbxExposurePreset.Items.Add("Interior");
			cbxExposurePreset.Items.Add("Custom");
			// This raises the preset handler, which disables the manual exposure controls and
			// writes the auto-exposure values.
			cbxExposurePreset.SelectedIndex = 0;

			// Fill Film dropdown
			InitFilmDropdown();

			// Lighting environment dropdown
			cbxLighting.Items.Add("Environment only");
			cbxLighting.Items.Add("Environment and Lamps");
			cbxLighting.Items.Add("Lamps only");
			cbxLighting.SelectedIndex = 0;

			// Environment dropdown
			cbxEnv.Items.Add("Sun (from project)");
			cbxEnv.Items.Add("Environment map (from image)");
			cbxEnv.SelectedIndex = 0;

			// Optimize for dropdown
			cbxOptimize.Items.Add("Simple scenes (MLT off)");
			cbxOptimize.Items.Add("Complex scenes (MLT on)");
			// Defaults to index 1, the MLT-on mode.
			cbxOptimize.SelectedIndex = 1;
		}

		private void InitFilmDropdown()
		{
			// Lists only the top-level .txt files in the install's camera_response_functions
			// folder. If none are found, selecting index 0 on the empty list throws.
			string InstallPath = RevigoUtils.GetIndigoPath();

			string[] files = Directory.GetFiles(InstallPath + @"\data\camera_response_functions\", "*.txt", SearchOption.TopDirectoryOnly);
			foreach (string file in files)
			{
				// Keeps the text after the last slash or backslash, e.g.
				// "...\camera_response_functions\DSCS315.txt" becomes "DSCS315.txt", then
				// "dscs315.txt" once added. Lowercasing lets the presets' "dscs315.txt" match; the
				// source.txt check runs on the name before lowercasing.
				string trimmedFile = file.Substring(file.LastIndexOfAny(new[] { '\\', '/' }) + 1);
				// Filter out the file containing the source of the CRFs from the list
				if (trimmedFile != "source.txt")
				{
					cbxFilm.Items.Add(trimmedFile.ToLower());
				}
			}

			cbxFilm.SelectedIndex = 0;
		}


		/// <summary>
		/// Order matters here. Values go in while initialising is still true, so derived sizes
		/// cannot overwrite stored ones. CalculateRenderSize runs once at the end.
		/// </summary>
		private void SettingsForm_Load(object sender, EventArgs e)
		{
			if (settings == null)
				settings = new RevigoRenderSettingsV2();

			// The width and height handlers fire here but only refresh the RAM label.
			numWidth.Value = settings.width;
			numHeight.Value = settings.height;

			cbxDPI.SelectedIndex = settings.dpiIndex;
			cbxSize.SelectedIndex = settings.sizeIndex;
			cbxOrientation.SelectedIndex = settings.orientationIndex;

			// Select camera
			bool found = false;
			foreach (ViewItem view in cbCamera.Items)
			{
				if (view.ToString() == settings.cameraName)
				{
					cbCamera.SelectedItem = view;
					found = true;
					break;
				}
			}
			// Falls back to the first view when the saved name is not listed. Neither radio is
			// checked yet, so the camera handler takes its CalculateRenderSize branch, which is a
			// no-op while initialising.
			if (!found && cbCamera.Items.Count > 0)
				cbCamera.SelectedItem = cbCamera.Items[0];

			// These assignments run the radio handlers that enable or disable the print and size
			// controls.
			resolutionPrint.Checked = settings.usePrint;
			resolutionScreen.Checked = !settings.usePrint;

			// The preset handler overwrites film, ISO, EV, white balance, shutter and f-number.
			// The saved values are then assigned on the lines that follow, which is why they must
			// come after this one.
			cbxExposurePreset.SelectedIndex = settings.exposurePreset;
			cbxFilm.SelectedItem = settings.film;

			numISO.Value = (decimal)settings.ISO;
			numEV.Value = (decimal)settings.EV;
			cbxWhiteBalance.SelectedItem = settings.whitePoint;
			numShutterSpeed.Value = (decimal)settings.shutterSpeed;
			numFnumber.Value = (decimal)settings.fNumber;

			cbxLighting.SelectedIndex = settings.lightingEnv;
			cbxOptimize.SelectedIndex = settings.optimizeForOption;
			cbxEnv.SelectedIndex = settings.envSetting;
			txtEnvPath.Text = settings.envmapPath;

			// Try to set the values of the env map precision settings, use defaults if failed
			try
			{
				numEnvTemp.Value = (decimal)settings.envmapTemperature;
			}
			catch (Exception) { numEnvTemp.Value = (decimal)6500; }
			try
			{
				numEnvGain.Value = (decimal)settings.envmapLuminance;
			}
			catch (Exception) { numEnvGain.Value = (decimal)50; }
			try
			{
				numEnvAzimuth.Value = (decimal)settings.envmapAzimuth;
			}
			catch (Exception) { numEnvAzimuth.Value = (decimal)0; }
			try
			{
				numEnvElevation.Value = (decimal)settings.envmapElevation;
			}
			catch (Exception) { numEnvElevation.Value = (decimal)0; }

			archGlassAccel.Checked = settings.archGlassAcceleration;

			vignetting.Checked = settings.vignetting;

			networkRendering.Checked = settings.useNetwork;

			// Let everything propagate
			initialising = false;

			CalculateRenderSize();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// DialogResult is set before Close so it is already in place while FormClosing runs.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Treats a WParam equal to Escape as cancel. Other keys go straight to the base handler,
		/// and the Escape or exception paths still reach the final base call.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			try
			{
				if (msg.WParam.ToInt32() == (int)System.Windows.Forms.Keys.Escape)
				{
					DialogResult = DialogResult.Cancel;
					Close();
				}
				else return base.ProcessCmdKey(ref msg, keyData);
			}
			catch (Exception ex)
			{
				RevigoUtils.ErrorMessage("Key Overrided Events Error:" + ex.Message, "");
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Runs on every way of closing, including Cancel and Escape. It replaces settings with a
		/// fresh object, so fields not copied here keep the new object's defaults.
		/// </summary>
		private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Write back the settings
			settings = new RevigoRenderSettingsV2();

			settings.width = (int)numWidth.Value;
			settings.height = (int)numHeight.Value;

			settings.dpiIndex = cbxDPI.SelectedIndex;
			settings.sizeIndex = cbxSize.SelectedIndex;
			settings.orientationIndex = cbxOrientation.SelectedIndex;

			settings.usePrint = resolutionPrint.Checked;

			if (cbCamera.SelectedItem != null)
				settings.cameraName = cbCamera.SelectedItem.ToString();

			settings.exposurePreset = cbxExposurePreset.SelectedIndex;

			if (cbxFilm.SelectedItem != null)
				settings.film = cbxFilm.SelectedItem.ToString();

			settings.ISO = (float)numISO.Value;
			settings.EV = (float)numEV.Value;
			settings.whitePoint = cbxWhiteBalance.SelectedItem.ToString();
			settings.shutterSpeed = (float)numShutterSpeed.Value;
			settings.fNumber = (float)numFnumber.Value;

			// Environment settings
			settings.lightingEnv = cbxLighting.SelectedIndex;
			settings.optimizeForOption = cbxOptimize.SelectedIndex;
			settings.envSetting = cbxEnv.SelectedIndex;
			settings.envmapPath = txtEnvPath.Text;
			settings.envmapTemperature = (float)numEnvTemp.Value;
			settings.envmapLuminance = (float)numEnvGain.Value;
			settings.envmapElevation = (float)numEnvElevation.Value;
			settings.envmapAzimuth = (float)numEnvAzimuth.Value;
			settings.archGlassAcceleration = archGlassAccel.Checked;

			settings.vignetting = vignetting.Checked;

			settings.useNetwork = networkRendering.Checked;

			// Index 1 is the image environment map. The message only warns; closing goes ahead.
			if (cbxEnv.SelectedIndex == 1 && !File.Exists(txtEnvPath.Text))
			{
				MessageBox.Show("You have selected an invalid Environment map. Indigo will fall back to Sun/Sky.");
			}
		}

		/// <summary>
		/// Reaches the active document through the static Commands.SettingsCommand.CommandData,
		/// which must be set before the form is constructed. Every element is cast to View3D.
		/// </summary>
		private void AddCameraViews()
		{
			ViewSet allCameraViewsInDocument = RevigoUtils.GetAllViewsRenderableViews(Commands.SettingsCommand.CommandData.Application.ActiveUIDocument.Document);
			foreach (View3D v in allCameraViewsInDocument)
			{
				cbCamera.Items.Add(new ViewItem(v.Name, RevigoUtils.GetAspectRatioForView(v), v));
			}
		}

		/// <summary>
		/// Example: A4 at 300 DPI in landscape gives 3510 by 2490, a ratio of about 1.41. A view
		/// ratio of 2.0 is wider, so the width stays 3510 and the height becomes 1755. A ratio of
		/// 1.0 keeps the height of 2490 and sets the width to 2490. The image always fits inside
		/// the paper, and each side is at least 1.
		/// </summary>
		private void CalculateRenderSize()
		{
			// Don't do fix aspect ratio if screen resolution is selected
			if (initialising || !resolutionPrint.Checked)
				return;

			PrintSizeItem printsize = (PrintSizeItem)cbxSize.SelectedItem;
			DpiItem dpi = (DpiItem)cbxDPI.SelectedItem;
			ViewItem selectedView = (ViewItem)cbCamera.SelectedItem;

			// Get aspect ratio from view camera
			double aspectRatio = 1.0;
			if (selectedView != null)
				aspectRatio = selectedView.aspect_ratio;

			double desiredImageWidth;
			double desiredImageHeight;

			// Compute desired image resolution based on paper size and dpi
			if (cbxOrientation.SelectedIndex == 0) // Landscape
			{
				desiredImageWidth = dpi.dpi * printsize.sizeY;
				desiredImageHeight = dpi.dpi * printsize.sizeX;
			}
			else // Portrait
			{
				desiredImageWidth = dpi.dpi * printsize.sizeX;
				desiredImageHeight = dpi.dpi * printsize.sizeY;
			}

			double desiredAspectRatio = desiredImageWidth / desiredImageHeight;

			var log = LogFileSingleton.Instance;

			// If aspectRatio > desiredAspectRatio,
			// keep width and change height to match aspect ratio
			if (aspectRatio > desiredAspectRatio)
			{
				desiredImageHeight = desiredImageWidth / aspectRatio;
			}
			else
			{
				// If aspectRatio < desiredAspectRatio,
				// keep height and change width to match aspect ratio
				desiredImageWidth = desiredImageHeight * aspectRatio;
			}

			// While the flag is set, the width and height handlers only refresh the RAM label.
			initialising = true;
			numWidth.Value = (decimal)Math.Max(1, desiredImageWidth);
			numHeight.Value = (decimal)Math.Max(1, desiredImageHeight);
			initialising = false;
		}

		private void CalculateRamUsage()
		{
			// Bytes per pixel
			double bpp = 2.0;

			// Example: 1920 by 1080 with one layer gives 12 × 2073600 × 2 × 1 × 2.5 = 124,416,000,
			// or 0.124416 GB. That is below 1, so the label reads "~124.416 MB".
			double gb = 12.0 * (int)numHeight.Value * (int)numWidth.Value * bpp * GetUsedLightLayers() * 2.5 / (1000.0 * 1000.0 * 1000.0);

			if (gb < 1)
				lblApproxRAM.Text = "~" + (gb * 1000.0).ToString("0.000") + " MB";
			else
				lblApproxRAM.Text = "~" + gb.ToString("0.000") + " GB";
		}

		/// <summary>
		/// Always 1, so the RAM estimate scales as if there were a single light layer.
		/// </summary>
		private int GetUsedLightLayers()
		{
			return 1;
		}

		/// <summary>
		/// Both radios raise CheckedChanged when either one flips, so this one acts only when it
		/// becomes checked. Screen mode enables manual width and height and does not recompute
		/// them.
		/// </summary>
		private void resolutionScreen_CheckedChanged(object sender, EventArgs e)
		{
			if (resolutionScreen.Checked)
			{
				cbxDPI.Enabled = false;
				cbxSize.Enabled = false;
				cbxOrientation.Enabled = false;

				numHeight.Enabled = true;
				numWidth.Enabled = true;
			}
		}

		/// <summary>
		/// Also runs when this radio becomes unchecked; CalculateRenderSize then returns early
		/// because print is not checked.
		/// </summary>
		private void resolutionPrint_CheckedChanged(object sender, EventArgs e)
		{
			if (resolutionPrint.Checked)
			{
				cbxDPI.Enabled = true;
				cbxSize.Enabled = true;
				cbxOrientation.Enabled = true;

				numHeight.Enabled = false;
				numWidth.Enabled = false;
			}
			CalculateRenderSize();
		}

		private void SettingsForm_Validating(object sender, CancelEventArgs e)
		{
			CalculateRenderSize();
		}

		private void cbxSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			CalculateRenderSize();
		}

		private void cbxDPI_SelectedIndexChanged(object sender, EventArgs e)
		{
			CalculateRenderSize();
		}

		private void cbxOrientation_SelectedIndexChanged(object sender, EventArgs e)
		{
			CalculateRenderSize();
		}

		/// <summary>
		/// In screen mode, setting numWidth fires numWidth_ValueChanged, which derives the height
		/// back from the width. With a height of 1000 and a ratio of 1.5, the width becomes 1500
		/// and the height stays 1000. The exchange stops there because an unchanged Value raises no
		/// event.
		/// </summary>
		private void numHeight_ValueChanged(object sender, EventArgs e)
		{
			if (!initialising)
			{
				if (resolutionScreen.Checked)
				{
					ViewItem selectedView = (ViewItem)cbCamera.SelectedItem;
					double aspectratio = 1.0;
					if (selectedView != null)
						aspectratio = selectedView.aspect_ratio;

					numWidth.Value = (decimal)Math.Max(1, aspectratio * (int)numHeight.Value);

				}
			}

			CalculateRamUsage();
		}

		private void numWidth_ValueChanged(object sender, EventArgs e)
		{
			if (!initialising)
			{
				if (resolutionScreen.Checked)
				{
					ViewItem selectedView = (ViewItem)cbCamera.SelectedItem;
					double aspectratio = 1.0;
					if (selectedView != null)
						aspectratio = selectedView.aspect_ratio;

					numHeight.Value = (decimal)Math.Max(1, (int)numWidth.Value / aspectratio);
				}
			}

			CalculateRamUsage();
		}

		/// <summary>
		/// Only index 3, Custom, unlocks the manual exposure fields. Indexes 0 to 2 load fixed
		/// values; Exterior, for example, gives ISO 100, shutter 1/100 and f/16. All of these lie
		/// within the controls' ranges.
		/// </summary>
		private void cbxExposurePreset_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbxExposurePreset.SelectedIndex == 3) // Custom
			{
				cbxFilm.Enabled = true;
				numISO.Enabled = true;
				numEV.Enabled = true;
				numShutterSpeed.Enabled = true;
				cbxWhiteBalance.Enabled = true;
				numFnumber.Enabled = true;

                lblFilm.Enabled = true;
                lblISO.Enabled = true;
                lblEV.Enabled = true;
                lblShutterSpeed.Enabled = true;
                lblWhiteBalance.Enabled = true;
                lblFnumber.Enabled = true;
			}
			else
			{
				cbxFilm.Enabled = false;
				numISO.Enabled = false;
				numEV.Enabled = false;
				numShutterSpeed.Enabled = false;
				cbxWhiteBalance.Enabled = false;
				numFnumber.Enabled = false;

                lblFilm.Enabled = false;
                lblISO.Enabled = false;
                lblEV.Enabled = false;
                lblShutterSpeed.Enabled = false;
                lblWhiteBalance.Enabled = false;
                lblFnumber.Enabled = false;
            }

			if (cbxExposurePreset.SelectedIndex == 0) // Auto exposure
			{
				cbxFilm.SelectedItem = "dscs315.txt";
				cbxWhiteBalance.SelectedItem = "D65";
				numISO.Value = 800;
				numShutterSpeed.Value = 100;
				numEV.Value = 0;
				numFnumber.Value = 11;
			}
			else if (cbxExposurePreset.SelectedIndex == 1) // Exterior preset
			{
				cbxFilm.SelectedItem = "dscs315.txt";
				cbxWhiteBalance.SelectedItem = "D65";
				numISO.Value = 100;
				numShutterSpeed.Value = 100;
				numEV.Value = 0;
				numFnumber.Value = 16;
			}
			else if (cbxExposurePreset.SelectedIndex == 2) // Interior preset
			{
				cbxFilm.SelectedItem = "dscs315.txt";
				cbxWhiteBalance.SelectedItem = "D65";
				numISO.Value = 300;
				numShutterSpeed.Value = 100;
				numEV.Value = 0;
				numFnumber.Value = 8;
			}
		}

		/// <summary>
		/// The path box is read-only, so this dialog is the only way to change it in the form.
		/// Cancelling leaves the old path in place.
		/// </summary>
		private void btnEnvMap_Click(object sender, EventArgs e)
		{
			DialogResult result = openEnvMapDialog.ShowDialog();

			if (result == DialogResult.OK)
				txtEnvPath.Text = openEnvMapDialog.FileName;
		}

		/// <summary>
		/// Index 0, the sun, hides the environment-map fields; the values stay and are still saved
		/// on close.
		/// </summary>
		private void cbxEnv_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbxEnv.SelectedIndex == 0)
			{
				pnlEnvironmentMap.Hide();
			}
			else
			{
				pnlEnvironmentMap.Show();
			}
		}

		/// <summary>
		/// Not guarded by initialising. In screen mode it loads the view's screen resolution into
		/// width and height, which triggers their coupling handlers. In print mode it refits the
		/// print size to the new view's aspect ratio.
		/// </summary>
		private void cbCamera_SelectedIndexChanged(object sender, EventArgs e)
		{
			ViewItem selectedView = cbCamera.SelectedItem as ViewItem;
			if (selectedView != null)
			{
				if (resolutionScreen.Checked)
				{
					UV resolution = RevigoUtils.GetSceenResolutionForView(selectedView.view);
					numWidth.Value = (decimal)resolution.U;
					numHeight.Value = (decimal)resolution.V;
				}
				else
				{
					CalculateRenderSize();
				}
			}

			CalculateRamUsage();
		}
	}
}
