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
        private const string INDIGO_RIBBON_NAME = "Indigo Renderer";

        /// <summary>
        /// The Revit entry point.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            string path;
            // Failing here stops the panel from being created at all, so Revit never gets buttons
            // that point at an assembly that is not there.
            if (!GetRevigoPath(out path)) return Result.Failed;

            Autodesk.Revit.UI.RibbonPanel panel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);
            // Every button loads its command class by full type name from revigo2013.dll in the
            // install folder; renaming either the file or the class breaks the button without any
            // compile error.
            Autodesk.Revit.UI.PushButtonData pushBtnData = new Autodesk.Revit.UI.PushButtonData("Edit Materials", "Edit Materials", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.MaterialsCommand");
            Autodesk.Revit.UI.PushButton pushBtn = panel.AddItem(pushBtnData) as PushButton;
            pushBtn.ToolTip = "Edit the materials in the scene.";
            Uri pushButtonImage = new Uri(path + @"RevigoFiles\materials32.png");
            BitmapImage bmImage = new BitmapImage(pushButtonImage);
            pushBtn.LargeImage = bmImage;
            // The same 32-pixel image serves as both the large and small icon.
            pushBtn.Image = bmImage;

            Autodesk.Revit.UI.PushButtonData pushBtnData3 = new Autodesk.Revit.UI.PushButtonData("Material Inspector", "Material Inspector", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.MaterialInspectorCommand");
            Autodesk.Revit.UI.PushButton pushBtn3 = panel.AddItem(pushBtnData3) as PushButton;
            pushBtn3.ToolTip = "Show all materials applied to the selected Element(s).";
            Uri pushButtonImage3 = new Uri(path + @"RevigoFiles\materialinspector32.png");
            BitmapImage bmImage3 = new BitmapImage(pushButtonImage3);
            pushBtn3.LargeImage = bmImage3;
            pushBtn3.Image = bmImage3;

            // Separators split the material tools, the settings and rendering into three groups;
            // the order of AddItem calls sets the button order.
            panel.AddSeparator();

            Autodesk.Revit.UI.PushButtonData pushBtnData4 = new Autodesk.Revit.UI.PushButtonData("Edit Render Settings", "Edit Render Settings", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.SettingsCommand");
            Autodesk.Revit.UI.PushButton pushBtn4 = panel.AddItem(pushBtnData4) as PushButton;
            pushBtn4.ToolTip = "Edit the render settings.";
            Uri pushButtonImage4 = new Uri(path + @"RevigoFiles\rendersettings32.png");
            BitmapImage bmImage4 = new BitmapImage(pushButtonImage4);
            pushBtn4.LargeImage = bmImage4;
            pushBtn4.Image = bmImage4;

            panel.AddSeparator();

            Autodesk.Revit.UI.PushButtonData pushBtnData2 = new Autodesk.Revit.UI.PushButtonData("Render with Indigo", "Render with Indigo", path + "revigo2013.dll", "Torratro.Revit.IndigoExporter.Commands.RenderCommand");
            Autodesk.Revit.UI.PushButton pushBtn2 = panel.AddItem(pushBtnData2) as PushButton;
            pushBtn2.ToolTip = "Render the current Project with Indigo Renderer.";
            Uri pushButtonImage2 = new Uri(path + @"RevigoFiles\indigo32.png");
            BitmapImage bmImage2 = new BitmapImage(pushButtonImage2);
            pushBtn2.LargeImage = bmImage2;
            pushBtn2.Image = bmImage2;

            return Autodesk.Revit.UI.Result.Succeeded;
        }
        /// <summary>
        /// Required by IExternalApplication, but not used.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        private bool GetRevigoPath(out string path)
        {
            // Only the current user's hive is read, so an install registered for another user is
            // reported as missing.
            RegistryKey skey = Registry.CurrentUser.OpenSubKey("Software\\Torratro Technologies\\Revigo");
            string installpath = "";
            if (skey != null)
            {
                // The empty default keeps a missing value from returning null, so ToString never
                // runs on null.
                installpath = skey.GetValue("InstallDirectory", "").ToString();
                skey.Close();
            }
            // Appending the separator lets callers concatenate file names directly; an empty or
            // missing value becomes exactly "\\", which the next check treats as not installed.
            installpath = installpath + "\\";

            if (installpath == "\\" || !System.IO.Directory.Exists(installpath))
            {
                MessageBox.Show("The Revigo installation directory was not found, please reinstall.", "Revigo not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The out parameter must be assigned on every path, so the failure branch hands
                // back an empty string.
                path = "";
                return false;
            }
            path = installpath;
            return true;
        }
    }
}
