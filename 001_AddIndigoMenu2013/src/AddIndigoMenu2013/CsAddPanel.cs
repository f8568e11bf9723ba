/*
 * Adds a Revit ribbon panel of Indigo commands at startup. First it reads the install directory
 * from the current user's registry. If that directory exists, it creates one panel with four push
 * buttons, each bound to a command class in revigo2013.dll and given an icon from the RevigoFiles
 * subfolder. Every file path is built by appending to the directory string, which GetRevigoPath
 * returns ending in a backslash. If the lookup fails, a warning is shown and startup returns
 * Failed before any panel exists.
 */
using System;
using Autodesk.Revit.UI;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Windows.Forms;

namespace AddIndigoMenu2013
{
    /// <summary>
    /// Adds the Indigo Renderer ribbon panel with its command buttons to Revit.
    /// </summary>
    public class CsAddPanel : IExternalApplication
    {
        /// <summary>
        /// Title of the ribbon panel that OnStartup creates.
        /// </summary>
        private const string INDIGO_RIBBON_NAME = "Indigo Renderer";

        /// <summary>
        /// The Revit entry point.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            string path;
            // Returning here comes before CreateRibbonPanel, so a missing install adds no empty
            // panel.
            if (!GetRevigoPath(out path)) return Result.Failed;

            RibbonPanel panel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);
            // The arguments are the internal button name, the visible text, the assembly path and
            // the full command class name. A path of C:\Revigo\ gives C:\Revigo\revigo2013.dll.
            PushButtonData materialsButtonData = new PushButtonData("Edit Materials", "Edit Materials", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.MaterialsCommand");
            // AddItem returns a RibbonItem, so the result is cast to PushButton to reach the
            // tooltip and image properties.
            PushButton materialsButton = panel.AddItem(materialsButtonData) as PushButton;
            materialsButton.ToolTip = "Edit the materials in the scene.";
            Uri materialsImageUri = new Uri(path + @"RevigoFiles\materials32.png");
            BitmapImage materialsImage = new BitmapImage(materialsImageUri);
            materialsButton.LargeImage = materialsImage;
            // The single 32-pixel bitmap serves as both the large and the small icon.
            materialsButton.Image = materialsImage;

            PushButtonData inspectorButtonData = new PushButtonData("Material Inspector", "Material Inspector", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.MaterialInspectorCommand");
            PushButton inspectorButton = panel.AddItem(inspectorButtonData) as PushButton;
            inspectorButton.ToolTip = "Show all materials applied to the selected Element(s).";
            Uri inspectorImageUri = new Uri(path + @"RevigoFiles\materialinspector32.png");
            BitmapImage inspectorImage = new BitmapImage(inspectorImageUri);
            inspectorButton.LargeImage = inspectorImage;
            inspectorButton.Image = inspectorImage;

            // The separators split the panel into material, settings and render groups.
            panel.AddSeparator();

            PushButtonData settingsButtonData = new PushButtonData("Edit Render Settings", "Edit Render Settings", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.SettingsCommand");
            PushButton settingsButton = panel.AddItem(settingsButtonData) as PushButton;
            settingsButton.ToolTip = "Edit the render settings.";
            Uri settingsImageUri = new Uri(path + @"RevigoFiles\rendersettings32.png");
            BitmapImage settingsImage = new BitmapImage(settingsImageUri);
            settingsButton.LargeImage = settingsImage;
            settingsButton.Image = settingsImage;

            panel.AddSeparator();

            PushButtonData renderButtonData = new PushButtonData("Render with Indigo", "Render with Indigo", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.RenderCommand");
            PushButton renderButton = panel.AddItem(renderButtonData) as PushButton;
            renderButton.ToolTip = "Render the current Project with Indigo Renderer.";
            Uri renderImageUri = new Uri(path + @"RevigoFiles\indigo32.png");
            BitmapImage renderImage = new BitmapImage(renderImageUri);
            renderButton.LargeImage = renderImage;
            renderButton.Image = renderImage;

            return Result.Succeeded;
        }
        /// <summary>
        /// Required by IExternalApplication, but not used.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Returns true with the directory and a trailing backslash only when the directory exists.
        /// Otherwise it warns the user and returns false with an empty path.
        /// </summary>
        private bool GetRevigoPath(out string path)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Torratro Technologies\\Revigo");
            string installpath = "";
            if (key != null)
            {
                // A key without InstallDirectory yields the default empty string.
                installpath = key.GetValue("InstallDirectory", "").ToString();
                key.Close();
            }
            // An empty value becomes a lone backslash here, which the next test catches.
            installpath = installpath + "\\";

            // The lone-backslash test is needed because Directory.Exists("\") checks the root of
            // the current drive and would normally pass.
            if (installpath == "\\" || !System.IO.Directory.Exists(installpath))
            {
                MessageBox.Show("The Revigo installation directory was not found, please reinstall.", "Revigo not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // An out parameter must be assigned on every return path, including failure.
                path = "";
                return false;
            }
            path = installpath;
            return true;
        }
    }
}
