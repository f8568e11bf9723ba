/*
 * Turns a Revit material into one of the Revigo material types used by the exporter.
 * ConvertMaterial chooses the type from the material name, the render appearance's category and
 * the transparency. It sets colour, glossiness and refractive index from appearance properties
 * read through the two find helpers. When the appearance's UIName is found in parsed library data,
 * it also adds diffuse and bump textures. Library data is parsed once per library name, from a
 * path built by GetPathForLibraryName, and cached in converted_libs for later calls on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ManagedMaterialInfo;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    class MaterialConverter
    {
        /// <summary>
        /// Parsed material data per library name, then keyed by material UI name; filled as needed
        /// by ConvertMaterial, so each library is parsed at most once per converter.
        /// </summary>
        public Dictionary<string, Dictionary<string, ManagedMaterialInfo.MaterialInformation>> converted_libs;

        public MaterialConverter()
        {
            converted_libs = new Dictionary<string, Dictionary<string, ManagedMaterialInfo.MaterialInformation>>();
        }

        /// <summary>
        /// A missing colour becomes a light grey of 216 on each channel, which ConvertMaterial's
        /// dark-colour step leaves unchanged.
        /// </summary>
        public static Autodesk.Revit.DB.Color getValidColor(Autodesk.Revit.DB.Color col)
        {
            if (col != null)
                return col;
            else
                return new Autodesk.Revit.DB.Color(216, 216, 216);
        }

        /// <summary>
        /// Returns the value of the first string property with this name, or default_val when the
        /// asset is null, no string property matches, or the match has a null value; properties of
        /// other types with the same name are ignored.
        /// </summary>
        public static string findStringAssetByName(Autodesk.Revit.Utility.AssetProperties asset, string name, string default_val)
        {
            if (asset == null)
                return default_val;
            for (int i = 0; i < asset.Size; ++i)
            {
                Autodesk.Revit.Utility.AssetProperty foundProperty = asset[i];
                if (foundProperty.Type == Autodesk.Revit.Utility.AssetPropertyType.APT_String)
                {
                    Autodesk.Revit.Utility.AssetPropertyString prop = (Autodesk.Revit.Utility.AssetPropertyString)foundProperty;
                    if (prop.Name == name)
                        return prop.Value == null ? default_val : prop.Value;
                }
            }
            return default_val;
        }

        /// <summary>
        /// Accepts the name on either a double or a float property and returns the first match
        /// widened to double; other property types are skipped.
        /// </summary>
        public static double findScalarAssetByName(Autodesk.Revit.Utility.AssetProperties asset, string name, double default_val)
        {
            if (asset == null)
                return default_val;
            for (int i = 0; i < asset.Size; ++i)
            {
                Autodesk.Revit.Utility.AssetProperty foundProperty = asset[i];
                switch (foundProperty.Type)
                {
                    case Autodesk.Revit.Utility.AssetPropertyType.APT_Double:
                        
                        Autodesk.Revit.Utility.AssetPropertyDouble propD = (Autodesk.Revit.Utility.AssetPropertyDouble)foundProperty;
                        if (propD.Name == name)
                            return propD.Value;
                        break;
                    
                        case Autodesk.Revit.Utility.AssetPropertyType.APT_Float:
                        
                        Autodesk.Revit.Utility.AssetPropertyFloat propF = (Autodesk.Revit.Utility.AssetPropertyFloat)foundProperty;
                        if (propF.Name == name)
                            return propF.Value;
                        break;
                }
            }
            return default_val;
        }

        /// <summary>
        /// A .fbx name is first switched to .adsklib, so Foo.fbx resolves to Foo.adsklib under the
        /// fixed Materials2011 folder; other names are appended unchanged.
        /// </summary>
        public static string GetPathForLibraryName(string lib_name)
        {
            // lib_name seems to be an entry in the 'entries' list in C:Users<user>\AppData\Roaming\Autodesk\Materials2011\materiallibs_uk.xml
            if (System.IO.Path.GetExtension(lib_name) == ".fbx")
                lib_name = System.IO.Path.ChangeExtension(lib_name, ".adsklib");
            string shared_dir = "Materials2011\\"; 
            return "C:\\Program Files (x86)\\Common Files\\Autodesk Shared\\" + shared_dir + lib_name;
        }

        public RevigoMaterial ConvertMaterial(Autodesk.Revit.DB.Material mat)
        {
            // Materials without a render appearance use the empty library name, which is cached
            // like any other key.
            string lib_name = mat.RenderAppearance != null ? mat.RenderAppearance.LibraryName : "";

            Dictionary<string, MaterialInformation> dict;
            // An unseen library is parsed and stored before the lookup; a null result only
            // disables textures, because the texture step checks dict for null.
            if (converted_libs.TryGetValue(lib_name, out dict) == false)
            {
                string asset_lib_path = GetPathForLibraryName(lib_name);
                MaterialInformationParserInterface parser = new MaterialInformationParserInterface();
                converted_libs.Add(lib_name, parser.getMaterialInformation(asset_lib_path));
                converted_libs.TryGetValue(lib_name, out dict);
            }
            RevigoMaterial mat_out = null;
            // Defaults apply when the appearance lacks these properties: empty category,
            // glossiness 0.5 and refractive index 1.5.
            string category = findStringAssetByName(mat.RenderAppearance, "category", "");
            double glossiness = findScalarAssetByName(mat.RenderAppearance, "generic_glossiness", 0.5);
            double refractive_index = findScalarAssetByName(mat.RenderAppearance, "generic_refraction_index", 1.5);
            // The colour also drives the brightness step after the type branches: when the
            // channels, scaled to 0..1, sum below 0.3, each gets 0.15 added. For example, 20,20,20
            // sums to about 0.24, so each channel rises from 0.078 to 0.228, while 30,30,30 sums
            // to about 0.35 and is kept as is.
            Autodesk.Revit.DB.Color col = getValidColor(mat.Color);

            // Branches are tried in order, so a name containing plastic wins over a metal or glass
            // category; the result is never null because the final branch creates a matte
            // material.
            if (mat.Name.ToLower().Contains("plastic"))
            {
                mat_out = new RevigoGlossyMaterial(mat.Name);
                mat_out.Exponent = 35;
            }
            else if (category.ToLower().Contains("metal"))
            {
                // Only a neutral near-white colour, with equal channels above 240, becomes a true
                // metal; its index file is chosen from the name, and a metal with none of the
                // listed names gets no NkName here.
                if (col.Red == col.Green && col.Red == col.Blue && col.Red > 240)
                {
                    mat_out = new RevigoMetalMaterial(mat.Name);
                    if (mat.Name.ToLower().Contains("chrome"))
                        mat_out.NkName = "cr.nk";
                    else if (mat.Name.ToLower().Contains("aluminium"))
                        mat_out.NkName = "al.nk";
                    else if (mat.Name.ToLower().Contains("gold"))
                        mat_out.NkName = "au.nk";
                    else if (mat.Name.ToLower().Contains("silver"))
                        mat_out.NkName = "ag.nk";
                    else if (mat.Name.ToLower().Contains("copper"))
                        mat_out.NkName = "cu.nk";
                    mat_out.Exponent = 55;
                }
                else
                {
                    mat_out = new RevigoGlossyMaterial(mat.Name);
                    // Glossiness is scaled to an exponent, e.g. the default 0.5 gives 50.
                    mat_out.Exponent = (float)(glossiness * 100);
                    mat_out.IOR = (float)refractive_index;
                }
            }
            else if (mat.Transparency > 85 || category.ToLower().Contains("glass"))
            {
                // Reached for transparency above 85 or a glass category; only names containing
                // frosted also get glossy transparency, with exponent 50 and the appearance's
                // refractive index.
                mat_out = new RevigoTransparentMaterial(mat.Name);
                if (mat.Name.ToLower().Contains("frosted"))
                {
                    mat_out.GlossyTransparent = true;
                    mat_out.Exponent = 50;
                    mat_out.IOR = (float)refractive_index;
                }
            }
            else
            {
                mat_out = new RevigoMatteMaterial(mat.Name);
            }

            // If colour of material is too dark, increase brightness to compensate.
            if ((float)col.Red / 255f + (float)col.Green / 255f + (float)col.Blue / 255f < 0.3f)
                mat_out.Color = new Vec3f((float)col.Red / 255f + 0.15f, (float)col.Green / 255f + 0.15f, (float)col.Blue / 255f + 0.15f);
            else
                mat_out.Color = new Vec3f((float)col.Red / 255f, (float)col.Green / 255f, (float)col.Blue / 255f);

            // Textures are added only when the appearance has a UIName that is found in the cached
            // library data.
            string ui_name = findStringAssetByName(mat.RenderAppearance, "UIName", null);
            if (ui_name != null && dict!=null)
            {
                // Texture paths from the library data are joined onto this fixed shared textures
                // folder.
                string shared_path = "C:\\Program Files (x86)\\Common Files\\Autodesk Shared\\Materials\\Textures\\2\\";
                MaterialInformation info;
                if (dict.TryGetValue(ui_name, out info))
                {
                    if (info.diffuse != null)
                    {
                        mat_out.Albedo = new RevigoTexture();
                        mat_out.Albedo.filename = shared_path + info.diffuse.path;
                        mat_out.UseTexture = true;
                        // Aspect ratio is real-world width over height, and sample width converts
                        // the width from cm to m; e.g. a 200 by 100 cm texture gives 2 for both.
                        mat_out.Albedo.aspectRatio = (float)(((double)info.diffuse.realWorldScaleX_cm) / (double)info.diffuse.realWorldScaleY_cm);
                        mat_out.Albedo.sampleWidth = (float)(((double)info.diffuse.realWorldScaleX_cm) / 100);
                    }
                    if (info.bump != null)
                    {
                        mat_out.Bump = new RevigoTexture();
                        mat_out.Bump.filename = shared_path + info.bump.path;
                        // The bump texture is scaled the same way as the albedo and uses a fixed b
                        // of 0.005.
                        mat_out.Bump.b = 0.005f;
                        mat_out.Bump.aspectRatio = (float)(((double)info.bump.realWorldScaleX_cm) / (double)info.bump.realWorldScaleY_cm);
                        mat_out.Bump.sampleWidth = (float)(((double)info.bump.realWorldScaleX_cm) / 100);
                    }
                }
            }

            return mat_out;
        }
    }
}
