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
            string assembly = DirectoryUtils.GetRevigoBaseDirectory();
            //Get the directory of the resources (icons) for the buttons
            string resources = DirectoryUtils.GetRevigoResourcesDirectory();

            //Create location of assembly
            string dll = assembly + "\\revigo2013.dll";

            //Create full class name with namespace
            string fullClassName = "Torratro.Revit.IndigoExporter.Commands";

            //Create a panel inside the Add-ins tab
            RibbonPanel panel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);

            //Add buttons
            PushButtonData MaterialsDialogButtonData = new PushButtonData("Edit Materials", "Edit Materials", dll, fullClassName + ".MaterialsCommand");
            // The command name joins the namespace string above, so the dll must define
            // Torratro.Revit.IndigoExporter.Commands.MaterialsCommand for the click to run.
            PushButton button1 = panel.AddItem(MaterialsDialogButtonData) as PushButton;
            button1.ToolTip = "Edit the materials in the project (does not work in Families).";
            // Builds an absolute file URI from the resources folder, so the PNG must sit in
            // RevigoFiles next to this assembly.
            Uri Uri1 = new Uri(resources + "\\materials32.png");
            BitmapImage pb1 = new BitmapImage(Uri1);
            button1.LargeImage = pb1;
            // The same bitmap serves as both the large and the small icon.
            button1.Image = pb1;

            //Add buttons
            PushButtonData MaterialInspectorButtonData = new PushButtonData("Material Inspector", "Material Inspector", dll, fullClassName + ".MaterialInspectorCommand");
            PushButton button2 = panel.AddItem(MaterialInspectorButtonData) as PushButton;
            button2.ToolTip = "Show all materials applied to the selected Element(s) (does not work in Families).";
            Uri Uri2 = new Uri(resources + "\\materialinspector32.png");
            BitmapImage pb2 = new BitmapImage(Uri2);
            button2.LargeImage = pb2;
            button2.Image = pb2;

            //Add seperator
            panel.AddSeparator();

            //Add buttons
            PushButtonData SettingsButtonData = new PushButtonData("Edit Render Settings", "Edit Render Settings", dll, fullClassName + ".SettingsCommand");
            PushButton button3 = panel.AddItem(SettingsButtonData) as PushButton;
            button3.ToolTip = "Edit the render settings of a project file (does not work in Families).";
            Uri Uri3 = new Uri(resources + "\\rendersettings32.png");
            BitmapImage pb3 = new BitmapImage(Uri3);
            button3.LargeImage = pb3;
            button3.Image = pb3;

            //Add seperator
            panel.AddSeparator();

            //Add buttons
            PushButtonData IndigoRenderButtonData = new PushButtonData("Render with Indigo", "Render with Indigo", dll, fullClassName + ".RenderCommand");
            PushButton button4 = panel.AddItem(IndigoRenderButtonData) as PushButton;
            button4.ToolTip = "Render the current Project with Indigo Renderer (does not work in Families).";
            Uri Uri4 = new Uri(resources + "\\indigo32.png");
            BitmapImage pb4 = new BitmapImage(Uri4);
            button4.LargeImage = pb4;
            button4.Image = pb4;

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
