using System;
using System.Diagnostics;
using System.Windows.Forms;

using System.Drawing;

using System.Resources;
using System.Globalization;
using System.Threading;


using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Export;
using Torratro.Revit.IndigoExporter.Forms;


namespace Torratro.Revit.IndigoExporter.Commands
{
	[Transaction(TransactionMode.Automatic)]
	[Regeneration(RegenerationOption.Automatic)]
	public class RenderCommand : IExternalCommand
	{
		/// <summary>
		/// Static so other classes can read the latest command data through CommandData; each run
		/// overwrites it.
		/// </summary>
		private static ExternalCommandData m_commandData;

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Invariant culture makes every number written into the scene file use '.' as the
			// decimal separator, whatever the user's locale.
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

			try
			{
				RevigoUtils.CheckIndigoVersion(3, 4);

				ExportProgressForm progressForm = new ExportProgressForm();
				progressForm.StartPosition = FormStartPosition.CenterScreen;
				progressForm.Show();

				m_commandData = commandData;

				// Deserialize render settings database if there is one
				RevigoRenderSettingsV2 renderSettings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
				// With no stored settings the defaults are used, so the export never works on a
				// null settings object.
				if (renderSettings == null)
					renderSettings = new RevigoRenderSettingsV2();

				// Deserialize material database if there is one
				MaterialDatabase material_database = new MaterialDatabase();
				material_database.DeserializeMaterialDatabase(commandData);

				// Get the Indigo 3D Views
				ViewSet views = RevigoUtils.GetAllViewsRenderableViews(commandData.Application.ActiveUIDocument.Document);

				if (views.Size == 0)
				{
					progressForm.Close();
					MessageBox.Show("No 3D views found in the Document.");
					return Result.Failed;
				}

				View3D selectView = null;
				// If no view matches the saved camera name, the first renderable view is exported.
				foreach (View3D view in views)
				{
					if (selectView == null || view.Name.Equals(renderSettings.cameraName))
						selectView = view;
					if (view.Name.Equals(renderSettings.cameraName))
					{
						break;
					}
				}

				ProcessScene ps = new ProcessScene();

				// Indigo is started on scene.igs in this same folder, so the export and the launch
				// must agree on this path.
				string dir = RevigoConstants.Temp_Dir + @"\revigo\";

				try
				{
					ps.processScene(selectView, RevigoUtils.GetRevigoPath(), dir, progressForm, renderSettings, material_database);
				}
				catch (System.Exception e)
				{
					progressForm.Close();
					RevigoUtils.ErrorMessage("Scene could not be rendered for this reason: " + e.Message, "");
					return Result.Failed;
				}

				progressForm.Show();

				// Start Indigo with the exported scene
				Process indigo = new Process();
				indigo.StartInfo.FileName = RevigoUtils.GetIndigoPath() + @"\indigo.exe";
				// The scene path is quoted so spaces in the temp folder survive. Below-normal
				// priority makes the render compete less with Revit for the CPU.
				indigo.StartInfo.Arguments = "\"" + dir + "scene.igs\" --thread_priority belownormal";
				if (renderSettings.useNetwork)
				{
					indigo.StartInfo.Arguments += " -n wm";
				}
				indigo.Start();

				progressForm.Close();
			}
			catch (Exception e)
			{
				// Revit shows this message to the user when Failed is returned.
				message = e.Message;
				return Result.Failed;
			}

			// Cancelled makes Revit roll back the automatic transaction, so nothing is kept in the
			// document even after a successful export.
			return Result.Cancelled;
		}

		/// <summary>
		/// The IExternalCommand connects with Revit through the pressing of the Render Button in the interface to reference and execute this tool.
		/// </summary>
		public static ExternalCommandData CommandData
		{
			get { return m_commandData; }
		}
	}
}
