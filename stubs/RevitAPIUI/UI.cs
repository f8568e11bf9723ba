// Stand-in for the Revit API (RevitAPIUI.dll): ribbon, external application and external
// command types. The stand-in Revit host fills and reads them.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
	public enum Result { Cancelled = 1, Failed = -1, Succeeded = 0 }

	public interface IExternalApplication
	{
		Result OnStartup(UIControlledApplication application);
		Result OnShutdown(UIControlledApplication application);
	}

	public interface IExternalCommand
	{
		Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
	}

	public interface IExternalCommandAvailability
	{
		bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
	}

	public class UIControlledApplication
	{
		public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();

		public RibbonPanel CreateRibbonPanel(string panelName)
		{
			var panel = new RibbonPanel { Name = panelName };
			Panels.Add(panel);
			return panel;
		}
	}

	public class RibbonPanel
	{
		/// <summary>Buttons in ribbon order; null stands for a separator.</summary>
		public List<RibbonItem> Items { get; } = new List<RibbonItem>();
		public string Name { get; set; }

		/// <summary>
		/// Accepts only PushButtonData in this stub, and any other item data throws
		/// InvalidCastException, whereas Revit also adds other kinds such as pulldown and split
		/// buttons.
		/// </summary>
		public RibbonItem AddItem(RibbonItemData itemData)
		{
			var data = (PushButtonData)itemData;
			var button = new PushButton { Name = data.Name, ItemText = data.Text, AssemblyName = data.AssemblyName, ClassName = data.ClassName };
			Items.Add(button);
			return button;
		}

		public void AddSeparator()
		{
			Items.Add(null);
		}
	}

	public abstract class RibbonItemData
	{
		public string Name { get; protected set; }
		public string Text { get; set; }
	}

	public class PushButtonData : RibbonItemData
	{
		public PushButtonData(string name, string text, string assemblyName, string className)
		{
			Name = name;
			Text = text;
			AssemblyName = assemblyName;
			ClassName = className;
		}

		public string AssemblyName { get; set; }
		public string ClassName { get; set; }
	}

	public abstract class RibbonItem
	{
		public string Name { get; internal set; }
		public string ItemText { get; set; }
		public string ToolTip { get; set; }
	}

	public class PushButton : RibbonItem
	{
		public string AssemblyName { get; internal set; }
		public string ClassName { get; internal set; }
		public string AvailabilityClassName { get; set; }
		public ImageSource LargeImage { get; set; }
		public ImageSource Image { get; set; }
	}

	public class UIApplication
	{
		public UIApplication(UIDocument activeUIDocument) { ActiveUIDocument = activeUIDocument; }
		public UIDocument ActiveUIDocument { get; private set; }
		public Autodesk.Revit.ApplicationServices.Application Application { get; } = new Autodesk.Revit.ApplicationServices.Application();
	}

	public class UIDocument
	{
		public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(document); }
		public Document Document { get; private set; }
		public Selection.Selection Selection { get; private set; }
	}

	public class ExternalCommandData
	{
		public ExternalCommandData(UIApplication application) { Application = application; }
		public UIApplication Application { get; private set; }
	}
}

namespace Autodesk.Revit.UI.Selection
{
	public class Selection
	{
		readonly Document document;
		internal Selection(Document document) { this.document = document; }

		public ICollection<ElementId> GetElementIds() { return new List<ElementId>(document.Selection); }

		public ElementSet Elements
		{
			get
			{
				var set = new ElementSet();
				foreach (ElementId id in document.Selection)
					set.Insert(document.GetElement(id));
				return set;
			}
		}
	}
}
