/*
 * ExportDocument is the entry point: it loads the render settings, resolves a 3D view, runs the
 * export through OldExport and then starts indigo.exe on scene.igs in the export temp directory.
 * OldExport reloads the settings and material database itself, shows the progress form and hands
 * the chosen view to ProcessScene. If processing throws, the form is closed and the error is
 * raised again, so the renderer is never launched. IndigoRenderSettings takes the resolution and
 * render flags from a view and the settings and writes them as the renderer_settings element.
 */
using System;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;

using Torratro.Revit.IndigoExporter.Export;

using System.Globalization;

using System.Threading;


using Torratro.Revit.IndigoExporter.Utils;



namespace Torratro.Revit.IndigoExporter.NewExport
{
	class IndigoSceneFileExporter
	{
		public static void ExportDocument(ExternalCommandData commandData)
		{
			// Get our render settings
			RevigoRenderSettingsV2 settings = GetSettings(commandData);

			Document doc = commandData.Application.ActiveUIDocument.Document;

			// Check that our selected view is valid (or fall back to the first one if not)
			View3D outView = GetSelectedView(commandData, settings);

			// Now let's choose the old export
			OldExport(commandData, outView);

			// Launch Indigo with the exported scene
			RenderSceneInIndigo(settings, RevigoConstants.Export_Temp_Dir + "\\scene.igs");
		}

		private static void OldExport(ExternalCommandData commandData, View3D view)
		{
			// Makes numbers written during the export use '.' as decimal separator; the culture
			// stays changed on this thread after the method returns.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

			RevigoUtils.CheckIndigoVersion(3, 4);

			ExportProgressForm form = new ExportProgressForm();
			form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			// Show is non-modal, so the export continues while the form is visible.
			form.Show();

			RevigoRenderSettingsV2 settings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
			// A missing stored settings record falls back to a default settings object rather than
			// stopping the export.
			if (settings == null)
				settings = new RevigoRenderSettingsV2();

			MaterialDatabase materials = new MaterialDatabase();
			materials.DeserializeMaterialDatabase(commandData);

			ViewSet renderableViews = RevigoUtils.GetAllViewsRenderableViews(commandData.Application.ActiveUIDocument.Document);
			// Stops before any processing when the document has no renderable 3D views.
			if (renderableViews.Size == 0)
			{
				form.Close();
				throw new Exception("No 3D views found in the Document.");
			}

			// Start processing the scene
			ProcessScene processor = new ProcessScene();
			String workingDir = RevigoConstants.Export_Temp_Dir + "\\";

			try
			{
				// Do our main processing
				processor.processScene(view, workingDir, form, settings, materials);
			}
			catch (Exception e)
			{
				// Close our form if it's still open
				form.Close();
				// Raises a plain Exception that carries only the message of the caught exception.
				throw new Exception(e.Message);
			}

			// Show our form again saying we're done
			form.Show();
			// Both calls run only when processing succeeded; the failure path has already closed
			// the form.
			form.Close();

		}

		static void RenderSceneInIndigo(RevigoRenderSettingsV2 settings, String scenePath)
		{
			String IndigoPath = RevigoUtils.GetIndigoPath() + "\\indigo.exe";
			// The scene path is quoted so paths containing spaces reach the renderer as one
			// argument.
			String startupArguments = "\"" + scenePath + "\"" + " --thread_priority belownormal";

			if (settings.useNetwork)
				startupArguments += " -n wm";

			System.Diagnostics.ProcessStartInfo ps = new System.Diagnostics.ProcessStartInfo(IndigoPath, startupArguments);
			// Starts the renderer and returns at once without waiting for it to exit.
			System.Diagnostics.Process.Start(ps);
		}

		static RevigoRenderSettingsV2 GetSettings(ExternalCommandData commandData)
		{
			RevigoRenderSettingsV2 settings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
			if (settings == null)
				settings = new RevigoRenderSettingsV2();

			return settings;
		}

