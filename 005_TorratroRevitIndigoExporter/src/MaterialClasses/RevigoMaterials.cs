/*
 * Defines three material kinds that turn their settings into Indigo material XML, drawing a unique
 * ID from the shared UIDCounter for each element they build. The external kind edits a referenced
 * XML file to replace each texture's UV generation, saves the result beside the original, and
 * returns an include plus an alias renaming the file's root material. The coated-metal kind builds
 * a Phong material. The transparent kind wraps an absorbing medium in a glossy or specular
 * transmitter, adding a bump texture when one is valid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using Torratro.Revit.IndigoExporter.NewExport;

using _Object = System.Object;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	[Serializable]
	public class RevigoExternalMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.External;
		}

		public override string GetIndigoXML(ref UIDCounter uidCounter)
		{
			// An aspect ratio below 0.001, zero included, takes a fixed ratio; otherwise ratio is
			// the reciprocal. For example, aspect 2.0 gives 0.5 and sample width 2 gives uvScale
			// 0.5, so the matrix written below is "0.5 0 0 0.25".
			float ratio = (ExternalMaterialAspectRatio < 0.001) ? 0.7501876f : 1.0f / ExternalMaterialAspectRatio;
			float uvScale = 1.0f / ExternalMaterialSampleWidth;

			// bear in mind that the external material must be either indigo material xml format file (preferred) or
			// standard version 1 collada file (already checked upon file selection in the Materials browser)
			if (File.Exists(ExternalMaterialPath))
			{
				FileInfo fi = new FileInfo(ExternalMaterialPath);
				// The last four characters of the file name are removed before the suffix, so
				// wood.igm becomes wood_revigo_edited.igm in the same directory.
				string newFilename = fi.DirectoryName + "\\" + fi.Name.Remove(fi.Name.Length-4) + "_revigo_edited" + fi.Extension;

				if (File.Exists(newFilename))
				{
					try
					{
						// An earlier edited copy is deleted first; a failed delete is ignored, and
						// the Save below writes to the same path.
						File.Delete(newFilename);
					}
					catch (Exception)
					{
					}
				}

				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities.
				doc.XmlResolver = null;
				doc.Load(ExternalMaterialPath); // might throw an exception

				System.Xml.XmlNode docElement = null;
				// Only top-level nodes are searched, case-insensitively; if several are named
				// scenedata the last one wins, and if none is found the file is saved unchanged.
				foreach (System.Xml.XmlNode e in doc.ChildNodes)
				{
					if (e.Name.ToLower() == "scenedata")
					{
						docElement = e;
					}
				}

				if (docElement != null)
				{
					// go through each material and its child nodes in search of "texture"...
					for (System.Xml.XmlNode e1 = docElement.FirstChild; e1 != null; e1 = e1.NextSibling )
					{
						if (e1.Name.ToLower() == "material")
						{
							foreach (System.Xml.XmlNode e2 in e1.ChildNodes)
							{
								if (e2.HasChildNodes)
								{
									foreach (System.Xml.XmlNode e3 in e2.ChildNodes)
									{
										if (e3.Name.ToLower() == "texture")
										{
											foreach (System.Xml.XmlNode e4 in e3.ChildNodes)
											{
												if (e4.Name.ToLower() == "tex_coord_generation")
												{
													// once this texture child element has been retrieved, replace revit's incorrectly parsed matrix content
													// with "custom" matrix
													e3.RemoveChild(e4);
												}
											}

											// Each texture gets a new tex_coord_generation holding
											// a 2x2 UV matrix with uvScale and uvScale*ratio on
											// the diagonal, appended after the texture's other
											// children.
											System.Xml.XmlElement snode = doc.CreateElement("tex_coord_generation");
											string xmlcontent = "<uv>";
											xmlcontent += "<matrix>";
											xmlcontent += uvScale + " 0 ";
											xmlcontent += "0 " + (uvScale*ratio);
											xmlcontent += "</matrix>";
											xmlcontent += "</uv>";

											snode.InnerXml = xmlcontent;
											e3.AppendChild(snode);
										}
									}
								}
							}
						}
					}
				}

				doc.Save(newFilename);

				// alias component
				return "<include><pathname>" + MaterialExportHelpers.convertMaterialName(newFilename) + "</pathname></include><alias_material><current_name>" + MaterialExportHelpers.convertMaterialName(ExternalMaterialRootName) + "</current_name><new_name>" + MaterialExportHelpers.convertMaterialName(Name) + "</new_name></alias_material>";
			}
			else 
			{
				// default to white diffuse
				DiffuseMaterial material = new DiffuseMaterial(Name);
				// Fallback when the file is missing: a diffuse material with albedo 0.8 in each
				// channel and gamma 2.2.
				material.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
				material.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
				return material.XML();
			}
		}

		public RevigoExternalMaterial(string name_) { Name = name_; }
	}

	[Serializable]
	public class RevigoCoatedMetalMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.CoatedMetal;
		}

		public override string GetIndigoXML(ref UIDCounter uidCounter)
		{
			int nTextures = 0;

			PhongMaterial material = new PhongMaterial(Name);
			// Full specular reflectance with gamma 2.2, an exponent from IndigoExponent() and an
			// ior of 10.
			material.spec_ref = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(1.0f), 2.2f));
			material.exponent = new ConstantWavelengthIndependent(IndigoExponent());
			material.ior = 10;

			if (Bump != null && Bump.IsValid())
			{
				// nTextures is the index the next texture will have, so the bump texture added
				// first is index 0, which the bump channel then refers to.
				material.textures.Add(GetBumpTexture());
				material.bump = new TextureWavelengthIndependent(nTextures);
				nTextures++;
			}

			material.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
			return material.XML();
		}

		public RevigoCoatedMetalMaterial(string name_) { Name = name_; }
	}

	[Serializable]
	public class RevigoTransparentMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Transparent;
		}

		public override string GetIndigoXML(ref UIDCounter uidCounter)
		{
			int nTextures = 0;

			// this maps to revit 'absorptance'
			IndigoMedium medium = new IndigoMedium("med_" + Name);
			// Absorption is the per-channel complement of Color with gamma 1.0, so a Color of
			// (0.2, 0.9, 0.9) gives absorption (0.8, 0.1, 0.1); the medium draws its UID before
			// the material does.
			medium.absorption = new SpectrumRGB(new Vec3f(1.0f - Color.x, 1.0f - Color.y, 1.0f - Color.z), 1.0f);
			medium.IOR = IOR;
			medium.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

			// do not use the glossy transmitter for architectural glass as this element does not recieve *real-time* sun relections
			// purpose of using it for generic materials is so that we can render logos with a glossy looking transparent material type
			if ( GlossyTransparent == true && ArchitecturalGlass == false )
			{
				GlossyTransMaterial material = new GlossyTransMaterial(Name);
				material.exponent = new ConstantWavelengthIndependent(IndigoExponent());
				material.medium = medium;

				if (Bump != null && Bump.IsValid())
				{
					material.textures.Add(GetBumpTexture());
					material.bump = new TextureWavelengthIndependent(nTextures);
					nTextures++;
				}

				material.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
				return material.XML();
			}
			else
			{
				// A specular transmitter is used for architectural glass, or whenever
				// GlossyTransparent is off.
				SpecularMaterial material = new SpecularMaterial(Name);
				material.medium = medium;

				if (Bump != null && Bump.IsValid())
				{
					material.textures.Add(GetBumpTexture());
					material.bump = new TextureWavelengthIndependent(nTextures);
					nTextures++;
				}

				material.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
				return material.XML();
			}
		}

		public RevigoTransparentMaterial(string name_) { Name = name_; }
	}
}
