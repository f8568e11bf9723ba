/*
 * Adds a ribbon panel with four push buttons when the host application starts, each bound by name
 * to a command class in a dll beside this assembly. OnStartup builds the dll and icon paths from
 * DirectoryUtils and creates the panel. For each button it then adds the button data, sets a
 * tooltip and loads one PNG for both icon sizes. Separators split the buttons into three groups,
 * and OnShutdown only reports success.
 */
using System;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.Utils;


namespace AddIndigoMenu2013
{
    /// <summary>
    /// Revit creates this class and calls OnStartup when it loads the add-in, and OnShutdown when
    /// it closes.
    /// </summary>
    public class CsAddPanel : IExternalApplication
    {
        private const string INDIGO_RIBBON_NAME = "Indigo Renderer";

        public Result OnStartup(UIControlledApplication application)
        {
            //Get the directory of this dll
            string assemblyDirectory = DirectoryUtils.GetRevigoBaseDirectory();
            //Get the directory of the resources (icons) for the buttons
            string resourcesDirectory = DirectoryUtils.GetRevigoResourcesDirectory();

            //Create location of assembly
            string dll = assemblyDirectory + "\\revigo2013.dll";

            //Create the namespace of the command classes
            string commandsNamespace = "Torratro.Revit.IndigoExporter.Commands";

            //Create a panel inside the Add-ins tab
            RibbonPanel panel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);

            //Add buttons
            PushButtonData materialsButtonData = new PushButtonData("Edit Materials", "Edit Materials", dll, commandsNamespace + ".MaterialsCommand");
            // The command name joins the namespace string above, so the dll must define
            // Torratro.Revit.IndigoExporter.Commands.MaterialsCommand for the click to run.
            PushButton materialsButton = panel.AddItem(materialsButtonData) as PushButton;
            materialsButton.ToolTip = "Edit the materials in the project (does not work in Families).";
            // Builds an absolute file URI from the resources folder, so the PNG must sit in
            // RevigoFiles next to this assembly.
            Uri materialsImageUri = new Uri(resourcesDirectory + "\\materials32.png");
            BitmapImage materialsImage = new BitmapImage(materialsImageUri);
            materialsButton.LargeImage = materialsImage;
            // The same bitmap serves as both the large and the small icon.
            materialsButton.Image = materialsImage;

            //Add buttons
            PushButtonData inspectorButtonData = new PushButtonData("Material Inspector", "Material Inspector", dll, commandsNamespace + ".MaterialInspectorCommand");
            PushButton inspectorButton = panel.AddItem(inspectorButtonData) as PushButton;
            inspectorButton.ToolTip = "Show all materials applied to the selected Element(s) (does not work in Families).";
            Uri inspectorImageUri = new Uri(resourcesDirectory + "\\materialinspector32.png");
            BitmapImage inspectorImage = new BitmapImage(inspectorImageUri);
            inspectorButton.LargeImage = inspectorImage;
            inspectorButton.Image = inspectorImage;

            //Add seperator
            panel.AddSeparator();

            //Add buttons
            PushButtonData settingsButtonData = new PushButtonData("Edit Render Settings", "Edit Render Settings", dll, commandsNamespace + ".SettingsCommand");
            PushButton settingsButton = panel.AddItem(settingsButtonData) as PushButton;
            settingsButton.ToolTip = "Edit the render settings of a project file (does not work in Families).";
            Uri settingsImageUri = new Uri(resourcesDirectory + "\\rendersettings32.png");
            BitmapImage settingsImage = new BitmapImage(settingsImageUri);
            settingsButton.LargeImage = settingsImage;
            settingsButton.Image = settingsImage;

            //Add seperator
            panel.AddSeparator();

            //Add buttons
            PushButtonData renderButtonData = new PushButtonData("Render with Indigo", "Render with Indigo", dll, commandsNamespace + ".RenderCommand");
            PushButton renderButton = panel.AddItem(renderButtonData) as PushButton;
            renderButton.ToolTip = "Render the current Project with Indigo Renderer (does not work in Families).";
            Uri renderImageUri = new Uri(resourcesDirectory + "\\indigo32.png");
            BitmapImage renderImage = new BitmapImage(renderImageUri);
            renderButton.LargeImage = renderImage;
            renderButton.Image = renderImage;

            // Returning Succeeded tells Revit the application loaded.
            return Result.Succeeded;
        }

        /// <summary>
        /// Nothing created at startup needs releasing, so shutdown only reports success.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
