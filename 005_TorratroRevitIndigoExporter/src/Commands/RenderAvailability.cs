/*
 * Reports whether the command can run: it is disabled while the active document is a family
 * document and enabled for any other document.
 */
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.Commands
{
	public class RenderAvailability : Autodesk.Revit.UI.IExternalCommandAvailability
	{
		#region IExternalCommandAvailability Members

		public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
		{
			if (applicationData.ActiveUIDocument == null || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
				return false;

			return true;
		}

		#endregion
	}
}
