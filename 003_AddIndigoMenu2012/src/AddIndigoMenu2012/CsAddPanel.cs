/*
 * At startup, reads an installation directory from the current user's registry and adds a ribbon
 * panel with four push buttons. Each button points at a command class inside a DLL in that
 * directory and takes its icon from a subfolder there. If the directory lookup fails, a warning is
 * shown, startup returns Failed and no panel is created. Shutdown does nothing.
 */
#region Namespaces

using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows.Media.Imaging;
using System.Windows.Forms;

#endregion

namespace AddIndigoMenu2012
{
	/// <summary>
	///	Add Indigo Panel
	/// </summary>
	public class CsAddPanel : IExternalApplication
	{
		private const string INDIGO_RIBBON_NAME = "Indigo Renderer";

		public Result OnStartup(UIControlledApplication application)
		{
			string installPath;
			// The check runs before the panel is created, so a failed lookup leaves no empty panel
			// behind. The user has already seen a warning by then.
			if(!GetRevigoPath(out installPath))
			{
				return Result.Failed;
			}

			RibbonPanel ribbonPanel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);

			//Create a push button: EditMaterials2012
			PushButtonData pbEditData = new PushButtonData(
				"Edit Materials",
				"Edit Materials",
				installPath + "revigo2012.dll",
				"Torratro.Revit.IndigoExporter.Commands.MaterialsCommand");
			// installPath already ends with a backslash, so plain concatenation yields a full path
			// such as "<dir>\revigo2012.dll".
			PushButton pbEdit = ribbonPanel.AddItem(pbEditData) as PushButton;
			pbEdit.ToolTip = "Edit the materials in the scene.";

			{
				// The same 32-pixel file is used for both the large and the small image.
				Uri uriImage = new Uri(installPath + @"RevigoFiles\materials32.png");
				BitmapImage largeImage = new BitmapImage(uriImage);
				pbEdit.LargeImage = largeImage;
				pbEdit.Image = largeImage;
			}

			PushButtonData pbMaterialInspectorData = new PushButtonData(
				"Material Inspector",
				"Material Inspector",
				installPath + "revigo2012.dll",
				"Torratro.Revit.IndigoExporter.Commands.MaterialInspectorCommand");

			PushButton pbMaterialInspector = ribbonPanel.AddItem(pbMaterialInspectorData) as PushButton;
			pbMaterialInspector.ToolTip = "Show all materials applied to the selected Element(s).";
			Uri uriMaterialInspectorImage = new Uri(installPath + @"RevigoFiles\materialinspector32.png");
			BitmapImage materialInspectorImage = new BitmapImage(uriMaterialInspectorImage);
			pbMaterialInspector.LargeImage = materialInspectorImage;
			pbMaterialInspector.Image = materialInspectorImage;

			// Separators set the two material buttons, the settings button and the render button
			// apart as three groups.
			ribbonPanel.AddSeparator();


			//Create a push button: EditRenderSettings2012
			PushButtonData pbSettingsData = new PushButtonData(
				"Edit Render Settings",
				"Edit Render Settings",
				installPath + "revigo2012.dll",
				"Torratro.Revit.IndigoExporter.Commands.SettingsCommand");
			PushButton pbSettings = ribbonPanel.AddItem(pbSettingsData) as PushButton;
			pbSettings.ToolTip = "Edit the render settings.";

			{
				Uri uriImage = new Uri(installPath + @"RevigoFiles\rendersettings32.png");
				BitmapImage largeImage = new BitmapImage(uriImage);
				pbSettings.LargeImage = largeImage;
				pbSettings.Image = largeImage;
			}

			ribbonPanel.AddSeparator();

			//Create a push button: RenderWithIndigo2012
			PushButtonData pbRenderData = new PushButtonData(
				"Render with Indigo",
				"Render with Indigo",
				installPath + "revigo2012.dll",
				"Torratro.Revit.IndigoExporter.Commands.RenderCommand");
			PushButton pbRenderButton = ribbonPanel.AddItem(pbRenderData) as PushButton;
			pbRenderButton.ToolTip = "Render the current Project with Indigo Renderer.";

			{
				Uri uriImage = new Uri(installPath + @"RevigoFiles\indigo32.png");
				BitmapImage largeImage = new BitmapImage(uriImage);
				pbRenderButton.LargeImage = largeImage;
				pbRenderButton.Image = largeImage;
			}

			return Result.Succeeded;
		}

		public Result OnShutdown(UIControlledApplication application)
		{
			return Result.Succeeded;
		}

		/// <summary>
		/// Returns true with path set to the directory plus a trailing backslash. Otherwise it
		/// shows a warning, sets path to an empty string and returns false.
		/// </summary>
		private bool GetRevigoPath(out string path)
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Torratro Technologies\Revigo");
			string dirPath = "";
			if (key != null)
			{
				// The "" default keeps dirPath a non-null string when the value is missing.
				dirPath = key.GetValue("InstallDirectory", "").ToString();
				key.Close();
			}

			// Emptiness is recorded before the backslash is appended. An empty value would become
			// "\", which Directory.Exists could resolve to the current drive's root and accept.
			bool noInstallDirectory = dirPath.Length == 0;

			dirPath += "\\";

			if(noInstallDirectory || !System.IO.Directory.Exists(dirPath))
			{
				MessageBox.Show("The Revigo installation directory was not found, please reinstall.", "Revigo not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				path = "";
				return false;
			}
			path = dirPath;

			return true;
		}

	}
}
