/*
 * At Revit startup, the code reads the Revigo install directory from the current user's registry
 * and checks that the directory exists. If it does, it builds one ribbon panel with four push
 * buttons. Each button points to a command class in revigo2011.dll in that directory and shows an
 * icon from its RevigoFiles subfolder. If the lookup fails, a warning box appears and startup
 * returns Failed without creating the panel. Shutdown does no work.
 */
#region Namespaces
using System;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
#endregion // Namespaces

namespace AddIndigoMenu2011
{
    [Regeneration(RegenerationOption.Automatic)]
    public class CsAddPanel : IExternalApplication
    {
        /// <summary>
        /// Caption of the ribbon panel created in OnStartup.
        /// </summary>
        private const string INDIGO_RIBBON_NAME = "Indigo Renderer";

        public Result OnStartup(UIControlledApplication application)
        {
            string path;
            // The lookup runs before CreateRibbonPanel, so a missing install never leaves an empty
            // panel behind. On success, path ends in a backslash, so file names are appended to it
            // directly.
            if (!GetRevigoPath(out path))
            {
                return Result.Failed;
            } //若注册表中revigo未安装则返回false,directory有则返回true

            RibbonPanel ribbonPanel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);//新建indigo panel
            PushButtonData pbData;
            PushButton pb;
            #region EditMaterials
            pbData = new PushButtonData("Edit Materials",
                "Edit Materials",
                path + "revigo2011.dll",//材质编辑dll
                "Torratro.Revit.IndigoExporter.Commands.MaterialsCommand");
            pb = ribbonPanel.AddItem(pbData) as PushButton;

            pb.ToolTip = "Edit the materials in the scene.";
            // The same 32-pixel icon is set as both the large and the small image. For example,
            // the install directory C:\Revigo gives C:\Revigo\RevigoFiles\materials32.png.
            Uri uri = new Uri(path + "RevigoFiles\\materials32.png");
            System.Windows.Media.Imaging.BitmapImage largeImage =
                new System.Windows.Media.Imaging.BitmapImage(uri);
            pb.LargeImage = largeImage;
            pb.Image = largeImage;
            #endregion  //EditMaterials
            #region MaterialInspector
            pbData = new PushButtonData("Material Inspector",
                "Material Inspector",
                path + "revigo2011.dll",//材质查看dll
                "Torratro.Revit.IndigoExporter.Commands.MaterialInspectorCommand");
            pb = ribbonPanel.AddItem(pbData) as PushButton;

            pb.ToolTip = "Show all materials applied to the selected Element(s).";
            uri = new Uri(path + "RevigoFiles\\materialinspector32.png");
            largeImage = new System.Windows.Media.Imaging.BitmapImage(uri);
            pb.LargeImage = largeImage;
            pb.Image = largeImage;
            #endregion  //MaterialInspector

#region EditRenderSettings
            // Separators split the panel into three groups: the two material tools, render
            // settings and rendering.
            ribbonPanel.AddSeparator();

            pbData = new PushButtonData("Edit Render Settings",
                "Edit Render Settings",
                path + "revigo2011.dll",
                "Torratro.Revit.IndigoExporter.Commands.SettingsCommand");
            pb = ribbonPanel.AddItem(pbData) as PushButton;

            pb.ToolTip = "Edit the render settings.";
            uri = new Uri(path + "RevigoFiles\\rendersettings32.png");
            largeImage = new System.Windows.Media.Imaging.BitmapImage(uri);
            pb.LargeImage = largeImage;
            pb.Image = largeImage;
#endregion  //EditRenderSettings

#region RenderWithIndigo
            ribbonPanel.AddSeparator();

            pbData = new PushButtonData("Render with Indigo",
                "Render with Indigo",
                path + "revigo2011.dll",
                "Torratro.Revit.IndigoExporter.Commands.RenderCommand");
            pb = ribbonPanel.AddItem(pbData) as PushButton;

            pb.ToolTip = "Render the current Project with Indigo Renderer.";
            uri = new Uri(path + "RevigoFiles\\indigo32.png");
            largeImage = new System.Windows.Media.Imaging.BitmapImage(uri);
            pb.LargeImage = largeImage;
            pb.Image = largeImage;
#endregion  //RenderWithIndigo
            return Result.Succeeded;
        }

        /// <summary>
        /// Nothing is registered that needs releasing, so this only reports success.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        private bool GetRevigoPath(out string path)
        {
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                "Software\\Torratro Technologies\\Revigo");//查询注册表
            string installDirectory = "";
            if (regKey != null)
            {
                // A key without an InstallDirectory value falls back to the empty default.
                installDirectory = regKey.GetValue("InstallDirectory", "").ToString();
                regKey.Close();
            } //if regKey exists, installDirectory = regKey.InstallDirectory
            
            // The backslash is added before the check. An empty or missing value therefore becomes
            // exactly "\\", which the comparison below catches. For example, "C:\Revigo" becomes
            // "C:\Revigo\".
            installDirectory += "\\";

            if (installDirectory == "\\" || !Directory.Exists(installDirectory))
            {
                // The user is told here, because the caller only receives Failed and has no
                // message of its own.
                MessageBox.Show("The Revigo installation directory was not found, please reinstall.",
                    "Revigo not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                path = "";
                return false;
            }

            path = installDirectory;
            return true;
        }  //check registry

    }
}
