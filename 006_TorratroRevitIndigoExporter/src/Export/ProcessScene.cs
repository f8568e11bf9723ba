/*
 * Runs a whole export of one 3D view into a directory. processScene checks the view, then empties
 * and recreates the directory and writes the light fixture list. It then opens scene.igs and lets
 * the settings and mesh exporters append to the same writer. One id counter is passed to them by
 * reference, so the ids they hand out carry on from one another. Perspective views also get a
 * camera file, made through a temporary view copy, an FBX export and an external converter, all
 * inside a transaction that is rolled back. The progress form is advanced at fixed points from 10
 * to 100.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;
using Torratro.Revit.IndigoExporter.Commands;
using System.Diagnostics;
using System.Text;

namespace Torratro.Revit.IndigoExporter.Export
{
	class ProcessScene
	{
		/// <summary>
		/// One counter per instance; every exporter receives it by reference so each continues
		/// numbering where the previous one stopped.
		/// </summary>
		private Torratro.Revit.IndigoExporter.NewExport.UIDCounter uidCounter = new Torratro.Revit.IndigoExporter.NewExport.UIDCounter();
		
		public void processScene(View3D selectedView, string exportPath, ExportProgressForm prgFrm, RevigoRenderSettingsV2 settings, MaterialDatabase mDb)
		{
			//---------------------------------------------------------------
			//	Setup Export Paths
			//---------------------------------------------------------------
			if (selectedView == null)
			{
				// Checked before the export directory is touched, so a missing view leaves
				// existing files alone.
				throw new Exception("No view selected.");
			}

			// Any output left in this directory from an earlier run is removed before anything is
			// written.
			DirectoryUtils.DeleteDirectoryAndCreate(exportPath);
			
			//---------------------------------------------------------------
			//	Get Uimanager
			//---------------------------------------------------------------
			
			Document doc = RenderCommand.CommandData.Application.ActiveUIDocument.Document;
			RevigoUtils.HandleUIEvents();
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_ElectricalFixtures));
			collector.GetElementIterator();

			prgFrm.SetProgress(10, "Exporting Light Fixtures...");
			// Light fixture data goes to its own file before scene.igs is opened.
			ExportLightFixturesIES(RenderCommand.CommandData.Application, exportPath);

			prgFrm.SetProgress(20, "Exporting Materials...");

			//---------------------------------------------------------------
			//	Create XML Files and Write Header
			//---------------------------------------------------------------
			
			TextWriter scene = new StreamWriter(exportPath + "\\scene.igs");
			IndigoXMLwriter.writeXmlDeclaration(scene);
			// The scene element stays open through the settings, mesh and camera steps and is
			// closed only at the end of this method.
			IndigoXMLwriter.writeOpenElement(scene, "scene", 0);

			//---------------------------------------------------------------
			//	Export Settings
			//---------------------------------------------------------------

			prgFrm.SetProgress(30, "Exporting Settings...");
			
			SettingsExport settingsExport = new SettingsExport();
			// Settings share the scene writer and run before meshes, so their elements come first
			// inside the scene element.
			settingsExport.exportSettings(selectedView, scene, settings, doc, ref uidCounter);
			
			//---------------------------------------------------------------
			//	Export Meshes
			//---------------------------------------------------------------
			
			prgFrm.SetProgress(50, "Exporting Meshes...");
			
			MeshExporter meshExporter = new MeshExporter();
			meshExporter.ExportMeshes(selectedView, exportPath, scene, mDb, settings, ref uidCounter);
			
			if(selectedView.IsPerspective)
			{
				ExportCamera(selectedView, doc, exportPath);
			}

			RevigoUtils.HandleUIEvents();
			
			//---------------------------------------------------------------
			//	copy resource(.igmesh) files to export dir
			//---------------------------------------------------------------
			
			File.Copy(DirectoryUtils.GetRevigoResourcesDirectory() + "\\sphere.igmesh", exportPath + "sphere.igmesh", true);
			// These names, like lightFixtures.xml, are appended directly to exportPath, so
			// exportPath must end with a directory separator for them to land inside it; scene.igs
			// adds its own separator.
			File.Copy(DirectoryUtils.GetRevigoResourcesDirectory() + "\\disc.igmesh", exportPath + "disc.igmesh", true);
			
			//---------------------------------------------------------------
			//	Finish off xml files
			//---------------------------------------------------------------
			
			IndigoXMLwriter.writeCloseElement(scene, "scene", 0);
			// Closing flushes the writer; the scene file is complete only after this call.
			scene.Close();
			prgFrm.SetProgress(100, "Done. Launching Indigo...");
		}
		
		/// <summary>
		/// Copies the view inside a transaction, exports the copy alone as camera.fbx, and converts
		/// that file with ImportScene.exe. The transaction is rolled back both on success and on
		/// failure, so the document ends unchanged.
		/// </summary>
		private void ExportCamera(View3D selectedView, Document doc, string exportPath)
		{
			Transaction cameraCopyTransaction = new Transaction(doc);
			TransactionStatus tStat = cameraCopyTransaction.Start("Camera copy");
			
			if(tStat != TransactionStatus.Started)
			{
				throw new Exception("Could not start transaction");
			}
			
			try
			{
				// A zero offset copies the view in place; when no id comes back, the method only
				// rolls back.
				ICollection<ElementId> copied = ElementTransformUtils.CopyElement(doc, selectedView.Id, new XYZ(0, 0, 0));
				
				if(copied.Count > 0)
				{
					IEnumerator<ElementId> enumer = copied.GetEnumerator();
					// Only the first returned id is used.
					enumer.MoveNext(); // should contain only one value
					View3D cameraView = doc.GetElement(enumer.Current) as View3D;
					
					if(cameraView != null)
					{
						Categories documentCategories = doc.Settings.Categories;
						CategoryNameMapIterator documentIterator = documentCategories.ForwardIterator();
					
						while(documentIterator.MoveNext())
						{
							Category curCategory = (Category)documentIterator.Current;
							
							// Categories that don't allow visibility control in this view are
							// skipped; hiding the rest leaves the copy showing none of those
							// categories when it is exported.
							if(curCategory.get_AllowsVisibilityControl(cameraView))
							{
								int id = curCategory.Id.IntegerValue;
								Debug.WriteLine("Setting category with id " + id);
								
								// hide the category
								
								try
								{
									cameraView.setVisibility(curCategory, false);
								}
								catch(Exception)
								{
									// A category that refuses to hide is logged and skipped, so
									// the export still goes ahead.
									Debug.WriteLine("Error hiding with id " + id);
								}
							}
						}
						
						ViewSet views = new ViewSet();
						views.Insert(cameraView);
						
						const string temp_file_name = "camera.fbx";
						
						FBXExportOptions fbxOptions = new FBXExportOptions();
						
						bool result = false;
						try
						{
							result = doc.Export(exportPath, temp_file_name, views, fbxOptions);
						}
						catch(Exception ex)
						{
							throw new Exception("Failed exporting camera: Export() failed. " + ex.Message);
						}
						finally
						{
							// The copy is deleted whether Export succeeded or threw; the later
							// rollback undoes both the copy and its deletion.
							doc.Delete(cameraView); // destroy the camera view
						}
						
						if (!result)
						{
							// Export can return false without throwing, and that is reported as a
							// failure too.
							throw new Exception("Failed exporting camera");
						}
						
						// run indigo importer to convert it
						
						try
						{
							string nativeDir = DirectoryUtils.GetRevigoNativeAssemblyLocation();
							string indigo_importer_path = RevigoUtils.RemoveTrailingSlashFromPath(nativeDir) + "\\ImportScene.exe";
							
							// We need to run ImportScene.exe with special parameters to convert the camera
							
							Process doImportProcess = new System.Diagnostics.Process();
							doImportProcess.StartInfo.FileName = indigo_importer_path;
							// The export directory goes in quotes, without its trailing slash,
							// followed by the --camera switch; the quotes keep a path with spaces
							// as one argument.
							doImportProcess.StartInfo.Arguments = '\"' + RevigoUtils.RemoveTrailingSlashFromPath(exportPath) + "\" --camera";
							doImportProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
							doImportProcess.Start();
							// Waits for the converter to finish so ExitCode can be read; a
							// non-zero code becomes an exception, which the surrounding catch
							// rewraps with the "Failed exporting camera" prefix.
							doImportProcess.WaitForExit();
	
							int exitCode = doImportProcess.ExitCode;
							
							if(exitCode != 0)
							{
								throw new Exception("Camera export did not execute successfully.");
							}
						}
						catch(Exception ex)
						{
							throw new Exception("Failed exporting camera: " + ex.Message);
						}
					}
				}
			}
			catch(Exception)
			{
				// Rolls back before rethrowing so a failed attempt leaves no copied view in the
				// document; throw keeps the original stack trace.
				cameraCopyTransaction.RollBack();
				throw;
			}
			
			cameraCopyTransaction.RollBack();
		}
		
		/// <summary>
		/// Writes a scene.igs that holds only include elements, one per listed file in list order,
		/// each path written as given.
		/// </summary>
		private void writeScene(string exportPath, List<string> xmlfiles)
		{
			TextWriter scene = new StreamWriter(exportPath + "\\scene.igs");
			
			IndigoXMLwriter.writeXmlDeclaration(scene);
			IndigoXMLwriter.writeOpenElement(scene, "scene", 0);
			
			foreach (string file in xmlfiles)
			{
				IndigoXMLwriter.writeInclude(scene, file);
			}
			
			IndigoXMLwriter.writeCloseElement(scene, "scene", 0);

			scene.Close();

		}
		
		/// <summary>
		/// Writes lightFixtures.xml with one light_source element per lighting fixture type in the
		/// document. Each holds the type and family names, colour temperature, luminous flux and
		/// colour filter, with a fallback for each parameter the type lacks. An ies_path is added
		/// when a profile file is written.
		/// </summary>
		private void ExportLightFixturesIES(Autodesk.Revit.UI.UIApplication app, string exportPath)
		{
			TextWriter ies_output = new StreamWriter(exportPath + "lightFixtures.xml", false);
			ies_output.WriteLine("<lights>");
			
			FamilySymbolSet revit_symbols = app.ActiveUIDocument.Document.LightingFixtureTypes;
			FamilySymbolSetIterator symbol_iter = revit_symbols.ForwardIterator();
			while(symbol_iter.MoveNext())
			{
				RevigoUtils.HandleUIEvents();
				FamilySymbol sym = symbol_iter.Current as FamilySymbol;
				
				ies_output.WriteLine("<light_source>");
				ies_output.WriteLine("<light_name>" + SerialisationUtils.serialiseStringXml(sym.Name) + "</light_name>");
				
				ies_output.WriteLine("<light_family_name>" + SerialisationUtils.serialiseStringXml(sym.Family.Name) + "</light_family_name>");
				
				// Fallbacks used when the type lacks the parameter: 3000 for flux and 6500 for
				// temperature.
				double light_flux = 3000.0;
				double light_temp = 6500.0;
				
				Parameter param = sym.get_Parameter(BuiltInParameter.LIGHT_COLOR_TEMPERATURE);
				{
					if(param != null)
					{
						light_temp = param.AsDouble();
					}
				}
				
				// Get/Write temp
				
				ies_output.WriteLine("<light_temp>" + light_temp + "</light_temp>");
				
				// Get luminous flux
				
				param = sym.get_Parameter(BuiltInParameter.LIGHT_FLUX);
				{
					if(param != null)
					{
						light_flux = param.AsDouble();
					}
				}
				
				ies_output.WriteLine("<light_luminous_flux>" + light_flux + "</light_luminous_flux>");
				
				// Get colour filter
				
				int red = 255;
				int green = 255;
				int blue = 255;
					
				param = sym.get_Parameter(BuiltInParameter.LIGHT_COLOR_FILTER);
				{
					if(param != null)
					{
						int colour = param.AsInteger();
						
						red = colour & 0xff;
						green = (colour & 0xff00) >> 8;
						// The packed colour keeps red in the lowest byte, then green, then blue;
						// 0x0080FF yields red 255, green 128 and blue 0, written as 1, about 0.502
						// and 0.
						blue = (colour & 0xff0000) >> 16;
					}
				}
				
				ies_output.WriteLine("<colour_filter>" + ((double)red/255.0) + " " + ((double)green/255.0) + " " + ((double)blue/255.0) + "</colour_filter>");
				
				param = sym.get_Parameter(BuiltInParameter.IES_FILE_NAME);
				{
					if(param != null)
					{
						string file_name = param.AsString();
						
						param = sym.get_Parameter(BuiltInParameter.TYPE_NAME);
						{
							// The profile file is written only when both the IES file name
							// parameter and a non-empty type name exist; otherwise the
							// light_source has no ies_path.
							if(param != null && param.AsString().Length > 0)
							{
								string rfa_profile = param.AsString();
								Encoding unicode = Encoding.Unicode;
								byte[] unicodeBytes = unicode.GetBytes(rfa_profile);
 
								Encoding ascii = Encoding.ASCII;
								string rfa_profile_ascii = ascii.GetString(Encoding.Convert(unicode, ascii, unicodeBytes));
								
								// The profile goes to a file named by the IES parameter inside
								// exportPath, replacing any file of that name.
								TextWriter ies_rfa_write = new StreamWriter(exportPath + file_name, false, Encoding.ASCII);
								ies_rfa_write.WriteLine(rfa_profile_ascii);
								ies_rfa_write.Close();
								
								ies_output.WriteLine("<ies_path>" + file_name + "</ies_path>");
							}
						}
					}
				}
				
				ies_output.WriteLine("</light_source>");
			}
			
			ies_output.WriteLine("</lights>");
			ies_output.Close();
		}
	}
}
