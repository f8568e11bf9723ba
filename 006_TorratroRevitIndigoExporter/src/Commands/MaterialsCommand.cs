/*
 * Runs the add-in's materials command inside Revit. It loads the stored material choices from the
 * open document, shows them in MaterialsForm, and writes the edited list back only if the user
 * confirms with OK. The command data is kept in a static field so that other code can reach it
 * through CommandData while the command runs.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Torratro.Revit.IndigoExporter.Utils;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;

using System.Threading;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.Commands
{
	[Transaction(TransactionMode.Automatic), Regeneration(RegenerationOption.Manual)]
	public class MaterialsCommand : IExternalCommand
	{
		#region Private Members

		private static ExternalCommandData m_commandData;

		#endregion

		#region Properties

		public static ExternalCommandData CommandData
		{
			get
			{
				return MaterialsCommand.m_commandData;
			}
		}

		#endregion

		#region IExternalCommand Interface..

		//The implemetation of IExternalCommand:
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// The invariant culture makes numbers format with a "." decimal point on this thread,
			// whatever the user's locale.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; //use the invariant culture for number formatting

			// This load sits outside the try block, so if it fails the exception leaves Execute
			// instead of producing Result.Failed.
			Assembly assembly = System.Reflection.Assembly.LoadFrom(DirectoryUtils.GetRevigoNativeAssemblyLocation() + "\\RevigoMesh.dll");
			
			try
			{
				// Stored statically before anything else runs, so code called from the form can
				// read it through CommandData.
				MaterialsCommand.m_commandData = commandData;

				//Load selected material info from the Revit document (created the first time the material button is clicked) 
				MaterialDatabase materialdb = new MaterialDatabase();
				materialdb.DeserializeMaterialDatabase(m_commandData);

				using (MaterialsForm form = new MaterialsForm(materialdb, m_commandData))
				{
					form.StartPosition = FormStartPosition.CenterParent;

					//if the form materials were loaded, save it in the Revit document so its ready next time
					if (form.ShowDialog() == DialogResult.OK)
					{
						// Only an OK result saves the edits. Closing the form any other way falls
						// through to Result.Cancelled with nothing written.
						materialdb.SerializeMaterialDatabase(form.allRevitMaterials, m_commandData);
						return Result.Succeeded;
					}
				}
			}
			catch (System.Exception)
			{
				// Any exception during loading, the form or saving is reported as Failed. With an
				// automatic transaction, Revit rolls back document changes whenever the result is
				// not Succeeded.
				return Result.Failed;
			}

			return Result.Cancelled;
		}

		#endregion
	}
}
