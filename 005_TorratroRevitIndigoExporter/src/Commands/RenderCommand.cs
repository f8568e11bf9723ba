using System;
using System.Globalization;
using System.Threading;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.Commands
{
	/// <summary>
	/// The render button: exports the document through IndigoSceneFileExporter and starts
	/// Indigo on the scene. Returns Cancelled after a launch, so nothing is kept in the document.
	/// </summary>
	[Transaction(TransactionMode.Automatic)]
	[Regeneration(RegenerationOption.Automatic)]
	public class RenderCommand : IExternalCommand
	{
		private static ExternalCommandData m_commandData;

		/// <summary>The command data of the latest run, which the scene processing reads.</summary>
		public static ExternalCommandData CommandData
		{
			get { return m_commandData; }
		}

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			m_commandData = commandData;

			try
			{
				IndigoSceneFileExporter.ExportDocument(commandData);
			}
			catch (Exception e)
			{
				message = e.Message;
				return Result.Failed;
			}

			return Result.Cancelled;
		}
	}
}
