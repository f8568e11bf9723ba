/*
 * Runs one export of a 3D view into a directory and joins the results into scene.igs. processScene
 * drives the steps in a fixed order and reports progress through the form: light fixture profiles,
 * materials, render settings, meshes, then a camera file for perspective views, then the resource
 * sphere and disc meshes, and last the scene file. One UID counter field is passed by reference to
 * the material and settings exporters, so a single sequence of IDs spans both. Failures reach the
 * caller as exceptions.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Ionic.Zip;
using Autodesk.Revit;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.Analysis;

using Torratro.Revit.IndigoExporter;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Export;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Mesher;

namespace Torratro.Revit.IndigoExporter.Export
{
	/// <summary>
	/// Handles the whole export process.
	/// </summary>
	internal class ProcessScene
	{
		/// <summary>
		/// Passed by ref to the exporters so that each continues the ID sequence where the previous
		/// one stopped.
		/// </summary>
		private UIDCounter uidCounter = new UIDCounter();
		
		public ProcessScene()
		{
		}




		//Main model export method
		public void processScene(View3D selectedView, string exportPath, ExportProgressForm prgFrm, RevigoRenderSettingsV2 settings, MaterialDatabase mDb)
		{
			// Checked before the directory is touched, so a null view leaves exportPath as it was.
			if(selectedView == null)	// if we've somehow gotten this far and not have a selected View3D...
				throw new Exception("No view selected.");
			
			// File names are appended straight to exportPath below, so it is expected to end with
			// a separator.
			DirectoryUtils.DeleteDirectoryAndCreate(exportPath);

			// The document comes from the active UI document through RenderCommand's stored
			// command data, not from selectedView.
			Document doc = Torratro.Revit.IndigoExporter.Commands.RenderCommand.CommandData.Application.ActiveUIDocument.Document;

			RevigoUtils.HandleUIEvents();

			// Collect all materials of the document
			FilteredElementCollector collector	= new FilteredElementCollector(doc);
			// Only elements in the materials category reach the material exporter, through the
			// iterator below.
			collector.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));

			FilteredElementIterator iterator = collector.GetElementIterator();
			
			//Write all Revit lighting fixtures to IES
			prgFrm.SetProgress(10, "Exporting Light Fixtures...");
			// Writes lightFixtures.xml and any IES files; lightFixtures.xml is not in the scene's
			// include list.
			ExportLightFixturesIES(Torratro.Revit.IndigoExporter.Commands.RenderCommand.CommandData.Application, exportPath);
			
			prgFrm.SetProgress(20, "Exporting Materials...");
			MaterialExport materialExporter = new MaterialExport();
			// ref lets the exporter advance the shared counter, so settings export continues from
			// where materials stopped.
			materialExporter.exportMaterials(iterator, mDb, exportPath + "materials.igs", settings, ref uidCounter);
			
			prgFrm.SetProgress(30, "Exporting Settings...");
			SettingsExport settingsExporter = new SettingsExport();
			settingsExporter.exportSettings(selectedView, exportPath + "settings.igs", settings, doc, ref uidCounter);
			
			prgFrm.SetProgress(50, "Exporting Meshes...");
			MeshExporter meshExporter = new MeshExporter();
			// Receives exportPath as the directory for mesh files and meshes.igs as its XML
			// output.
			meshExporter.ExportMeshes(selectedView, exportPath, exportPath + "meshes.igs", mDb, settings);

			
			// The include order in scene.igs follows this list: settings, materials, meshes.
			List<String> xmlfiles = new List<String>();
			xmlfiles.Add("settings.igs");
			xmlfiles.Add("materials.igs");
			xmlfiles.Add("meshes.igs");
			

			//Export camera for object lighting
			if(selectedView.IsPerspective)
				ExportCamera(selectedView, doc, exportPath);

			RevigoUtils.HandleUIEvents();
			
			//Copy the sphere and disc .igmesh to Revigo Directory
			File.Copy(DirectoryUtils.GetRevigoResourcesDirectory() + "\\sphere.igmesh", exportPath + "sphere.igmesh", true);
			// Both resource meshes overwrite any copies already in exportPath.
			File.Copy(DirectoryUtils.GetRevigoResourcesDirectory() + "\\disc.igmesh", exportPath + "disc.igmesh", true);

			//-------------------------------------------------------------------------

			//Write scene file
			writeScene(exportPath, xmlfiles);
			

			// At this point every file, scene.igs included, has been written; the renderer is not
			// started by this method.
			prgFrm.SetProgress(100, "Done. Launching Indigo...");
		}




		/// <summary>
		/// Produces camera.fbx from a copy of the view with every controllable category hidden,
		/// then runs ImportScene.exe on the export directory with --camera. A failure at either
		/// stage throws with "Failed exporting camera" in the message.
		/// </summary>
		private void ExportCamera(View3D selectedView, Document doc, string exportPath)
		{
			// Copy the view, hide all categories in the copy and export it to FBX
			ICollection<ElementId> copiedElements = ElementTransformUtils.CopyElement(doc, selectedView.Id, new XYZ(0,0,0));
			// Only the first copied ID is used, and only if it is a View3D; otherwise nothing is
			// exported and no error is raised.
			if(copiedElements.Count > 0)
			{
				IEnumerator<ElementId> copiedElementsEnum = copiedElements.GetEnumerator();
				copiedElementsEnum.MoveNext();
				View3D copiedView = doc.GetElement(copiedElementsEnum.Current) as View3D;
				if(copiedView != null)
				{
					@Categories docCategories = doc.Settings.Categories;
					CategoryNameMapIterator catNameMapIterator = docCategories.ForwardIterator();
					while(catNameMapIterator.MoveNext())
					{
						Category category = catNameMapIterator.Current as Category;

						// Categories that don't allow visibility control in this view are left as
						// they are.
						if(category.get_AllowsVisibilityControl(copiedView))
						{
							copiedView.setVisibility(category, false);
						}
					}
					
					ViewSet viewset = new ViewSet();
					viewset.Insert(copiedView);
					FBXExportOptions fbxExportOptions = new FBXExportOptions();

					Boolean exportresult = false;
					try {
						// Export takes the folder and the file name separately; exportPath still
						// carries its trailing separator here.
						exportresult = doc.Export(exportPath, "camera.fbx", viewset, fbxExportOptions);
					}
					catch (Exception e) {
						throw new Exception("Failed exporting camera: Export() failed. " + e.Message);
					}

					// A false result without an exception also counts as a failure.
					if(exportresult == false)
						throw new Exception("Failed exporting camera");

					try
					{
						string importscene_exe_path = RevigoUtils.RemoveTrailingSlashFromPath(DirectoryUtils.GetRevigoBaseDirectory())
									+ @"\ImportScene.exe";
						Process convert = new Process();
						
						convert.StartInfo.FileName = importscene_exe_path;
						// put path in arguments, without trailing slash
						convert.StartInfo.Arguments = "\"" + RevigoUtils.RemoveTrailingSlashFromPath(exportPath) + "\" --camera";
						convert.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
						convert.Start();
						// Blocks until the converter exits, so its output exists before
						// processScene continues.
						convert.WaitForExit();

						if(convert.ExitCode != 0)
							throw new Exception("Camera export did not execute successfully.");
					}
					catch(Exception e)
					{
						// This catch also wraps the non-zero exit exception, giving "Failed
						// exporting camera: Camera export did not execute successfully."
						throw new Exception("Failed exporting camera: " + e.Message);
					}

				}
			}
		}
		/// <summary>
		/// Output for the three files is the XML declaration, &lt;scene&gt;, three &lt;include&gt;
		/// blocks each holding a relative &lt;pathname&gt;, and then &lt;/scene&gt;.
		/// </summary>
		private void writeScene(string exportPath, List<String> xmlfiles)
		{
			//Create a scene file to join all the other files
			TextWriter tw = new StreamWriter(exportPath + "\\scene.igs");
			IndigoXMLwriter.writeXmlDeclaration(tw);
			IndigoXMLwriter.writeOpenElement(tw, "scene");
			foreach(String xmlfile in xmlfiles)
			{
				IndigoXMLwriter.writeInclude(tw, xmlfile);
			}
			IndigoXMLwriter.writeCloseElement(tw, "scene");
			// Close flushes the buffered text into scene.igs.
			tw.Close();
		}

		private int GetSystemBits()
		{
			// IntPtr is 4 bytes in a 32-bit process and 8 in a 64-bit one, so this returns 32 or
			// 64.
			return IntPtr.Size * 8;
		}

		/// <summary>
		/// Both paths are made absolute, and the base gets a trailing separator so that C:\exp does
		/// not match C:\export\x. A null or empty base means the current directory, and case is
		/// ignored.
		/// </summary>
		private static bool IsPathInsideDirectory(string baseDir, string path)
		{
			string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
			if(!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
				fullBase += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}

		//Export all lighting fixture profiles
		private void ExportLightFixturesIES(UIApplication app, string exportPath)
		{
			// Writes one <light_source> per lighting fixture type into lightFixtures.xml,
			// replacing any earlier file.
			TextWriter lightsWriter = new StreamWriter(exportPath + "lightFixtures.xml", false);
			lightsWriter.WriteLine("<lights>");
			
			FamilySymbolSet fixtures = app.ActiveUIDocument.Document.LightingFixtureTypes;
			
			FamilySymbolSetIterator fixtures_it = fixtures.ForwardIterator();
			
			while(fixtures_it.MoveNext())	// Iterate while we find a value
			{
				RevigoUtils.HandleUIEvents();
				
				FamilySymbol fixture = fixtures_it.Current as FamilySymbol;
				lightsWriter.WriteLine("<light_source>");
				
				//Light name
				lightsWriter.WriteLine("<light_name>" + Utils.SerialisationUtils.serialiseStringXml(fixture.Name) + "</light_name>");
				
				//FamilyName
				lightsWriter.WriteLine("<light_family_name>" + Utils.SerialisationUtils.serialiseStringXml(fixture.Family.Name) + "</light_family_name>");
				
				// Defaults used when the type lacks the temperature or the luminous flux
				// parameter.
				double light_luminous_flux = 3000;
				double light_temperature = 6500;
				
				//Light Temperature
				Parameter temp_param = fixture.get_Parameter(BuiltInParameter.LIGHT_TEMPERATURE);
				if(temp_param != null)
				{
					light_temperature = temp_param.AsDouble();
				}
				lightsWriter.WriteLine("<light_temp>" + light_temperature + "</light_temp>");

				//Luminous Flux
				Parameter luminous_flux_param = fixture.get_Parameter(BuiltInParameter.LIGHT_LUMINOUS_FLUX);
				if(luminous_flux_param != null)
				{
					light_luminous_flux = luminous_flux_param.AsDouble();
				}
				lightsWriter.WriteLine("<light_luminous_flux>" + light_luminous_flux + "</light_luminous_flux>");

				//Colour filter
				int r = 0xff;
				int g = 0xff;
				int b = 0xff;
				Parameter colour_param = fixture.get_Parameter(BuiltInParameter.LIGHT_TEXTURE_COLOR);
				if(colour_param != null)
				{
					// The low byte is red, then green, then blue. Example: 0x0080FF gives r 255, g
					// 128, b 0, written as 1, about 0.502, and 0. Without the parameter the filter
					// stays 1 1 1.
					int colour = colour_param.AsInteger();
					//Apparently in RGB format
					r = (colour >> 0) & 0x00ff; //red
					g = (colour >> 8) & 0x00ff; //green
					b = (colour >> 16) & 0x00ff; //blue
				}
				lightsWriter.WriteLine("<colour_filter>" + (r/255.0) + " " + (g/255.0) + " " + (b/255.0) + "</colour_filter>");
				
				//Is there an ies profile?
				Parameter light_ies_param = fixture.get_Parameter(BuiltInParameter.LIGHT_IES_FILE);
				if(light_ies_param != null)
				{
				 	string ies_file_name = light_ies_param.AsString();
				 	// An IES file is written only when the name is set, the data parameter exists
				 	// and is non-empty, and the name resolves inside exportPath; a name such as
				 	// ..\x.ies is skipped.
				 	if(ies_file_name != null)
				 	{
				 		//This is the IES profile data
				 		Parameter light_ies_data_param = fixture.get_Parameter(BuiltInParameter.LIGHT_IES_DATA);
				 		if(light_ies_data_param != null)
				 		{
				 			string light_ies_data = light_ies_data_param.AsString();
				 			if(light_ies_data != null && light_ies_data.Length > 0 && IsPathInsideDirectory(exportPath, exportPath + ies_file_name))
				 			{
				 				//convert to ASCII
				 				byte[] byte_array = System.Text.Encoding.ASCII.GetBytes(light_ies_data);
				 				string ies_profile_data = System.Text.Encoding.ASCII.GetString(byte_array);

				 				//Write the data to file
				 				TextWriter iesWriter = new StreamWriter(exportPath + ies_file_name, false, System.Text.Encoding.ASCII); //Using Ascii because Indigo crashes when reading a unicode (bom) file.
								iesWriter.WriteLine(ies_profile_data);
								iesWriter.Close();
				 				
								//Write node in the lights script
								lightsWriter.WriteLine("<ies_path>" + ies_file_name + "</ies_path>");
				 			}
				 		}
				 	}
				}

				lightsWriter.WriteLine("</light_source>");
			}

			lightsWriter.WriteLine("</lights>");
			// Close flushes and ends lightFixtures.xml after the closing root tag.
			lightsWriter.Close();
		}
	}
}
