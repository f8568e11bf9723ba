/*
 * Writes a scenedata XML file that holds two built-in diffuse materials followed by one entry per
 * Revit material the iterator yields. A material whose name is in the material database is written
 * from its stored definition; any other material is converted from the Revit material first. Every
 * written material takes its unique IDs from the counter passed by reference, so numbering
 * continues from the caller's value and the caller sees the advanced counter afterwards.
 */
using System;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.NewExport;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.IO;
using Torratro.Revit.IndigoExporter.Databases;


using Torratro.Revit.IndigoExporter.Utils;

using Torratro.Revit.IndigoExporter.Forms;

namespace Torratro.Revit.IndigoExporter.Export
{
	class MaterialExport
	{
		private String mRevigoPath;

		public void exportMaterials(FilteredElementIterator materialIterator, MaterialDatabase mDb, String filename, RevigoRenderSettingsV2 settings, ref UIDCounter uidCounter)
		{
			mRevigoPath = DirectoryUtils.GetRevigoBaseDirectory();

			TextWriter tw = new StreamWriter(filename); IndigoXMLwriter.writeXmlDeclaration(tw);
			IndigoXMLwriter.writeOpenElement(tw, "scenedata", 0);


			// And some more
			DiffuseMaterial mat = new DiffuseMaterial("default");
			mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
			mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
			tw.Write(mat.XML());

			DiffuseMaterial emitmat = new DiffuseMaterial("default_light_mid0");
			emitmat.albedo = new ConstantWavelengthDependent(new SpectrumUniform(0.0f));
			// The second built-in material always has zero albedo; it gets a base emission only
			// when lightingEnv is 1 or 2.
			if (settings.lightingEnv == 1 || settings.lightingEnv == 2)
				emitmat.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(6500.0f, 0.1f));
			emitmat.layer = 1;
			emitmat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
			tw.Write(emitmat.XML());

			// Write the actual materials
			MaterialConverter converter = new MaterialConverter();

			// Elements that are not Revit materials are skipped without writing anything.
			while (materialIterator.MoveNext())
			{
				// Update the UI
				RevigoUtils.HandleUIEvents();

				object obj = materialIterator.Current;
				if (obj is Autodesk.Revit.DB.Material)
				{
					Autodesk.Revit.DB.Material mat_current = (Autodesk.Revit.DB.Material)obj;
					String name = mat_current.Name;
					RevigoMaterial revigoMaterial = null;

					// The lookup is by exact material name, so a stored definition replaces
					// conversion only for an identical name.
					if (mDb.Database.TryGetValue(name, out revigoMaterial))
					{
						tw.Write(revigoMaterial.GetIndigoXML(ref uidCounter));
					}
					else
					{
						revigoMaterial = converter.ConvertMaterial(mat_current);

						tw.Write(revigoMaterial.GetIndigoXML(ref uidCounter));

					}
				}


			}

			// The root element must be closed before the writer is closed, or the file ends
			// without its closing tag.
			IndigoXMLwriter.writeCloseElement(tw, "scenedata", 0);
			tw.Close();
		}
	}

}
