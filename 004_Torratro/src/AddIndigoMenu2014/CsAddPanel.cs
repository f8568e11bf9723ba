/*
 * Registers an external application that, at startup, builds one ribbon panel with two push
 * buttons split by a separator. One button runs the settings command class and the other runs the
 * render command class, both loaded from revigo2014.dll in the folder of the executing assembly.
 * Each button uses one image from the resources subfolder as both its small and large icon.
 * Shutdown does nothing.
 */
using System;
using Autodesk.Revit.UI;
using Torratro.Revit.IndigoExporter.Utils;
namespace AddIndigoMenu2014
{
    public class CsAddPanel : IExternalApplication
    {
        /// <summary>
        /// Title of the ribbon panel users see; CreateRibbonPanel is called with it once per
        /// startup.
        /// </summary>
        private const string INDIGO_RIBBON_NAME = "Indigo Renderer";


        public Result OnStartup(UIControlledApplication application)
        {
            // Both folders derive from where the loaded assembly sits, so the command DLL and
            // icons must lie beside it; a base of C:\Addins gives C:\Addins\RevigoFiles for
            // resources.
            String revigoBaseDirectory = DirectoryUtils.GetRevigoBaseDirectory();
            String revigoResourcesDirectory = DirectoryUtils.GetRevigoResourcesDirectory();

            // Each command is loaded by this path plus a full type name, so the strings must match
            // the namespace and class names inside that DLL exactly.
            var assemblyLocation = revigoBaseDirectory + @"\revigo2014.dll";
            var commandsNamespace = @"Torratro.Revit.IndigoExporter.Commands";

            // Create two push buttons
            PushButtonData settingsButtonData =
                new PushButtonData("Edit Render Settings",
                "Edit Render Settings",
                assemblyLocation,
                commandsNamespace + ".SettingsCommand");

            RibbonPanel ribbonPanel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);

            PushButton settingsPushButton = ribbonPanel.AddItem(settingsButtonData) as PushButton;
            settingsPushButton.ToolTip = "Edit the render settings of a project file (does not work in Families).";
            // The URI is absolute because it is built from the assembly folder, and the one bitmap
            // serves as both the large and the small image.
            var settingsButtonIconUri = new Uri(revigoResourcesDirectory + @"\rendersettings32.png");
            var settingsButtonBitmapImage = new System.Windows.Media.Imaging.BitmapImage(settingsButtonIconUri);
            settingsPushButton.LargeImage = settingsButtonBitmapImage;
            settingsPushButton.Image = settingsButtonBitmapImage;
            ribbonPanel.AddSeparator();//Seperate panel button

            PushButtonData renderButtonData = new PushButtonData("Render with Indigo",
                "Render with Indigo",
                assemblyLocation,
                commandsNamespace + ".RenderCommand");

            // Create push button 
            PushButton renderPushButton = ribbonPanel.AddItem(renderButtonData) as PushButton;
            renderPushButton.ToolTip = "Render the current Project with Indigo Renderer (does not work in Families).";
            var renderButtonIconUri = new Uri(revigoResourcesDirectory + @"\indigo32.png");
            var renderButtonBitmapImage = new System.Windows.Media.Imaging.BitmapImage(renderButtonIconUri);
            renderPushButton.LargeImage = renderButtonBitmapImage;
            renderPushButton.Image = renderButtonBitmapImage;

            // No state is kept, so OnShutdown has nothing to release.
            return Result.Succeeded;
        }


        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;

        }



    }
}
