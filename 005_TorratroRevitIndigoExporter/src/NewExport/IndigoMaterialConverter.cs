/*
 * Turns a material's appearance asset into one or more renderer materials: it reads the asset's
 * BaseSchema and hands off to a per-schema converter. Each converter reads named properties
 * (colour bitmap, tint toggle, bump amounts, finish or application modes) and builds a Phong,
 * diffuse, specular or blend material from them. Every created material, medium and blend draws
 * its UniqueID from the one counter passed by ref, and blends refer to UIDs created before them.
 * Textures come from GetTextureFromAssetByPropertyName, which turns the connected bitmap's scale,
 * offset and rotation into a UV transform and resolves the file through GetTexturePath. A property
 * without a bitmap, a file with an unlisted extension or a file that is not found yields null, and
 * the converter falls back to a plain colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Revit API Namespaces --------------------------------
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Utility;

//indigo stuff
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Utils;

using System.Windows.Forms;
using System.Drawing;

using IndigoMat = Torratro.Revit.IndigoExporter.MaterialClasses;
using GCT = Torratro.Revit.IndigoExporter.Types;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    /// <summary>
    /// Holds static helpers only; its sole fields are the two bump-range constants, so calls carry
    /// no state except the UID counter and the lists they fill.
    /// </summary>
    class IndigoMaterialConverter
    {
        /// <summary>
        /// Returns one material for most schemas, but the generic and metal converters can append a
        /// blend after their base material. The glass path uses two UIDs (material and medium). Any
        /// unlisted schema, including a missing one, goes to the diffuse fallback.
        /// </summary>
        public static List<IndigoMaterial> ConvertToIndigoMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            // The default "" matches no case, so an asset without BaseSchema takes the default
            // branch.
            string schema = AssetUtils.getStringAssetByName(ctx.mat_appearance, "BaseSchema", "");

            List<IndigoMaterial> output_materials = new List<IndigoMaterial>();

            switch (schema)
            {
                case "HardwoodSchema": output_materials.Add(ConvertWoodMaterial(ref uid_counter, ctx)); break;
                // AddRange keeps the converter's order, so the base material stays before any
                // blend that points at its UID.
                case "GenericSchema": output_materials.AddRange(ConvertGenericMaterial(ref uid_counter, ctx)); break;
                case "PlasticVinylSchema": output_materials.Add(ConvertPlasticVinylMaterial(ref uid_counter, ctx)); break;
                case "ConcreteSchema": output_materials.Add(ConvertConcreteMaterial(ref uid_counter, ctx)); break;
                case "MasonryCMUSchema": output_materials.Add(ConvertMasonryMaterial(ref uid_counter, ctx)); break;
                case "StoneSchema": output_materials.Add(ConvertStoneMaterial(ref uid_counter, ctx)); break;
                case "MetalSchema": output_materials.AddRange(ConvertMetalMaterial(ref uid_counter, ctx)); break;
                // Both glass schemas share this path and read nothing from the asset except the
                // name, so colour, tint and bump settings of glass are not carried over.
                case "SolidGlassSchema":
                case "GlazingSchema":
                    SpecularMaterial mat = new SpecularMaterial(ctx.material_name);
                    mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter(); // Get current UID for the Indigo material, and get a new value for the next uid-needing piece (the medium)

                    mat.medium = new IndigoMedium(ctx.material_name + " Medium");
                    // The medium takes the next counter value after the material, so each glass
                    // material uses two UIDs.
                    mat.medium.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

                    // A fixed value; no IOR property is read from the asset.
                    mat.medium.IOR = 1.5f;

                    output_materials.Add(mat);
                    break;
                default:
                    // Fallback for every other schema: a diffuse material with an optional bitmap
                    // albedo and an optional bump map.
                    DiffuseMaterial diffmat = new DiffuseMaterial(ctx.material_name); ;
                    diffmat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

                    // GetAlbedoTextureFromAsset tries the colour property names of several
                    // schemas, so an unlisted schema that still has one of them can keep its
                    // bitmap.
                    IndigoTexture texture = GetAlbedoTextureFromAsset(ctx.mat_appearance);
                    if (texture != null)
                    {
                        diffmat.textures.Add(texture);
                        // The texture index is its position in diffmat.textures; adding first and
                        // then calling IndexOf keeps the reference matched to the list.
                        diffmat.albedo = new TextureWavelengthDependent(diffmat.textures.IndexOf(texture));
                    }
                    else
                        diffmat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(ctx.base_colour), 2.2f));

                    // GetBumpTextureFromAsset has already set this texture's b and exp, so it is
                    // used as returned.
                    IndigoTexture bump_texture = GetBumpTextureFromAsset(ctx.mat_appearance);
                    if (bump_texture != null)
                    {
                        diffmat.textures.Add(bump_texture);
                        diffmat.bump = new TextureWavelengthIndependent(diffmat.textures.IndexOf(bump_texture));
                    }

                    output_materials.Add(diffmat);
                    break;
            }
            return output_materials;
        }

        /// <summary>
        /// Picks one of four albedo forms. With a texture and tint it returns a builder shader that
        /// holds the texture. With a texture and no tint it appends the texture to the caller's
        /// list and references it by index. With no texture it returns a constant colour,
        /// multiplied by the tint when tint is on. Because of the append, the returned value is
        /// only valid for the material whose list was passed.
        /// </summary>
        private static WavelengthDependent ConvertAlbedoTextureOrColourWithCommonTint(ref List<IndigoTexture> material_textures, IndigoTexture texture, Vec3f albedo_colour, bool use_tint, Vec3f tint_colour)
        {
            if (texture != null)
            {
                if (use_tint)
                {
                    // In the tinted case the texture goes into the builder's shader and is not
                    // added to material_textures, so the material's texture indices do not shift.
                    IndigoShaderBuilder builder = new IndigoShaderBuilder();
                    builder.CreateBaseColourOrTexture(texture, albedo_colour);
                    builder.Tint(tint_colour);
                    return builder.ToWavelengthDependentShader();
                }
                else
                {
                    material_textures.Add(texture);
                    return new TextureWavelengthDependent(material_textures.IndexOf(texture));
                }
            }
            else
            {
                // Tint without a bitmap is folded into the constant colour here, so no shader is
                // built.
                if (use_tint)
                    return new ConstantWavelengthDependent(new SpectrumRGB(albedo_colour * tint_colour, 2.2f));
                else
                    return new ConstantWavelengthDependent(new SpectrumRGB(albedo_colour, 2.2f));
            }
        }

        /// <summary>
        /// Extends the tint helper with weathering. Mode 0 delegates to it unchanged, mode 1 adds
        /// automatic weathering, and any other value adds texture weathering from
        /// weathering_texture. In the weathering modes a builder shader is built even when there is
        /// no albedo texture.
        /// </summary>
        private static WavelengthDependent ConvertAlbedoTextureWithWeatheringAndCommonTint(
            ref List<IndigoTexture> material_textures, IndigoTexture albedo_texture, Vec3f albedo_colour,
            int weathering_mode, IndigoTexture weathering_texture,
            bool use_tint, Vec3f tint_colour)
        {
            if (weathering_mode == 0)
                return ConvertAlbedoTextureOrColourWithCommonTint(ref material_textures, albedo_texture, albedo_colour, use_tint, tint_colour);

            // Order matters here: the base colour or texture comes first, then the optional tint,
            // then weathering on top of the tinted result.
            IndigoShaderBuilder builder = new IndigoShaderBuilder();
            builder.CreateBaseColourOrTexture(albedo_texture, albedo_colour);
            if (use_tint)
                builder.Tint(tint_colour);
            if (weathering_mode == 1)
                builder.AutomaticWeathering();
            else
                builder.TextureWeathering(weathering_texture);
            return builder.ToWavelengthDependentShader();
        }

        /// <summary>
        /// Builds a scalar shader for materials that have both a bump map and a pattern map. Each
        /// texture sample is reduced to the mean of its three channels, and the two means are
        /// summed. The two textures go into the shader's own list, not the material's list.
        /// </summary>
        private static WavelengthIndependent AddTexturesInShader(IndigoTexture texture1, IndigoTexture texture2)
        {
            // getScalar averages the channels; for example (0.3, 0.6, 0.9) gives 0.6.
            string s =
@"
def getScalar(vec3 col) real :
	(col.x + col.y + col.z) * 0.3333333333
";

            // eval samples shader texture 0 and texture 1, both at coordinate set 0, and adds
            // their scalars; for example 0.6 + 0.2 gives 0.8.
            s +=
$@"
def eval() real :
	getScalar(sample2DTextureVec3(0, getTexCoords(0))) + getScalar(sample2DTextureVec3(1, getTexCoords(0)))";
            ShaderWavelengthIndependent shader = new ShaderWavelengthIndependent(s);
            // Texture order must match the sampler indices 0 and 1 used in the shader source
            // above.
            shader.textures.Add(texture1);
            shader.textures.Add(texture2);
            return shader;
        }

        static double MaxBumpAmount = 0.05; // Setting to high causes everything to go to 1.0 because the bump map is being added, so it must be low
        /// <summary>
        /// Lower end paired with MaxBumpAmount; each per-schema converter passes both to
        /// MathUtil.Lerp along with its asset's bump or pattern amount.
        /// </summary>
        static double MinBumpAmount = 0.001;

        /// <summary>
        /// Computes 2 / r^6 − 2 for roughness r. For example, r = 1 gives 0, r = 0.5 gives 2 /
        /// 0.015625 − 2 = 126, and r = 0 divides by zero, which in double arithmetic gives positive
        /// infinity.
        /// </summary>
        private static double exponentForRoughness(double roughness)
        {
            // Cubing and then squaring gives the sixth power of the roughness.
            double roughness_pow = Math.Pow(roughness, 3.0);
            double roughness_pow_4th = Math.Pow(roughness_pow, 2.0);
            double exponent = 2.0f / roughness_pow_4th - 2.0f;
            return exponent;
        }

        /// <summary>
        /// Glossiness g becomes roughness 1 − g: g = 0 gives exponent 0, g = 0.5 gives 126, and g =
        /// 1 reaches the zero-roughness case.
        /// </summary>
        private static double exponentForGlossiness(double glossiness)
        {
            return exponentForRoughness(1.0 - glossiness);
        }


        //http://help.autodesk.com/view/RVT/2019/ENU/?guid=GUID-6EE8174B-68CC-4E75-9747-CE619FC5F635
        // Visual material schema
        // https://help.autodesk.com/view/RVT/2019/ENU/?guid=GUID-0929EEBA-6BA8-4EDD-88B8-D5AFFC1CF133
        
        private static List<IndigoMaterial> ConvertMetalMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            // mats[0] is always the Phong metal; the perforation blend, when made, is appended
            // after it and refers to its UID.
            List<IndigoMaterial> mats = new List<IndigoMaterial>();
            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter(); // Get current UID for the Indigo material, and get a new value for the next uid-needing piece (the medium)

            // The common tint is read once and applied only to the specular colour below; no
            // diffuse albedo is set for metal.
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            int metal_pattern_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "metal_pattern", 0);
            // The pattern height is halved before interpolation; the default 0.1 becomes 0.05.
            double metal_pattern_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "metal_pattern_height", 0.1) * 0.5;
            // Other pattern modes add no bump, and a missing or unresolvable texture in mode 4
            // also leaves the material without one.
            if (metal_pattern_mode == 4) // use texture
            {
                IndigoTexture texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "metal_pattern_shader");
                if (texture != null)
                {
                    // GetTextureFromAssetByPropertyName creates a new texture on each call, so
                    // setting b and exp here affects only this instance.
                    texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, metal_pattern_amount);
                    texture.exp = 1.0f;
                    mat.textures.Add(texture);
                    mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(texture));
                }
            }


            {
                // Case 1 takes the asset's own metal colour. Cases 3 to 7 pick fixed colours, and
                // any other value, including 0 and 2, falls to the default colour.
                int metal_type = AssetUtils.getIntAssetByName(ctx.mat_appearance, "metal_type", 0); // === Metal properties ===
                Vec3f spec_col;
                switch(metal_type)
                {
                    case 1:
                        spec_col = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "metal_color", ConversionUtils.DefaultDoubleArray4dColor()));
                        break;
                    case 3:
                        // Uses values for Bronze (Red) LE.Reflectance.Bronze.Red.xml
                        spec_col = new Vec3f(0.737f, 0.314f, 0.184f);
                        break;
                    case 4:
                        // Uses values for Gold (Gold) LE.Reflectance.Gold.Gold.xml
                        spec_col = new Vec3f(0.796f, 0.604f, 0.231f);
                        break;
                    case 5:
                        // Uses values for Copper (Red) LE.Reflectance.Copper.Red.xml
                        spec_col = new Vec3f(0.412f, 0.302f, 0.231f);
                        break;
                    case 6:
                        // Uses values for Nickel (Dark) LE.Reflectance.Nickel.Dark.xml
                        spec_col = new Vec3f(0.745f, 0.737f, 0.729f);
                        break;
                    case 7:
                        // Uses values for Steel (Stainless) LE.Reflectance.Steel.Stainless.xml
                        spec_col = new Vec3f(0.647f, 0.678f, 0.694f);
                        break;
                    default:
                        // Uses values for Aluminum (Grey) LE.Reflectance.Aluminium.Grey.xml
                        spec_col = new Vec3f(0.957f, 0.957f, 0.957f);
                        break;
                }
                // The tint multiplies whichever colour was chosen above, including the user colour
                // of case 1.
                if (common_tint_enabled)
                    spec_col = spec_col * common_tint;
                mat.spec_ref = new ConstantWavelengthDependent(new SpectrumRGB(spec_col, 2.2f));

                int metal_finish = AssetUtils.getIntAssetByName(ctx.mat_appearance, "metal_finish", 0);
                // Each finish value maps to a fixed Phong exponent; unlisted values get the same
                // exponent as case 0.
                switch(metal_finish)
                {
                    case 0: //Polished
                        mat.exponent = new ConstantWavelengthIndependent(1000000.0f);
                        break;
                    case 1: //Scratched
                        mat.exponent = new ConstantWavelengthIndependent(5000.0f);
                        break;
                    case 2: //Brushed
                        mat.exponent = new ConstantWavelengthIndependent(50.0f);
                        break;
                    case 3: //Galvanized
                        mat.exponent = new ConstantWavelengthIndependent(10.0f);
                        break;
                    default:
                        mat.exponent = new ConstantWavelengthIndependent(1000000.0f);
                        break;
                }
            }
            // The base is added before the perforation section so that mats[0] is the metal
            // whatever follows.
            mats.Add(mat);


            //==== Metal section property ====
            {
                int metal_perforations_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "metal_perforations", 0);
                // Only mode 7 produces a blend; other perforation modes return the metal alone.
                if (metal_perforations_mode == 7) // using shader
                {
                    IndigoTexture texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "metal_perforations_shader");
                    if (texture != null)
                    {
                        // Only exp is set; b is left as the texture constructor set it, unlike the
                        // bump textures above.
                        texture.exp = 1.0f;

                        BlendMaterial blend_mat = new BlendMaterial(ctx.material_name + " Blend");
                        // The blend takes the next UID after the metal material.
                        blend_mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
                        blend_mat.step_blend = true;
                        // Here the null material is side a and the metal is side b, the reverse of
                        // the generic transparency blend, where the base is side a.
                        blend_mat.a_uid = ctx.null_mat_uid;
                        blend_mat.b_uid = mat.UniqueID;
                        blend_mat.textures.Add(texture);
                        // The blend amount is read from the perforation texture, indexed in the
                        // blend's own texture list.
                        blend_mat.blend = new TextureWavelengthIndependent(blend_mat.textures.IndexOf(texture));

                        mats.Add(blend_mat);
                    }
                }
            }



            return mats;
        }

        /// <summary>
        /// Returns a diffuse material for application mode 3 and a Phong material otherwise. Both
        /// get the same albedo and the same bump rules: a sum shader when both bump and pattern
        /// maps exist, else whichever one exists.
        /// </summary>
        private static IndigoMaterial ConvertStoneMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            //==== Stone base property ====
            //color
            IndigoTexture stone_color_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "stone_color");
            // The same property name is read as a texture above and as a colour here; when the
            // texture resolves, the helper uses it instead of this colour.
            Vec3f stone_color = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "stone_color", ConversionUtils.DefaultDoubleArray4dColor()));

            //pattern map
            IndigoTexture stone_pattern_map_texture =
               GetTextureFromAssetByPropertyName(ctx.mat_appearance, "stone_pattern_map");
            if (stone_pattern_map_texture != null)
            {
                // The pattern amount is halved (default 0.1 becomes 0.05), while the bump amount
                // below is passed to Lerp unhalved (default 0.1).
                double stone_pattern_map_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "stone_pattern_amount", 0.1) * 0.5;
                stone_pattern_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, stone_pattern_map_amount);
                stone_pattern_map_texture.exp = 1.0f;
            }

            //stone bump section
            int stone_bump_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "stone_bump", 0);
            IndigoTexture stone_bump_map_texture = null;
            // The bump map is looked up only when the bump mode is 4; in other modes it stays null
            // and only the pattern map can supply bump.
            if (stone_bump_mode == 4)
            {
                stone_bump_map_texture =
                    GetTextureFromAssetByPropertyName(ctx.mat_appearance, "stone_bump_map");
                if (stone_bump_map_texture != null)
                {
                    double stone_bump_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "stone_bump_amount", 0.1);
                    stone_bump_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, stone_bump_amount);
                    stone_bump_map_texture.exp = 1.0f;
                }
            }

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            //==== Advanced property ====
            int stone_application_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "stone_application", 0);
            float exponent;
            // Mode 3 and other unlisted values get 0 here, but mode 3 returns a diffuse material
            // below, so the exponent is used only by the Phong path.
            switch (stone_application_mode)
            {
                case 2: exponent = 6.0f; break;
                case 1: exponent = 2000.0f; break; // Floor
                case 0: exponent = 1000000.0f; break; //Table Top
                default: exponent = 0.0f; break;
            }

            // Mode 3 returns before any Phong material is created, so only one UID is used either
            // way.
            if (stone_application_mode == 3)
            {
                //water

                DiffuseMaterial diffuse_water_mat = new DiffuseMaterial(ctx.material_name);
                diffuse_water_mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

                diffuse_water_mat.albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref diffuse_water_mat.textures, stone_color_texture, stone_color, common_tint_enabled, common_tint);
                // The sum shader keeps both textures in its own list, so they are not added to
                // diffuse_water_mat.textures.
                if (stone_bump_map_texture != null && stone_pattern_map_texture != null)
                {
                    diffuse_water_mat.bump = AddTexturesInShader(stone_bump_map_texture, stone_pattern_map_texture);
                }
                else if (stone_bump_map_texture != null)
                {
                    diffuse_water_mat.textures.Add(stone_bump_map_texture);
                    diffuse_water_mat.bump = new TextureWavelengthIndependent(diffuse_water_mat.textures.IndexOf(stone_bump_map_texture));
                }
                else if (stone_pattern_map_texture != null)
                {
                    diffuse_water_mat.textures.Add(stone_pattern_map_texture);
                    diffuse_water_mat.bump = new TextureWavelengthIndependent(diffuse_water_mat.textures.IndexOf(stone_pattern_map_texture));
                }

                return diffuse_water_mat;
            }

            // Any application mode other than 3 gets a Phong material with the exponent chosen
            // above.
            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

            // A fixed IOR, also used by the masonry, concrete, plastic-vinyl and wood converters.
            mat.ior = 1.4f;
            mat.exponent = new ConstantWavelengthIndependent(exponent);
            mat.diffuse_albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, stone_color_texture, stone_color, common_tint_enabled, common_tint);
            if (stone_bump_map_texture != null && stone_pattern_map_texture != null)
            {
                mat.bump = AddTexturesInShader(stone_bump_map_texture, stone_pattern_map_texture);
            }
            else if (stone_bump_map_texture != null)
            {
                mat.textures.Add(stone_bump_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(stone_bump_map_texture));
            }
            else if (stone_pattern_map_texture != null)
            {
                mat.textures.Add(stone_pattern_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(stone_pattern_map_texture));
            }
            return mat;
        }

        /// <summary>
        /// Like the stone converter, but with a single pattern map as its only bump source and a
        /// different mode for the diffuse branch.
        /// </summary>
        private static IndigoMaterial ConvertMasonryMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            //==== Masonry base property ====
            //color
            IndigoTexture masonry_color_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "masonrycmu_color");
            Vec3f masonry_color = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "masonrycmu_color", ConversionUtils.DefaultDoubleArray4dColor()));

            //pattern map
            IndigoTexture masonry_pattern_map_texture =
               GetTextureFromAssetByPropertyName(ctx.mat_appearance, "masonrycmu_pattern_map");
            if (masonry_pattern_map_texture != null)
            {
                // The default height 0.2 is halved to 0.1 before interpolation.
                double masonry_pattern_map_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "masonrycmu_pattern_height", 0.2) * 0.5;
                masonry_pattern_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, masonry_pattern_map_amount);
                masonry_pattern_map_texture.exp = 1.0f;
            }

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            //==== Advanced property ====
            int masonry_application_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "masonrycmu_application", 0);
            // Mode 0 gives 8, mode 1 gives 120, and every other value gives 0; mode 2 returns a
            // diffuse material below, so its 0 is never used.
            float exponent = masonry_application_mode == 0 ? 8 : masonry_application_mode == 1 ? 120 : 0;

            // Mode 2 returns a diffuse material with no exponent; the pattern map is still used as
            // bump.
            if (masonry_application_mode == 2) // Water
            {
                DiffuseMaterial diffuse_water_mat = new DiffuseMaterial(ctx.material_name);
                diffuse_water_mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

                diffuse_water_mat.albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref diffuse_water_mat.textures, masonry_color_texture, masonry_color, common_tint_enabled, common_tint);
                if (masonry_pattern_map_texture != null)
                {
                    diffuse_water_mat.textures.Add(masonry_pattern_map_texture);
                    diffuse_water_mat.bump = new TextureWavelengthIndependent(diffuse_water_mat.textures.IndexOf(masonry_pattern_map_texture));
                }

                return diffuse_water_mat;
            }
            // Every other application mode gets a Phong material with the exponent above.
            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
            mat.ior = 1.4f;

            mat.exponent = new ConstantWavelengthIndependent(exponent);
            mat.diffuse_albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, masonry_color_texture, masonry_color, common_tint_enabled, common_tint);
            if (masonry_pattern_map_texture != null)
            {
                mat.textures.Add(masonry_pattern_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(masonry_pattern_map_texture));
            }
            return mat;
        }

        /// <summary>
        /// Builds a single Phong material. The bump texture is added to its list before the albedo,
        /// so an untinted, unweathered albedo texture gets index 1 when a bump map is present and
        /// index 0 when none is.
        /// </summary>
        private static IndigoMaterial ConvertConcreteMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            //==== Concrete base property ====
            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

            mat.ior = 1.4f;

            //color
            IndigoTexture concrete_color_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "concrete_color");
            Vec3f concrete_color = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "concrete_color", ConversionUtils.DefaultDoubleArray4dColor()));

            //bump map
            IndigoTexture concrete_bump_map_texture =
                GetTextureFromAssetByPropertyName(ctx.mat_appearance, "concrete_bump_map");
            if (concrete_bump_map_texture != null)
            {
                // The default amount 0.2 is halved to 0.1 before interpolation.
                double concrete_bump_map_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "concrete_bump_amount", 0.2) * 0.5;
                concrete_bump_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, concrete_bump_map_amount);
                concrete_bump_map_texture.exp = 1.0f;
                mat.textures.Add(concrete_bump_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(concrete_bump_map_texture));
            }

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            //==== Advanced property ====
            int concrete_sealant = AssetUtils.getIntAssetByName(ctx.mat_appearance, "concrete_sealant", 0);
            float exponent;
            // Sealant 1 gives 120, sealant 0 gives 8, and any other value gives 650.
            switch (concrete_sealant)
            {
                case 1: exponent = 120.0f; break;
                case 0: exponent = 8.0f; break;
                default: exponent = 650.0f; break;
            }
            mat.exponent = new ConstantWavelengthIndependent(exponent);

            //==== Weathering section property ====
            int concrete_brightmode_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "concrete_brightmode", 0);
            // The weathering map is looked up whatever the mode, but the weathering helper uses it
            // only when the mode is neither 0 nor 1.
            IndigoTexture concrete_bm_map = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "concrete_bm_map");
            mat.diffuse_albedo = ConvertAlbedoTextureWithWeatheringAndCommonTint(ref mat.textures, concrete_color_texture, concrete_color,
                concrete_brightmode_mode, concrete_bm_map,
                common_tint_enabled, common_tint);

            return mat;
        }

        /// <summary>
        /// Reads a pattern map and a bump map and combines them as the stone converter does; one
        /// Phong material is returned.
        /// </summary>
        private static IndigoMaterial ConvertPlasticVinylMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            //==== Plastic vinyl base property ====
            //color
            IndigoTexture plasticvinyl_color_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "plasticvinyl_color");
            Vec3f plasticvinyl_color = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "plasticvinyl_color", ConversionUtils.DefaultDoubleArray4dColor()));

            //pattern map
            IndigoTexture plasticvinyl_pattern_map_texture =
               GetTextureFromAssetByPropertyName(ctx.mat_appearance, "plasticvinyl_pattern_map");
            if (plasticvinyl_pattern_map_texture != null)
            {
                // The pattern amount is halved (default 0.1 becomes 0.05), while the bump amount
                // below is not.
                double plasticvinyl_pattern_map_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "plasticvinyl_pattern_amount", 0.1) * 0.5;
                plasticvinyl_pattern_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, plasticvinyl_pattern_map_amount);
                plasticvinyl_pattern_map_texture.exp = 1.0f;
            }

            //bump map
            IndigoTexture plasticvinyl_bump_map_texture =
                GetTextureFromAssetByPropertyName(ctx.mat_appearance, "plasticvinyl_bump_map");
            if (plasticvinyl_bump_map_texture != null)
            {
                double plasticvinyl_bump_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "plasticvinyl_bump_amount", 0.1);
                plasticvinyl_bump_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, plasticvinyl_bump_amount);
                plasticvinyl_bump_map_texture.exp = 1.0f;
            }

            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

            mat.ior = 1.4f;

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            //==== Advanced property ====
            int plasticvinyl_application_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "plasticvinyl_application", 0);
            float exponent;
            // Application 1 gives 180, 0 gives 10000, and other values give 10.
            switch (plasticvinyl_application_mode)
            {
                case 1: exponent = 180.0f; break;
                case 0: exponent = 10000.0f; break;
                default: exponent = 10.0f; break;
            }
            mat.exponent = new ConstantWavelengthIndependent(exponent);

            mat.diffuse_albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, plasticvinyl_color_texture, plasticvinyl_color, common_tint_enabled, common_tint);
            // With both maps the sum shader holds the textures itself, so neither is added to
            // mat.textures.
            if (plasticvinyl_bump_map_texture != null && plasticvinyl_pattern_map_texture != null)
            {
                mat.bump = AddTexturesInShader(plasticvinyl_bump_map_texture, plasticvinyl_pattern_map_texture);
            }
            else if (plasticvinyl_bump_map_texture != null)
            {
                mat.textures.Add(plasticvinyl_bump_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(plasticvinyl_bump_map_texture));
            }
            else if (plasticvinyl_pattern_map_texture != null)
            {
                mat.textures.Add(plasticvinyl_pattern_map_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(plasticvinyl_pattern_map_texture));
            }
            return mat;
        }

        /// <summary>
        /// Returns the base material first. A transparency blend, when needed, is appended second
        /// and points back at the base through mats[0].
        /// </summary>
        private static List<IndigoMaterial> ConvertGenericMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            List<IndigoMaterial> mats = new List<IndigoMaterial>();

            //==== Diffuse base property ====
            //diffuse texture
            IndigoTexture diffuse_albedo_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "generic_diffuse");

            //bump map
            IndigoTexture bump_map_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "generic_bump_map");
            if (bump_map_texture != null)
            {
                // The generic bump amount is passed to Lerp unhalved; the default 0.1 is used
                // directly.
                double bump_map_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "generic_bump_amount", 0.1);
                bump_map_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, bump_map_amount);
                bump_map_texture.exp = 1.0f;
            }

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);
            //get diffuse colour
            Vec3f albedo_col = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "generic_diffuse", ConversionUtils.DefaultDoubleArray4dColor()));

            //==== shine section property ====
            double glossiness = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "generic_glossiness", 0.0);
            bool is_metal = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "generic_is_metal", false);

            //==== Reflective section property ====
            double reflectivity_at_0 = 0.5 * (AssetUtils.getScalarAssetByName(ctx.mat_appearance, "generic_reflectivity_at_0deg", 0.0) +
                        AssetUtils.getScalarAssetByName(ctx.mat_appearance, "generic_reflectivity_at_90deg", 0.0));

            // Determine whether the reflectivity makes this material specular or diffuse.

            // Write IndigoPhongMaterial
            if ((reflectivity_at_0 > 0.0) && (glossiness > 0.0))
            {
                //write phong material
                PhongMaterial mat = new PhongMaterial(ctx.material_name);
                mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
                // The IOR grows with the averaged reflectivity r as 1 + 1.5r; r = 0.4 gives 1.6.
                mat.ior = (float)(1.0 + reflectivity_at_0 * 1.5);
                // For example, glossiness 0.5 gives exponent 126 via exponentForGlossiness.
                mat.exponent = new ConstantWavelengthIndependent((float)exponentForGlossiness(glossiness));
                // For metals the colour or texture drives the specular reflectance and
                // diffuse_albedo is left unset; otherwise it drives the diffuse albedo.
                if (is_metal)
                {
                    mat.spec_ref = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, diffuse_albedo_texture, albedo_col, common_tint_enabled, common_tint);
                }
                else
                {
                    mat.diffuse_albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, diffuse_albedo_texture, albedo_col, common_tint_enabled, common_tint);
                }

                //bump section
                if (bump_map_texture != null)
                {
                    // The bump texture is added after the albedo, so it follows any albedo texture
                    // the helper added to the list.
                    mat.textures.Add(bump_map_texture);
                    mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(bump_map_texture));
                }
                mats.Add(mat);
            }
            else
            {
                // write diffuse material
                DiffuseMaterial mat = new DiffuseMaterial(ctx.material_name);
                mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
                mat.albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, diffuse_albedo_texture, albedo_col, common_tint_enabled, common_tint);
                if (bump_map_texture != null)
                {
                    mat.textures.Add(bump_map_texture);
                    mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(bump_map_texture));
                }

                mats.Add(mat);
            }

            //==== Transparency section property ====
            double transparency_index = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "generic_transparency", 0.0);
            // Only a positive transparency adds the blend; zero or a missing value returns the
            // base material alone.
            if (transparency_index > 0.0)
            {
                //write transparent blend material, blended with nothing
                BlendMaterial blend_mat = new BlendMaterial(ctx.material_name + " Blend");
                blend_mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
                // The base is side a and the null material is side b, with a constant blend equal
                // to the transparency, for example 0.3.
                blend_mat.a_uid = mats[0].UniqueID;
                blend_mat.b_uid = ctx.null_mat_uid;
                blend_mat.blend = new ConstantWavelengthIndependent((float)transparency_index);
                mats.Add(blend_mat);
            }
            return mats;
        }

        /// <summary>
        /// Builds one Phong material: a tinted albedo from the hardwood colour, an optional
        /// imperfection bump, and an exponent from the finish mode.
        /// </summary>
        private static IndigoMaterial ConvertWoodMaterial(ref UIDCounter uid_counter, MaterialConverterContext ctx)
        {
            //==== Wood base property ====
            IndigoTexture diffuse_wood_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "hardwood_color");
            Vec3f diffuse_wood_color = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "hardwood_color", ConversionUtils.DefaultDoubleArray4dColor()));

            // Imperfection texture
            int imperfections_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "hardwood_imperfections", 0);

            // Common
            Vec3f common_tint = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "common_Tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool common_tint_enabled = AssetUtils.getBooleanAssetByName(ctx.mat_appearance, "common_Tint_toggle", false);

            // Color tint
            Vec3f tint_colour = new Vec3f(AssetUtils.getDoubleArray4dAssetByName(ctx.mat_appearance, "hardwood_tint_color", ConversionUtils.DefaultDoubleArray4dColor()));
            bool tint_enabled = AssetUtils.getIntAssetByName(ctx.mat_appearance, "hardwood_tint_enabled", 0) == 1;

            //==== Advanced property ====
            int exponent_mode = AssetUtils.getIntAssetByName(ctx.mat_appearance, "hardwood_finish", 0);
            float exponent;
            // Finish 2 gives 15, 1 gives 1000, 0 gives 10000, and any other value gives 5.
            switch (exponent_mode)
            {
                case 2: exponent = 15.0f; break;
                case 1: exponent = 1000.0f; break;
                case 0: exponent = 10000.0f; break;
                default: exponent = 5.0f; break;
            }

            // write phong material
            PhongMaterial mat = new PhongMaterial(ctx.material_name);
            mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
            mat.ior = 1.4f;
            // Only the common tint is applied to the wood albedo here.
            mat.diffuse_albedo = ConvertAlbedoTextureOrColourWithCommonTint(ref mat.textures, diffuse_wood_texture, diffuse_wood_color, common_tint_enabled, common_tint);

            IndigoTexture imperfections_texture = null;

            // Looking up hardwood_color again creates a separate texture object, so the b and exp
            // set below do not change the albedo texture.
            if (imperfections_mode == 1)
                imperfections_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "hardwood_color");
            else if (imperfections_mode == 2)
                imperfections_texture = GetTextureFromAssetByPropertyName(ctx.mat_appearance, "hardwood_imperfections_shader");

            if (imperfections_texture != null)
            {
                // The amount is divided by 10, so the default 1.0 becomes 0.1 before
                // interpolation.
                double imperfections_texture_amount = AssetUtils.getScalarAssetByName(ctx.mat_appearance, "hardwood_imperfections_amount", 1.0) / 10.0;
                imperfections_texture.b = (float)MathUtil.Lerp(MinBumpAmount, MaxBumpAmount, imperfections_texture_amount);
                imperfections_texture.exp = 1.0f;
                mat.textures.Add(imperfections_texture);
                mat.bump = new TextureWavelengthIndependent(mat.textures.IndexOf(imperfections_texture));
            }

            // Set last, but the exponent does not depend on the texture steps above, so its
            // position does not matter.
            mat.exponent = new ConstantWavelengthIndependent(exponent);

            return mat;
        }

        /// <summary>
        /// Tries each listed property in order and returns the first texture that resolves to a
        /// file; returns null when none does.
        /// </summary>
        public static IndigoTexture GetAlbedoTextureFromAsset(Autodesk.Revit.Utility.Asset mat_appearance)
        {
            IndigoTexture diffuse_albedo_texture = null;

            string[] albedo_texture_names = new string[] { "generic_diffuse", "hardwood_color", "masonrycmu_color", "stone_color", "concrete_color" };

            // The order sets priority: a generic diffuse bitmap wins over a hardwood one, and so
            // on down the list.
            foreach (string albedo_texture_name in albedo_texture_names)
            {
                diffuse_albedo_texture = GetTextureFromAssetByPropertyName(mat_appearance, albedo_texture_name);
                if (diffuse_albedo_texture != null)
                    return diffuse_albedo_texture;
            }
            return null;
        }

        /// <summary>
        /// Tries the listed bump and pattern properties in order and keeps the first that resolves.
        /// It then sets a fixed b of 0.003 and exp 1.0 instead of reading any amount from the
        /// asset.
        /// </summary>
        public static IndigoTexture GetBumpTextureFromAsset(Autodesk.Revit.Utility.Asset mat_appearance)
        {
            IndigoTexture bump_texture = null;

            string[] bump_texture_names = new string[] { "generic_bump_map", "solidglass_bump_map", "ceramic_bump_map", "concrete_bump_map", "plasticvinyl_bump_map", "stone_bump_map", "masonrycmu_pattern_map" };

            foreach (string bump_texture_name in bump_texture_names)
            {
                bump_texture = GetTextureFromAssetByPropertyName(mat_appearance, bump_texture_name);
                if (bump_texture != null)
                    break;
            }

            if (bump_texture != null)
            {
                bump_texture.b = 0.003f;
                bump_texture.exp = 1.0f;
                return bump_texture;
            }

            return null;
        }
        /// <summary>
        /// Reads the named property as a set of properties, takes its first entry as the bitmap
        /// sub-asset, and checks the bitmap's file name. It then builds a UV transform from the
        /// real-world scale, offset and rotation and resolves the file on disk. Each failed step
        /// returns null.
        /// </summary>
        public static IndigoTexture GetTextureFromAssetByPropertyName(Autodesk.Revit.Utility.Asset mat_appearance, string asset_name)
        {
            // If the named property is not itself a property set, the as-cast below gives null and
            // the method returns null.
            Autodesk.Revit.Utility.AssetProperty asset_property = ((Autodesk.Revit.Utility.AssetProperties)mat_appearance)[asset_name];
            Autodesk.Revit.Utility.AssetProperties asset_properties = asset_property as Autodesk.Revit.Utility.AssetProperties;
            // Only the first entry of a non-empty set is examined; further entries are ignored.
            if (asset_properties != null && asset_properties.Size > 0)
            {
                Autodesk.Revit.Utility.AssetProperty asset_property2 = asset_properties[0];

                if (asset_property2 != null)
                {
                    Autodesk.Revit.Utility.AssetProperties asset_properties2 = asset_property2 as Autodesk.Revit.Utility.AssetProperties;
                    if (asset_properties2 != null)
                    {
                        string texture_filename = AssetUtils.getStringAssetByName(asset_properties2, "unifiedbitmap_Bitmap", "");
                        // The empty default fails the extension check, so a bitmap without a file
                        // name yields null.
                        if (!IsTextureFile(texture_filename))
                        {
                            return null;
                        }

                        // The unit type is reset to decimal feet before each distance read because
                        // the call takes it by ref and may change it.
                        DisplayUnitType unitType = DisplayUnitType.DUT_DECIMAL_FEET;
                        // Scales default to 1.0, so a missing value gives a factor of 1 in the
                        // matrix below.
                        double real_world_scale_x = AssetUtils.getDistanceAssetByName(asset_properties2, "texture_RealWorldScaleX", 1.0, ref unitType);
                        unitType = DisplayUnitType.DUT_DECIMAL_FEET;
                        double real_world_scale_y = AssetUtils.getDistanceAssetByName(asset_properties2, "texture_RealWorldScaleY", 1.0, ref unitType);

                        double u_scale = AssetUtils.getScalarAssetByName(asset_properties2, "texture_UScale", 1.0);
                        double v_scale = AssetUtils.getScalarAssetByName(asset_properties2, "texture_VScale", 1.0);
                        double uv_scale = AssetUtils.getScalarAssetByName(asset_properties2, "texture_UVScale", 1.0);

                        unitType = DisplayUnitType.DUT_DECIMAL_FEET;
                        // Offsets also default to 1.0 when the property is missing.
                        double real_world_offset_x = AssetUtils.getDistanceAssetByName(asset_properties2, "texture_RealWorldOffsetX", 1.0, ref unitType);
                        unitType = DisplayUnitType.DUT_DECIMAL_FEET;
                        double real_world_offset_y = AssetUtils.getDistanceAssetByName(asset_properties2, "texture_RealWorldOffsetY", 1.0, ref unitType);
                        double u_offset = AssetUtils.getScalarAssetByName(asset_properties2, "texture_UOffset", 0.0);
                        double v_offset = AssetUtils.getScalarAssetByName(asset_properties2, "texture_VOffset", 0.0);
                        // The rotation is stored in degrees and converted to radians for the trig
                        // calls below.
                        double w_angle = MathUtil.DegToRad(AssetUtils.getScalarAssetByName(asset_properties2, "texture_WAngle", 0.0));

                        //write texture projection matrix: ( scale * rotation )
                        // Transforms a unit X-Y square into the scaled, rotated texture parallelogram.
                        Torratro.Revit.IndigoExporter.IndigoMath.Matrix2f uv_scale_matrix =
                            new Torratro.Revit.IndigoExporter.IndigoMath.Matrix2f(1.0f / (float)real_world_scale_x, 0.0f,
                                             0.0f, 1.0f / (float)real_world_scale_y);

                        // Rotates by the negated angle; at angle 0 this is the identity matrix.
                        Torratro.Revit.IndigoExporter.IndigoMath.Matrix2f uv_rotation_matrix =
                            new Torratro.Revit.IndigoExporter.IndigoMath.Matrix2f((float)Math.Cos(-w_angle), (float)Math.Sin(-w_angle),
                                             (float)-Math.Sin(-w_angle), (float)Math.Cos(-w_angle));



                        // The scale matrix multiplied by the rotation matrix, so the scale applies
                        // after the rotation. For example, scales of 2 and 4 with angle 0 give
                        // diagonal entries 0.5 and 0.25.
                        Torratro.Revit.IndigoExporter.IndigoMath.Matrix2f uv =
                            uv_scale_matrix * uv_rotation_matrix;


                        // The negated real-world offset is passed through the same matrix; with
                        // scales 2 and 4, angle 0 and offsets 1 and 1, the translation is (−0.5,
                        // −0.25).
                        Vec2f translation = uv * new Vec2f((float)-real_world_offset_x, (float)-real_world_offset_y);

                        string tex_path;
                        // GetTexturePath throws when no file is found; catching it here turns a
                        // missing file into a null texture, and callers then fall back to a
                        // colour.
                        try
                        {
                            tex_path = GetTexturePath(texture_filename);
                        }
                        catch (Exception)
                        {
                            // No texture path.
                            return null;
                        }

                        // Callers that use the texture as bump set b and exp on the returned
                        // object afterwards.
                        return new IndigoTexture(tex_path, 2.2f, 0.0f, 1.0f, 0.0f,
                            new UVTexCoordGeneration(uv, translation));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a bitmap reference into an existing file path or throws. It first picks the best
        /// segment of a '|'-separated list. A rooted path is then checked as is. A relative path is
        /// looked for under the shared Autodesk texture folder, in the library directory it names
        /// or, if it names none, in the 3, 2 and 1 directories in that order.
        /// </summary>
        public static string GetTexturePath(string filename)
        {
            // If Revit is using linked textures, it prepends the texture name with the linked texture path files
            // The files are given as WindowsImageLibraryPath;FileImageLibraryPath;UserImageLibraryPath where each one is a Revit 2019, Revit 2018, etc., directory of textures
            // There is a user setting for whether to use this path or a separate location, but based on the limited access to the setting in the Revit API we cannot access it
            // Therefore we will find the highest Revit version value and search the textures from there
            if (filename.Contains("|"))
            {
                // Each '|'-separated segment is checked for the "1\Mats", "2\Mats" and "3\Mats"
                // markers, with either slash.
                string[] paths = filename.Split('|');
                // rev holds the highest marker seen so far and path its segment index; −1 means no
                // segment had a marker.
                int rev = 0;
                int path = -1;
                for (int i = 0; i < paths.Length; i++)
                {
                    // The strict comparisons keep the first segment of each rank. For example,
                    // "a\1\Mats\x.jpg|b\3\Mats\x.jpg" first sets rev to 1 at index 0, then to 3 at
                    // index 1, so the second segment is chosen.
                    if (paths[i].Contains(@"1\Mats") || paths[i].Contains(@"1/Mats"))
                    {
                        if (1 > rev)
                        {
                            rev = 1;
                            path = i;
                        }
                    }

                    if (paths[i].Contains(@"2\Mats") || paths[i].Contains(@"2/Mats"))
                    {
                        if (2 > rev)
                        {
                            rev = 2;
                            path = i;
                        }
                    }

                    if (paths[i].Contains(@"3\Mats") || paths[i].Contains(@"3/Mats"))
                    {
                        if (3 > rev)
                        {
                            rev = 3;
                            path = i;
                        }
                    }
                }

                // If no segment has a marker, filename keeps the whole '|'-joined string and is
                // checked as a single path below.
                if (path != -1)
                {
                    filename = paths[path];
                }
            }

            // A rooted path is only checked for existence; no library directory is tried for it.
            if (System.IO.Path.IsPathRooted(filename))
            {
                if (System.IO.File.Exists(filename))
                {
                    return filename;
                }
                else
                    throw new Exception("No valid texture path found.");
            }
            else
            {
                // The base directory is built from the 32-bit Common Program Files folder;
                // relative names are appended to it.
                string common_program_files_path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86) + @"\Autodesk Shared\Materials\Textures\";

                // If path already includes the Revit version year directory we'll use that otherwise we check the most recent known Revit install since if the textures exist we'll have access to find the newest version
                if (filename.Contains(@"1\Mats") || filename.Contains(@"1/Mats") || filename.Contains(@"2\Mats") || filename.Contains(@"2/Mats") || filename.Contains(@"3\Mats") || filename.Contains(@"3/Mats"))
                {
                    string texture_path = common_program_files_path + filename;
                    if (System.IO.File.Exists(texture_path))
                    {
                        return texture_path;
                    }
                    else
                        throw new Exception("No valid texture path found.");
                }

                // Without a marker, the 3, 2 and 1 directories are tried in that order; for
                // example "wood.png" first becomes "...\Textures\3\Mats\wood.png".
                string revit_2019_texture_path = common_program_files_path + @"3\Mats\" + filename;
                if (System.IO.File.Exists(revit_2019_texture_path))
                {
                    return revit_2019_texture_path;
                }

                string revit_2018_texture_path = common_program_files_path + @"2\Mats\" + filename;
                if (System.IO.File.Exists(revit_2018_texture_path))
                {
                    return revit_2018_texture_path;
                }

                string revit_2017_texture_path = common_program_files_path + @"1\Mats\" + filename;
                if (System.IO.File.Exists(revit_2017_texture_path))
                {
                    return revit_2017_texture_path;
                }
                else
                    throw new Exception("No valid texture path found.");
            }
        }

        /// <summary>
        /// Accepts only the six listed lower-case extensions. EndsWith(string) is case-sensitive,
        /// so "tile.JPG" returns false, and an empty name also returns false.
        /// </summary>
        public static bool IsTextureFile(string filename)
        {
            if (filename.EndsWith(".jpg"))
            {
                return true;
            }
            if (filename.EndsWith(".png"))
            {
                return true;
            }
            if (filename.EndsWith(".gif"))
            {
                return true;
            }
            if (filename.EndsWith(".exr"))
            {
                return true;
            }
            if (filename.EndsWith(".tga"))
            {
                return true;
            }
            if (filename.EndsWith(".hdr"))
            {
                return true;
            }
            return false;
        }
    }
}
