/*
 * Builds an Indigo scene folder from a Revit 3D view. It empties the export folder, then writes
 * each part of the scene in a fixed order: a light fixture list with IES files, materials,
 * settings and meshes, all handed off to their own exporter classes. When the lighting setting is
 * 1 or 2, it also exports the lighting fixtures to FBX and runs an external converter. Last, it
 * copies two helper meshes and writes scene.igs, which includes every part file. Every output path
 * is built by appending a file name straight onto exportPath, so exportPath must end with a path
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Torratro.Revit.IndigoExporter.Export
{
    class ProcessScene
    {
        /// <summary>
        /// Progress goes from 10 to 100 on prgFrm as each stage finishes; the Revit document comes
        /// from the static command data rather than from the view argument.
        /// </summary>
        public void processScene(Autodesk.Revit.DB.View3D selectedView,
            string revigoPath,
            string exportPath,
            Torratro.Revit.IndigoExporter.Forms.ExportProgressForm prgFrm,
            Torratro.Revit.IndigoExporter.Databases.RevigoRenderSettingsV2 settings,
            Torratro.Revit.IndigoExporter.Databases.MaterialDatabase mDb)
        {
            if (selectedView == null)
            {
                throw new Exception("No view selected.");
            }

            //folder setup
            //----------------------------------------
            try
            {
                // Any existing files and subfolders are deleted, so files from an earlier export
                // can't be picked up by the new scene; a failure here is reported through an error
                // message and the export carries on.
                if (!Directory.Exists(exportPath))
                {
                    Directory.CreateDirectory(exportPath);
                }
                //clear temp dir in case we have textures left from last export
                DirectoryInfo infoTemp = new DirectoryInfo(exportPath);
                foreach (FileInfo fi in infoTemp.GetFiles())
                {
                    fi.Delete();
                }
                foreach (DirectoryInfo di in infoTemp.GetDirectories())
                {
                    di.Delete(true);
                }
            }
            catch (Exception ex)
            {
                RevigoUtils.ErrorMessage(ex.Message,"");
            }
            //----------------------------------------

            Autodesk.Revit.DB.Document doc = Torratro.Revit.IndigoExporter.Commands.RenderCommand.CommandData.Application.ActiveUIDocument.Document;
            RevigoUtils.HandleUIEvents();
            // Collects every element in the Materials category; the iterator is consumed by the
            // material exporter below.
            Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(doc);
            collector.WherePasses(new Autodesk.Revit.DB.ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_Materials));
            Autodesk.Revit.DB.FilteredElementIterator itr = collector.GetElementIterator();

            //create materials file
            //-------------------------------------------------------------------
            prgFrm.SetProgress(10, "Exporting Light Fixtures...");
            ExportLightFixturesIES(Torratro.Revit.IndigoExporter.Commands.RenderCommand.CommandData.Application,exportPath);

            prgFrm.SetProgress(20, "Exporting Materials...");
            MaterialExport materialExport = new MaterialExport();
            materialExport.exportMaterials(itr, mDb, exportPath + "materials.igs", revigoPath, settings);

            //create settings file
            //-------------------------------------------------------------------
            prgFrm.SetProgress(30, "Exporting Settings...");
            SettingsExport settingsExport = new SettingsExport();
            settingsExport.exportSettings(selectedView, exportPath + "settings.igs", settings);

            prgFrm.SetProgress(50, "Exporting Meshes...");
            MeshExporter meshExporter = new MeshExporter();
            meshExporter.ExportMeshes(selectedView, exportPath, exportPath + "meshes.igs", mDb, settings);

            //write scene XML file now that we have all the xml component files
            //-----------------------------------------------
            List<string> xmlfiles = new List<string>();
            xmlfiles.Add("settings.igs");
            xmlfiles.Add("materials.igs");
            xmlfiles.Add("meshes.igs");

            RevigoUtils.HandleUIEvents();

            //create fbx scene
            //----------------------------------------------------
            if (settings.lightingEnv == 1 || settings.lightingEnv == 2)
            {
                // A new 3D view is created just for this export, so the user's selected view keeps
                // its visibility settings.
                Autodesk.Revit.DB.View3D exportview = doc.Create.NewView3D(new Autodesk.Revit.DB.XYZ(1, 1, 1));
                Autodesk.Revit.DB.Categories myCategories = doc.Settings.Categories;

                Autodesk.Revit.DB.CategoryNameMapIterator it = myCategories.ForwardIterator();
                while (it.MoveNext())
                {

                    Autodesk.Revit.DB.Category aCat = it.Current as Autodesk.Revit.DB.Category;

                    // Categories that don't allow visibility control are skipped and keep the new
                    // view's defaults; all others are hidden unless they are the lighting fixtures
                    // category.
                    if (aCat.get_AllowsVisibilityControl(exportview))
                    {
                        int catId = aCat.Id.IntegerValue;

                        if (catId == (int)Autodesk.Revit.DB.BuiltInCategory.OST_LightingFixtures)
                        {
                            exportview.setVisibility(aCat, true);
                        }
                        else
                        {
                            if (aCat.Parent != null && catId == (int)Autodesk.Revit.DB.BuiltInCategory.OST_LightingFixtures)
                            {
                                exportview.setVisibility(aCat, true);
                            }
                            else
                            {
                                exportview.setVisibility(aCat, false);
                            }
                        }

                    }
                }
                Autodesk.Revit.DB.ViewSet orderedviews = new Autodesk.Revit.DB.ViewSet();
                orderedviews.Insert(exportview);
                Autodesk.Revit.DB.FBXExportOptions fbxOptions = new Autodesk.Revit.DB.FBXExportOptions();
                // Writes lights.fbx into exportPath from this single view; a false return stops
                // the whole export with an exception.
                if (!doc.Export(exportPath, "lights.fbx",orderedviews,fbxOptions))
                {
                    throw new Exception("Fbx failed.");
                }

               
               
                //convert fbx to igs
                string importpath = RevigoUtils.RemoveTrailingSlashFromPath(revigoPath) + "\\ImportScene.exe";
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = importpath;
                // The export folder is quoted so a path with spaces stays one argument, and its
                // trailing slash is removed before quoting.
                process.StartInfo.Arguments = "\"" + RevigoUtils.RemoveTrailingSlashFromPath(exportPath) + "\"";
                process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                process.Start();
                // Blocks until the converter exits, so lights.igs is in place before scene.igs
                // refers to it.
                process.WaitForExit();
                xmlfiles.Add("lights.igs");
            }

            // Copies over any existing copies (overwrite is true) so repeated exports don't fail.
            File.Copy(RevigoUtils.GetRevigoFilesPath() + "sphere.igmesh", exportPath + "sphere.igmesh", true);
            File.Copy(RevigoUtils.GetRevigoFilesPath() + "disc.igmesh", exportPath + "disc.igmesh", true);
            writeScene(exportPath, xmlfiles);




            //----------------------------------------------------
            prgFrm.SetProgress(100, "Done. Launching Indigo...");

        }

        /// <summary>
        /// Writes scene.igs as a scene root whose only children are include entries, one per name,
        /// in list order; closing the writer flushes the file.
        /// </summary>
        private void writeScene(string exportPath, List<string> xmlfiles)
        {
            TextWriter wrTextFile = new StreamWriter(exportPath + "scene.igs");
            IndigoXMLwriter indigowriter = new IndigoXMLwriter(wrTextFile);
            //write igs file header
            wrTextFile.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            wrTextFile.WriteLine("<scene>");

           

            foreach (string xmlfile in xmlfiles)
            {
                indigowriter.writeInclude(xmlfile);
            }

            wrTextFile.WriteLine("</scene>");
            wrTextFile.Close();

        }

        private int GetSystemBits()
        {
            // Pointer size in bytes times 8, so a 64-bit process gives 8 × 8 = 64 and a 32-bit one
            // gives 32.
            return IntPtr.Size * 8;
        }

        /// <summary>
        /// Writes lightFixtures.xml with one light_source entry per lighting fixture type in the
        /// active document, not per placed instance. Missing parameters fall back to fixed
        /// defaults.
        /// </summary>
        private void ExportLightFixturesIES(Autodesk.Revit.UI.UIApplication app, string exportPath)
        {
            TextWriter wrTextFile = new StreamWriter(exportPath + "lightFixtures.xml", false);
            wrTextFile.WriteLine("<lights>");

            //for each lighting fixture add a "light_source" element to the xml file

            Autodesk.Revit.DB.FamilySymbolSet lightFixtures = app.ActiveUIDocument.Document.LightingFixtureTypes;
            Autodesk.Revit.DB.FamilySymbolSetIterator itrFix = lightFixtures.ForwardIterator();
            while (itrFix.MoveNext())
            {
                RevigoUtils.HandleUIEvents();
                Autodesk.Revit.DB.FamilySymbol lightFixture = itrFix.Current as Autodesk.Revit.DB.FamilySymbol;
                wrTextFile.WriteLine("<light_source>");
                wrTextFile.WriteLine("<light_name>" + lightFixture.Name + "</light_name>");
                wrTextFile.WriteLine("<light_family_name>" + lightFixture.Family.Name + "</light_family_name>");
                // Defaults of 3000 for flux and 6500 for temperature are used only when the type
                // lacks that parameter.
                double lumins = 3000;
                double lightTemp = 6500;

                Autodesk.Revit.DB.Parameter param = lightFixture.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.LIGHT_TEMPERATURE);
                if (param != null)
                {
                    lightTemp = param.AsDouble();
                }
                wrTextFile.WriteLine("<light_temp>" + lightTemp + "</light_temp>");

                param = lightFixture.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.LIGHT_LUMINOUS_FLUX);
                if (param != null)
                {
                    lumins = param.AsDouble();
                }
                wrTextFile.WriteLine("<light_luminous_flux>" + lumins + "</light_luminous_flux>");
                int rFilt = 255;
                int gFilt=255;
                int bFilt = 255;
                param = lightFixture.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.LIGHT_LENS_COLOR);
                if (param != null)
                {
                    // The integer packs red in the low byte, green in the next and blue in the
                    // third. For example, 0x0080FF gives r=255, g=128, b=0, which is written as a
                    // filter of 1, about 0.502, and 0.
                    int colVal = param.AsInteger();
                    rFilt = colVal & 0x0000FF;
                    gFilt = (colVal & 0x00FF00) >> 8;
                    bFilt = (colVal & 0xFF0000) >> 16;
                }
                wrTextFile.WriteLine("<colour_filter>" + rFilt / 255.0 + " " + gFilt / 255.0 + " " + bFilt / 255.0 + "</colour_filter>");

                //save default ies data file and create reference in xml file

                param = lightFixture.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAM_LIGHTING_FIXTURE_FILE_NAME);
                if (param != null)
                {
                    String iesFileName = param.AsString();
                    param = lightFixture.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.LIGHT_SOURCE_DEFINITION);
                    // The ies_path element and its file are written only when the fixture has both
                    // a file name parameter and a non-empty source definition.
                    if (param != null && param.AsString().Length>0)
                    {
                        string iesdata = param.AsString();
                        Byte[] barray;
                        // The definition text is turned into UTF-16 bytes, read back as ASCII, and
                        // saved with ASCII encoding under the fixture's IES file name in
                        // exportPath.
                        barray = Encoding.Unicode.GetBytes(iesdata);
                        iesdata = Encoding.ASCII.GetString(barray);
                        TextWriter wrIESFile = new StreamWriter(exportPath + iesFileName, false,Encoding.ASCII);
                        wrIESFile.WriteLine(iesdata);
                        wrIESFile.Close();

                        wrTextFile.WriteLine("<ies_path>" + iesFileName + "</ies_path>");
                     
                    }
                }
                wrTextFile.WriteLine("</light_source>");
            }

            wrTextFile.WriteLine("</lights>");

            wrTextFile.Close();
        }

    }
}
