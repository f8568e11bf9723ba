/*
 * Turns a Revit material into a renderer material, picking glossy, metal, transparent or matte
 * from its name, its appearance category and its transparency. It then sets the colour and
 * attaches diffuse and bump textures. Texture data comes from the material's .adsklib library,
 * which is parsed once per library name and cached in converted_libs for later materials.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses {
    class MaterialConverter {
        public MaterialConverter() {
            converted_libs = new Dictionary<string, Dictionary<string, ManagedMaterialInfo.MaterialInformation>>();
        }

        /// <summary>
        /// Null or invalid colours fall back to a light grey of 216 in each channel.
        /// </summary>
        public static Autodesk.Revit.DB.Color getValidColor(Color col) {
            if (col == null)
                return new Color(216, 216, 216);
            else if (col.IsValid == false)
                return new Color(216, 216, 216);
            else
                return col;
        }

        public static String GetPathForLibraryName(string lib_name) {
			// For example "Foo.fbx" becomes "Foo.adsklib"; other names are used as given.
			if (System.IO.Path.GetExtension(lib_name) == ".fbx")
				lib_name = System.IO.Path.ChangeExtension(lib_name, ".adsklib");

			string revit_N_materials_dir = @"Materials\2012\";
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFilesX86) + @"\Autodesk Shared\" + revit_N_materials_dir + lib_name;
        }

        public RevigoMaterial ConvertMaterial(Material mat) {
            String lib_name = mat.RenderAppearance.LibraryName;

            Dictionary<string, ManagedMaterialInfo.MaterialInformation> lib = null;
            // Look up material library in converted_libs map
            if (!converted_libs.TryGetValue(lib_name, out lib)) {
                string lib_path = GetPathForLibraryName(lib_name);


				ManagedMaterialInfo.MaterialInformationParserInterface parser_interface = new ManagedMaterialInfo.MaterialInformationParserInterface();

				//Once the library has been loaded we get a dictionary of material names with material information
				Dictionary<string, ManagedMaterialInfo.MaterialInformation> library = parser_interface.getMaterialInformation(lib_path);

				converted_libs.Add(lib_name, library);

                // Try to look up material library in converted_libs again
                converted_libs.TryGetValue(lib_name, out lib);
            }


            RevigoMaterial result = null;

            String category = AssetUtils.getStringAssetByName(mat.RenderAppearance, "category", "");

            // Defaults of 0.5 glossiness and 1.5 IOR apply when the appearance lacks these assets.
            double gloss = AssetUtils.getScalarAssetByName(mat.RenderAppearance, "generic_glossiness", 0.5);
            double generic_IOR = AssetUtils.getScalarAssetByName(mat.RenderAppearance, "generic_refraction_index", 1.5);
            Color temp = getValidColor(mat.Color);

            // Branch order matters: a name containing "plastic" wins over a metal category, and
            // metal wins over the transparency and glass tests.
            if (mat.Name.ToLower().Contains("plastic")) {
                result = new RevigoGlossyMaterial(mat.Name);
                result.Exponent = 35.0f;
            } else if (category.ToLower().Contains("metal")) {
                // Only near-white grey metals become metal materials, e.g. (250,250,250);
                // (200,200,200) becomes glossy with Exponent gloss*100, which is 50 at the default
                // gloss.
                if (temp.Red == temp.Green && temp.Red == temp.Blue && temp.Red > 240) {
                    result = new RevigoMetalMaterial(mat.Name);
                    // Names matching none of these words leave NkName unset.
                    if (mat.Name.ToLower().Contains("chrome")) {
                        result.NkName = "cr.nk";
                    } else if (mat.Name.ToLower().Contains("aluminium")) {
                        result.NkName = "al.nk";
                    } else if (mat.Name.ToLower().Contains("gold")) {
                        result.NkName = "au.nk";
                    } else if (mat.Name.ToLower().Contains("silver")) {
                        result.NkName = "ag.nk";
                    } else if (mat.Name.ToLower().Contains("copper")) {
                        result.NkName = "cu.nk";
                    }
                    result.Exponent = 55.0f;
                } else {
                    result = new RevigoGlossyMaterial(mat.Name);
                    result.Exponent = (float)(gloss * 100);
                    result.IOR = (float)generic_IOR;
                }
            } else if (mat.Transparency > 85 || category.ToLower().Contains("glass")) {
                result = new RevigoTransparentMaterial(mat.Name);
                if (mat.Name.ToLower().Contains("frosted")) {
                    result.GlossyTransparent = true;
                    result.Exponent = 50.0f;
                    result.IOR = (float)generic_IOR;
                }
            } else {
                result = new RevigoMatteMaterial(mat.Name);
            }
            // Very dark colours are lifted; for (20,20,20) each channel is about 0.078, the sum
            // 0.235 is below 0.3, so each becomes about 0.228.
            if (((float)temp.Red / 255.0f + (float)temp.Green / 255.0f + (float)temp.Blue / 255.0f) < 0.3f) {
                result.Color = new Vec3f((float)temp.Red / 255.0f + 0.15f, (float)temp.Green / 255.0f + 0.15f, (float)temp.Blue / 255.0f + 0.15f);
            } else {
                result.Color = new Vec3f((float)temp.Red / 255.0f, (float)temp.Green / 255.0f, (float)temp.Blue / 255.0f);
            }


            // Extra metadata about the material that maps Revit
            // appearance materials to .adsklib definitions
            String material_name = AssetUtils.getStringAssetByName(mat.RenderAppearance, "UIName", null);
            // Textures are attached only when the appearance has a UIName and its library parsed.
            // The name must match a library key exactly.
            if (material_name != null && lib != null) {
                String asset_library_path = @"C:\Program Files (x86)\Common Files\Autodesk Shared\Materials\Textures\2\";

				//Look up the material name in the library description
                ManagedMaterialInfo.MaterialInformation textures;
				if (lib.TryGetValue(material_name, out textures)) {
					if (textures.diffuse != null) {
						result.Albedo = new RevigoTexture();
						result.Albedo.filename = asset_library_path + textures.diffuse.path;
						result.UseTexture = true;
						// Aspect is X over Y real-world size, e.g. 100 cm by 50 cm gives 2.0, and
						// the sample width converts X from centimetres to metres, giving 1.0.
						result.Albedo.aspectRatio = (float)(textures.diffuse.realWorldScaleX_cm / textures.diffuse.realWorldScaleY_cm);

						result.Albedo.sampleWidth = (float)(textures.diffuse.realWorldScaleX_cm / 100.0);
					}
					if (textures.bump != null) {
						result.Bump = new RevigoTexture();
						result.Bump.filename = asset_library_path + textures.bump.path;
						// The bump strength is a fixed 0.005 for every texture.
						result.Bump.b = 0.005f;
						result.Bump.aspectRatio = (float)(textures.bump.realWorldScaleX_cm / textures.bump.realWorldScaleY_cm);
						result.Bump.sampleWidth = (float)(textures.bump.realWorldScaleX_cm / 100.0);
					}
				}
            }

            return result;
        }

		/// <summary>
		/// Keyed by appearance library name; each value maps material UI names to texture
		/// information.
		/// </summary>
		public Dictionary<string, Dictionary<string, ManagedMaterialInfo.MaterialInformation>> converted_libs;
    }
}
