/*
 * Builds one ribbon panel at startup with four push buttons, each bound by class name to a command
 * in a library that sits beside this assembly. Icons come from the resources folder beside that
 * library. Separators split the buttons into three groups: the two material tools, render
 * settings, then rendering. Every button uses the same availability class, so one rule decides
 * when each is enabled. Shutdown releases nothing.
 */
using System;

using Autodesk.Revit.UI;

using Torratro.Revit.IndigoExporter.Utils;

using System.Windows.Media.Imaging;

namespace AddIndigoMenu2013
{
#region external application
	/// <summary>
	/// This class will run when Revit startup.
	/// </summary>
	public class CsAddPanel : IExternalApplication
	{
		/// <summary>
		/// Title of the panel created once in OnStartup.
		/// </summary>
		private const string INDIGO_RIBBON_NAME = "Indigo Renderer";
#region OnStartup
		/// <summary>
		/// this method will run when Revit startup
		/// </summary>
		public Result OnStartup(UIControlledApplication application)
		{
			string executingDirectory = DirectoryUtils.GetRevigoBaseDirectory();
			string resourcesDirectory = DirectoryUtils.GetRevigoResourcesDirectory();
			// Both paths are built by plain concatenation with a backslash. The command classes
			// are loaded from this file only when a button is used, so a wrong name here shows up
			// at click time, not at startup.
			string dllName = executingDirectory + "\\revigo2012.dll";
			// Each command and availability class name is this namespace plus a class name, so the
			// namespace must match the one used in the library.
			string commandsNamespace = "Torratro.Revit.IndigoExporter.Commands";
			
			// create a ribbon panel
			RibbonPanel ribbonPanel = application.CreateRibbonPanel(INDIGO_RIBBON_NAME);
#region Material Manager		
			// The first argument is the button's internal name and must be unique within the
			// panel. The second is the caption shown on the ribbon.
			PushButtonData materialButtonData = new PushButtonData(
					"Edit Materials",
					"Edit Materials",
					dllName,
					commandsNamespace + ".MaterialsCommand");

			PushButton materialButton = ribbonPanel.AddItem(materialButtonData) as PushButton;

			materialButton.ToolTip = "Edit the materials in the project (does not work in Families).";
			// This one availability class is also set on the other three buttons, so changing it
			// changes when every button is enabled.
			materialButton.AvailabilityClassName = commandsNamespace + ".RenderAvailability";

			Uri materialManagerButtonImage = new Uri(resourcesDirectory + "\\materials32.png");
		    // The same bitmap is used for both the large and the small image, so one icon file
		    // serves both sizes.
		    var materialManagerImage = new BitmapImage(materialManagerButtonImage);
			materialButton.LargeImage = materialManagerImage;
			materialButton.Image = materialManagerImage;
#endregion
#region Material Inspector
			PushButtonData materialInspectorButtonData = new PushButtonData(
					"Material Inspector",
					"Material Inspector",
					dllName,
					commandsNamespace + ".MaterialInspectorCommand");

			PushButton materialInspectorButton = ribbonPanel.AddItem(materialInspectorButtonData) as PushButton;

			materialInspectorButton.ToolTip = "Show all materials applied to the selected Element(s) (does not work in Families).";
			materialInspectorButton.AvailabilityClassName = commandsNamespace + ".RenderAvailability";

			Uri materialInspectorButtonImage = new Uri(resourcesDirectory + "\\materialinspector32.png");
		    var materialInspectorImage = new BitmapImage(materialInspectorButtonImage);
			materialInspectorButton.LargeImage = materialInspectorImage;
			materialInspectorButton.Image = materialInspectorImage;
#endregion			
			
			// Starts a new group after the two material buttons.
			ribbonPanel.AddSeparator();
#region Render Settings		
			PushButtonData settingsButtonData = new PushButtonData(
					"Edit Render Settings",
					"Edit Render Settings",
					dllName,
					commandsNamespace + ".SettingsCommand");

			PushButton settingsButton = ribbonPanel.AddItem(settingsButtonData) as PushButton;

			settingsButton.ToolTip = "Edit the render settings of a project file (does not work in Families).";
			settingsButton.AvailabilityClassName = commandsNamespace + ".RenderAvailability";

			Uri settingsButtonImage = new Uri(resourcesDirectory + "\\rendersettings32.png");
		    var settingsImage = new BitmapImage(settingsButtonImage);
			settingsButton.LargeImage = settingsImage;
			settingsButton.Image = settingsImage;
#endregion			
			
			
			ribbonPanel.AddSeparator();
#region Render		
			PushButtonData renderButtonData = new PushButtonData(
					"Render with Indigo",
					"Render with Indigo",
					dllName,
					commandsNamespace + ".RenderCommand");

			PushButton renderButton = ribbonPanel.AddItem(renderButtonData) as PushButton;

			renderButton.ToolTip = "Render the current Project with Indigo Renderer (does not work in Families).";
			renderButton.AvailabilityClassName = commandsNamespace + ".RenderAvailability";

			Uri renderButtonImage = new Uri(resourcesDirectory + "\\indigo32.png");
		    var renderImage = new BitmapImage(renderButtonImage);
			renderButton.LargeImage = renderImage;
			renderButton.Image = renderImage;
#endregion			
			// Succeeded tells Revit the add-in loaded.
			return Result.Succeeded;
		}
#endregion

		/// <summary>
		/// this method will run when shut down
		/// </summary>
		public Result OnShutdown(UIControlledApplication application)
		{
			return Result.Succeeded;
		}
	}
#endregion
}
