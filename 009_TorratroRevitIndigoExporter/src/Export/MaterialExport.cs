/*
 * Writes one Indigo scenedata XML file with all of the scene's materials: two fixed default
 * materials first, then one entry for each Revit Material from the iterator. Each Revit material
 * is looked up by name in the material database. A stored entry supplies its own Indigo XML;
 * otherwise a MaterialConverter builds one from the Revit data. Elements that are not Materials
 * are skipped.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using System.IO;
using Torratro.Revit.IndigoExporter.Error;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Databases;

namespace Torratro.Revit.IndigoExporter.Export
{
	class MaterialExport
	{
		string mRevigoPath;
		/**
		 *	
		 *	@brief converts Revit materials into Indigo materials and writes them as xml
		 *
		 */
	    public void exportMaterials(FilteredElementIterator materialIterator, MaterialDatabase mDb, 
			String filename, String revigoPath, RevigoRenderSettingsV2 settings) 
		{
			mRevigoPath = revigoPath;
			// StreamWriter with a path creates the file, or overwrites it if it already exists.
			TextWriter w = new StreamWriter(filename);
			w.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			w.WriteLine("<scenedata>");

			//write default material
			DiffuseMaterial defaultMat = new DiffuseMaterial("default");
			defaultMat.albedo = new ConstantWavelengthDependent(new Torratro.Revit.IndigoExporter.MaterialClasses.SpectrumRGB(new Vec3f(0.8f,0.8f,0.8f),2.2f));
			w.Write(defaultMat.XML());

			DiffuseMaterial defaultMat2 = new DiffuseMaterial("default_light_mid0");
			defaultMat2.albedo = new ConstantWavelengthDependent(new SpectrumUniform(0.0f));
			
			// The light-layer material emits only for lightingEnv 1 or 2. For any other value it
			// has zero albedo and no emission.
			if(settings.lightingEnv == 1 ||settings.lightingEnv == 2)
				defaultMat2.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(6500,0.1f));
						
			defaultMat2.layer = 1;

			w.Write(defaultMat2.XML());

			//Create material for each material item
			FilteredElementIterator materialMaterialIterator = materialIterator;
			MaterialConverter converter = new MaterialConverter();

			while (materialMaterialIterator.MoveNext())
			{
				RevigoUtils.HandleUIEvents();

			    Element nextElem = materialMaterialIterator.Current;

			    if (nextElem is Autodesk.Revit.DB.Material)
			    {
			        Autodesk.Revit.DB.Material material = (Autodesk.Revit.DB.Material)nextElem;
			        String materialName = material.Name;
					
					RevigoMaterial revigoMaterial = null;

					// A name found in the database is used in place of converting the Revit
					// material's own data.
					if (mDb.Database.TryGetValue(materialName, out revigoMaterial))
					{
						w.Write(revigoMaterial.GetIndigoXML());
					}
					else
					{
						//Create a new Revigo material from material data
						Torratro.Revit.IndigoExporter.MaterialClasses.RevigoMaterial iMat = converter.ConvertMaterial(material);
						w.Write(iMat.GetIndigoXML());
					}
					

				}
			}

			w.WriteLine("</scenedata>");
			w.Close();
		}		
	}
}
