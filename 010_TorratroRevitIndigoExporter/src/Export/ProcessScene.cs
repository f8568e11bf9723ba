/*
 * Builds an Indigo scene folder from a Revit 3D view. processScene creates the export folder, or
 * empties it if it already exists. It then writes, in a fixed order, light fixture data with IES
 * files, materials, render settings and meshes, each through its own exporter. A camera is added
 * for perspective views and lights for some lighting settings, both exported to FBX and passed to
 * an external ImportScene.exe. Last comes scene.igs, which includes the listed .igs files. File
 * names are appended straight to exportPath, so that path must end with a separator.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


using System.Text;
using System.IO;
using System.Security.Permissions;
using System.Diagnostics;
using Torratro.Revit.IndigoExporter.Forms;
using Torratro.Revit.IndigoExporter.Commands;
using Torratro.Revit.IndigoExporter.Databases;

namespace Torratro.Revit.IndigoExporter.Export
{
	class ProcessScene
	{
		/// <summary>
		/// Starts the scene file preparation prossess
		/// </summary>
		public void processScene (View3D selectedView, String revigoPath, String exportPath, ExportProgressForm prgFrm, RevigoRenderSettingsV2 settings, MaterialDatabase mDb )
		{
			// A null view is rejected before any file is touched.
			if (selectedView == null)
			{
				throw new Exception("No view selected.");
			}


			// Clearing removes files and subfolders left by an earlier export. A failure here is
			// shown to the user, and the export carries on with whatever is left.
			try
			{
				if (!Directory.Exists(exportPath))
				{
					Directory.CreateDirectory(exportPath);
				}

				DirectoryInfo di = new DirectoryInfo(exportPath);
				foreach (FileInfo file in di.GetFiles())
				{
					file.Delete();
				}
				foreach (DirectoryInfo dir in di.GetDirectories())
				{
					dir.Delete(true);
				}
			}
			catch (Exception e)
			{
				RevigoUtils.ErrorMessage(e.Message, "");
			}




			//Export all objects from the scene layers into separate files
			Document doc = RenderCommand.CommandData.Application.ActiveUIDocument.Document;

			RevigoUtils.HandleUIEvents();

			//Get all materials from the scene
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			// Only elements in the materials category pass, and the iterator over them is handed
			// to the material exporter.
			collector.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));

			FilteredElementIterator iter = collector.GetElementIterator();


			//export light fixtures as IES-files
			prgFrm.SetProgress(10, "Exporting Light Fixtures...");
			ExportLightFixturesIES(RenderCommand.CommandData.Application, exportPath);

			//export materials
			prgFrm.SetProgress(20, "Exporting Materials...");
			MaterialExport materialExport = new MaterialExport();
			materialExport.exportMaterials(iter, mDb, exportPath + "materials.igs", revigoPath, settings);

			//export scene settings
			prgFrm.SetProgress(30, "Exporting Settings...");
			SettingsExport settingsExport = new SettingsExport();
			settingsExport.exportSettings(selectedView, exportPath + "settings.igs", settings);

			//export geometric objects
			prgFrm.SetProgress(50, "Exporting Meshes...");
			MeshExporter meshExporter = new MeshExporter();
			meshExporter.ExportMeshes(selectedView, exportPath, exportPath + "meshes.igs", mDb, settings);

			// These names are relative to exportPath and become include entries in scene.igs in
			// this order. Camera output is not listed here.
			List<String> xmlfiles = new List<String>();

			xmlfiles.Add("settings.igs");
			xmlfiles.Add("materials.igs");
			xmlfiles.Add("meshes.igs");

			if (selectedView.IsPerspective)
			{
				ExportCamera(selectedView, doc, exportPath, revigoPath);
			}

			RevigoUtils.HandleUIEvents();

			// Lights are exported only for lighting environments 1 and 2. Any other value skips
			// the FBX step and leaves lights.igs out of the scene.
			if (settings.lightingEnv == 1 || settings.lightingEnv == 2)
			{
				//export lights
				View3D v3 = doc.Create.NewView3D(new XYZ(1, 1, 1));

				//hide all categories
				Autodesk.Revit.DB.Categories cats = doc.Settings.Categories;
				// Every category that allows visibility control is hidden in the new view except
				// lighting fixtures, so the FBX export carries only the fixtures.
				CategoryNameMapIterator it = cats.ForwardIterator();

				while (it.MoveNext())
				{
					Category cat = ((Category)it.Current);

					if (cat.get_AllowsVisibilityControl(v3))
					{
						int categoryId = cat.Id.IntegerValue;

						if (categoryId == (int)(BuiltInCategory.OST_LightingFixtures))
						{
							v3.setVisibility(cat, true);
						}
						else if (cat.Parent != null && categoryId == (int)BuiltInCategory.OST_LightingFixtures)
						{
							v3.setVisibility(cat, true);
						}
						else
						{
							v3.setVisibility(cat, false);
						}
					}
				}

				ViewSet viewset = new ViewSet();
				viewset.Insert(v3);

				FBXExportOptions options = new FBXExportOptions();
				// A false result from the export aborts the whole process with an exception,
				// unlike the camera export, which fails quietly.
				bool expRes = doc.Export(exportPath, "lights.fbx", viewset, options);

				if (!expRes)
				{
					throw new Exception("Fbx failed.");
				}

				String impPath = RevigoUtils.RemoveTrailingSlashFromPath(revigoPath) + "\\ImportScene.exe";

				Process p = new Process();
				p.StartInfo.FileName = impPath;
				// The folder path is quoted so a path with spaces arrives as one argument.
				p.StartInfo.Arguments = "\"" + RevigoUtils.RemoveTrailingSlashFromPath(exportPath) + "\"";
				p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				p.Start();

				// Waiting blocks until the importer ends, so it has finished with the folder
				// before scene.igs is written with lights.igs listed.
				p.WaitForExit();

				xmlfiles.Add("lights.igs");
			}

			// The overwrite flag lets the copies replace an existing file instead of throwing.
			File.Copy(RevigoUtils.GetRevigoFilesPath() + "sphere.igmesh", exportPath+ "sphere.igmesh" , true);
			File.Copy(RevigoUtils.GetRevigoFilesPath() + "disc.igmesh", exportPath + "disc.igmesh", true);

			writeScene(exportPath, xmlfiles);

			prgFrm.SetProgress(100, "Done. Launching Indigo...");
		}

		private void ExportCamera (View3D selectedView, Document doc, String exportPath, String revigoPath)
		{
			// The view is copied with zero offset, and the first returned id is taken as the copy.
			// If none comes back, or it is not a View3D, no camera is exported.
			ICollection<ElementId> copiedElements = ElementTransformUtils.CopyElement(doc, selectedView.Id, new XYZ(0, 0, 0));

			if (copiedElements.Count > 0)
			{
				IEnumerator<ElementId> ie = copiedElements.GetEnumerator();
				ie.MoveNext();

				View3D v3d = doc.get_Element(ie.Current) as View3D;
				if (v3d != null)
				{
					//hide all categories
					Autodesk.Revit.DB.Categories cats = doc.Settings.Categories;
					// All controllable categories are hidden, so the exported view shows no model
					// geometry.
					CategoryNameMapIterator it = cats.ForwardIterator();

					while (it.MoveNext())
					{
						Category cat = ((Category)it.Current);

						if (cat.get_AllowsVisibilityControl(v3d))
						{
							v3d.setVisibility(cat, false);
						}
					}

					ViewSet viewset = new ViewSet();
					viewset.Insert(v3d);

					FBXExportOptions options = new FBXExportOptions();
					bool expRes = doc.Export(exportPath, "camera.fbx", viewset, options);

					if (expRes)
					{
						String impPath = RevigoUtils.RemoveTrailingSlashFromPath(revigoPath) + "\\ImportScene.exe";

						Process p = new Process();
						p.StartInfo.FileName = impPath;
						// The --camera argument asks the importer for camera handling on the same
						// folder.
						p.StartInfo.Arguments = "\"" + RevigoUtils.RemoveTrailingSlashFromPath(exportPath) + "\" --camera";
						p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
						p.Start();

						p.WaitForExit();
					}
				}
			}
		}


		private void writeScene (String exportPath, List<String> xmlfiles)
		{
			// The writer and IndigoXMLwriter share one stream, and Close flushes both the header
			// and the includes to scene.igs.
			TextWriter output = new StreamWriter(exportPath + "scene.igs");
			IndigoXMLwriter xmlw = new IndigoXMLwriter(output);

			output.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			output.WriteLine("<scene>");

			foreach (String filePath in xmlfiles)
			{
				xmlw.writeInclude(filePath);
			}

			output.WriteLine("</scene>");
			output.Close();
		}

		private int GetSystemBits ()
		{
			// IntPtr is 8 bytes in a 64-bit process and 4 in a 32-bit one, giving 64 or 32.
			return IntPtr.Size * 8;
		}

		private void ExportLightFixturesIES (UIApplication app, String exportPath)
		{
			// Opened with append set to false, so an existing lightFixtures.xml is overwritten.
			// One light_source element is written per lighting fixture type.
			TextWriter fixturesWriter = new StreamWriter(exportPath + "lightFixtures.xml", false);

			fixturesWriter.WriteLine("<lights>");

			FamilySymbolSet fsSet = app.ActiveUIDocument.Document.LightingFixtureTypes;
			FamilySymbolSetIterator fsIter = fsSet.ForwardIterator();

			while (fsIter.MoveNext())
			{
				RevigoUtils.HandleUIEvents();
				FamilySymbol fs = fsIter.Current as FamilySymbol;

				fixturesWriter.WriteLine("<light_source>");

				// Names are wrapped in CDATA, so markup characters in them are not parsed.
				fixturesWriter.WriteLine("<light_name>" + MaterialClasses.MaterialExportHelpers.convertMaterialName(fs.Name) + "</light_name>");
				fixturesWriter.WriteLine("<light_family_name>" + MaterialClasses.MaterialExportHelpers.convertMaterialName(fs.Family.Name) + "</light_family_name>");

				// These defaults of 3000 and 6500 stand when the type lacks the flux or colour
				// temperature parameter.
				double LFSourceLumenFlux = 3000;
				double LFSourceColourTemp = 6500;

				Parameter parameter = fs.get_Parameter(BuiltInParameter.FBX_LIGHT_INITIAL_COLOR_TEMPERATURE);
				if (parameter != null)
				{
					LFSourceColourTemp = parameter.AsDouble();
				}
				fixturesWriter.WriteLine("<light_temp>" + LFSourceColourTemp + "</light_temp>");

				parameter = fs.get_Parameter(BuiltInParameter.FBX_LIGHT_LIMUNOUS_FLUX);
				if (parameter != null)
				{
					LFSourceLumenFlux = parameter.AsDouble();
				}
				fixturesWriter.WriteLine("<light_luminous_flux>" + LFSourceLumenFlux + "</light_luminous_flux>");

				//get colour
				int r = 255;
				int g = 255;
				int b = 255;


				parameter = fs.get_Parameter(BuiltInParameter.FBX_LIGHT_COLOR_FILTER);
				if (parameter != null)
				{
					int tint = parameter.AsInteger();

					// The integer holds red in the low byte, green in the next and blue above
					// that. For example, 0x0080FF gives r=255, g=128, b=0, written as 1, about
					// 0.502 and 0.
					r = tint & 0xFF;
					g = (tint & 0xFF00) >> 8;
					b = (tint & 0xFF0000) >> 16;
				}
				fixturesWriter.WriteLine("<colour_filter>" + (r / 255.0) + " " + (g / 255.0) + " " + (b / 255.0) + "</colour_filter>");


				parameter = fs.get_Parameter(BuiltInParameter.FBX_LIGHT_PHOTOMETRIC_FILE);
				if (parameter != null)
				{
					String iesName = parameter.AsString();
					parameter = fs.get_Parameter(BuiltInParameter.FBX_LIGHT_PHOTOMETRIC_FILE_CACHE);

					// The IES file is written and referenced only when cached photometric text
					// exists. A file name without cached content produces no ies_path entry.
					if (parameter != null && !String.IsNullOrEmpty(parameter.AsString()))
					{
						String iesCont = parameter.AsString();
						// This converts the UTF-16 bytes of the cached text to ASCII, so the file
						// holds one byte per character.
						byte[] utf16Bytes = Encoding.Unicode.GetBytes(iesCont);
						iesCont = Encoding.ASCII.GetString(Encoding.Convert(Encoding.Unicode, Encoding.ASCII, utf16Bytes));
						// The file takes the parameter's file name inside exportPath, so fixture
						// types naming the same file overwrite one another.
						TextWriter iesFile = new StreamWriter(exportPath + iesName, false, Encoding.ASCII);
						iesFile.WriteLine(iesCont);
						iesFile.Close();
						fixturesWriter.WriteLine("<ies_path>" + iesName + "</ies_path>");
					}
				}

				fixturesWriter.WriteLine("</light_source>");
			}

			fixturesWriter.WriteLine("</lights>");
			fixturesWriter.Close();
		}
	}
}