		static View3D GetSelectedView(ExternalCommandData commandData, RevigoRenderSettingsV2 settings)
		{
			ViewSet renderableViews = RevigoUtils.GetAllViewsRenderableViews(commandData.Application.ActiveUIDocument.Document);

			// Returns the first view whose name equals cameraName exactly. When none matches, it
			// returns the first view in the set, and null when the set is empty.
			foreach (View3D view in renderableViews)
			{
				if (view.Name.Equals(settings.cameraName))
					return view;
			}

			// If we didn't match any specified view, let's just default to the first one available
			foreach (View3D view in renderableViews)
			{
				return view;
			}

			return null;
		}
	}

	// A class placeholder to hold the render settings
	public class IndigoRenderSettings : IHasSceneNodeUID
	{
		/// <summary>
		/// Captures the renderer options from the view and settings; UniqueID is stored as given.
		/// </summary>
		public IndigoRenderSettings(Autodesk.Revit.DB.View3D view, RevigoRenderSettingsV2 settings, SceneNodeUID uid)
		{
			UniqueID = uid;

			// Need to use the view resolution as the overall scene resolution instead of what was set in Revigo
			if (settings.cameraName == "" || settings.cameraName != view.Name)
			{
				UV resolution = RevigoUtils.GetSceenResolutionForView(view);

				resX = (int)resolution.U;
				resY = (int)resolution.V;
			}
			else
			{
				resX = settings.width;
				resY = settings.height;
			}

			// Bidirectional rendering is always enabled, whatever the settings say.
			bidir = true;

			archGlassAccel = settings.archGlassAcceleration;

			vignetting = settings.vignetting;

			// Only optimizeForOption 0 turns Metropolis off; every other value turns it on.
			if (settings.optimizeForOption == 0)
			{
				mlt = false;
			}
			else // Same for both Speed and Noise options
			{
				mlt = true;
			}

		}



		public void writeXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "renderer_settings", 1);

			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);

			// The super-sample factor is always written as 2.
			int samples = 2;

			IndigoXMLwriter.writeInt(tw, "width", resX, 2);
			IndigoXMLwriter.writeInt(tw, "height", resY, 2);
			IndigoXMLwriter.writeInt(tw, "super_sample_factor", samples, 2);

			IndigoXMLwriter.writeBoolean(tw, "metropolis", mlt, 2);
			IndigoXMLwriter.writeBoolean(tw, "bidirectional", bidir, 2);


			// Checking for whether we should use glass materials as medium or material on a surface
			IndigoXMLwriter.writeBoolean(tw, "glass_acceleration", archGlassAccel, 2);

			// Turning off per-camera-set diffraction rendering - we can do this manually on a per-object basis if neeed
			IndigoXMLwriter.writeBoolean(tw, "post_process_diffraction", false, 2);
			// Both diffraction options are always written as false.
			IndigoXMLwriter.writeBoolean(tw, "aperture_diffraction", false, 2);

			IndigoXMLwriter.writeBoolean(tw, "vignetting", vignetting, 2);

			IndigoXMLwriter.writeString(tw, "splat_filter", "<fastbox/>", 2);

			IndigoXMLwriter.writeCloseElement(tw, "renderer_settings", 1);
			// Writes an empty line after the element in the output file.
			tw.WriteLine("");
		}

		public SceneNodeUID UniqueID { get; set; }

		public bool mlt;
		public bool bidir;
		public bool hybrid;

		public int resX;
		public int resY;

		public bool archGlassAccel;

		public bool vignetting;

	}

	// An IndigoExportException class
	// http://msdn.microsoft.com/en-us/library/ys5hcdw3.aspx
	class IndigoExportException : System.Exception
	{
		/// <summary>
		/// Carries only a message and is built from the base Exception's message constructor.
		/// </summary>
		public IndigoExportException(string message) : base(message) { }
	}
}
