/*
 * Defines the material model edited in the add-in and converts it into renderer scene XML.
 * RevigoMaterial holds the shared parameters and their defaults. Each subclass's GetIndigoXML
 * builds renderer material objects from those parameters, attaches optional albedo and bump
 * textures scaled from feet to metres, and returns their XML. When Translucency is above zero,
 * matte and glossy materials become three nodes: the base material, a diffuse transmitter and a
 * blend of the two, with the blend taking the material's own UniqueID. The UIDCounter is passed by
 * ref because those extra nodes draw fresh UIDs from it.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;


using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Databases;
using System.Drawing;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    #region Revigo Texture

    /// <summary>
    /// A texture reference stored with a material. It holds a file path, three coefficients a, b
    /// and c that are handed unchanged to IndigoTexture, and a sample width and aspect ratio that
    /// set the UV scale.
    /// </summary>
    [Serializable]
    public class RevigoTexture
    {
        public string filename;
        public float a;
        public float b;
        public float c;
        public float aspectRatio;
        public float sampleWidth;

        public RevigoTexture()
        {
            // Defaults are a 0, b 1, c 0, and a square sample of width 1.
            a = 0.0f;
            b = 1.0f;
            c = 0.0f;
            sampleWidth = 1.0f;
            aspectRatio = 1.0f;
        }

        /// <summary>
        /// Valid only when a non-empty filename names a file that exists at call time. If the file
        /// has moved, GetIndigoXML falls back to Color for albedo and simply leaves out the bump.
        /// </summary>
        public bool IsValid()
        {
            if (!string.IsNullOrEmpty(filename))
            {
                if (System.IO.File.Exists(filename))
                {
                    return true;
                }

            }
            return false;
        }

    }
    #endregion

    #region Revigo Material Item
    /// <summary>
    /// Pairs a Revit material with its Revigo settings; ToString returns the Revit material's name.
    /// </summary>
    public class RevigoMaterialItem
    {
        public Autodesk.Revit.DB.Material revitMat;
        public RevigoMaterial revigoMat;
        public RevigoMaterialItem(Autodesk.Revit.DB.Material mat_, RevigoMaterial revigoMat_)
        {
            revitMat = mat_;
            revigoMat = revigoMat_;
        }
        public override string  ToString()
        {
            return revitMat.Name;
        }
    }
#endregion

    #region Revigo Material
    [Serializable]
    public abstract class RevigoMaterial : IHasSceneNodeUID
    {

        /// <summary>
        /// Sigma and UseTexture keep their type defaults, 0 and false, so a freshly built matte
        /// material is written as a plain diffuse material in its 0.8 grey colour.
        /// </summary>
        public RevigoMaterial()
        { 
            this.Albedo = null;
            this.Bump = null;
            this.Displacement = null;
            this.Emission = null;
            this.IOR = 1.52f;
            this.Exponent = 10.0f;
            this.Translucency = 0.0f;

            this.Color = new Vec3f(0.8f, 0.8f, 0.8f);
            this.AbsorptionColor = new Vec3f(0.0f, 0.0f, 0.0f);

            this.GlossyTransparent = false;
            this.ArchitecturalGlass = true;
            this.NkName = "al.nk";

            this.ExternalMaterialSampleWidth = 1.0f;
            this.ExternalMaterialAspectRatio = 1.333f;
        }

        public string GetName()
        {
            return this.Name;
        }
        public abstract RevigoMaterialType GetMatType();

        /// <summary>
        /// Maps Exponent 0..100 onto the Phong exponent by interpolating the reciprocal between
        /// 1/1000000 and 1/8, weighted by (Exponent/100)^4. For example, 0 gives 1000000, 100 gives
        /// 8, and the default 10 gives 1/(1e-6 + 1e-4*0.124999), about 74074. A larger Exponent
        /// therefore yields a smaller renderer exponent.
        /// </summary>
        public float IndigoExponent()
        {
            double exp = (this.Exponent / 100.0);
            double power = Math.Pow(exp, 4);
            double lowExp = 8.0;
            double highExp = 1000000.0;
            double actual = 1.0 / (((1.0 / highExp) + (power * ((1.0 / lowExp) - (1.0 / highExp)))));
            return (float)actual;
        }

        /// <summary>
        /// Sigma is stored as 0..100 and written as a fraction, so 25 becomes 0.25.
        /// </summary>
        public float IndigoSigma()
        {
            return (this.Sigma / 100.0f);
        }

        /// <summary>
        /// Bump must be non-null, and every shown caller checks Bump.IsValid first. u is scaled by
        /// FeetToMeters/sampleWidth and v by that value times aspectRatio, so sampleWidth 2 with
        /// aspectRatio 1.5 gives 0.5 and 0.75 times FeetToMeters. The offset is zero, and the
        /// texture gets 1.0 where albedo textures get 2.2.
        /// </summary>
        public IndigoTexture GetBumpTexture()
        {
            float sampleRatio = 1 / this.Bump.sampleWidth;
            IndigoTexture indigoBumpTexture = new IndigoTexture(this.Bump.filename,
                1.0f,
                this.Bump.a,
                this.Bump.b,
                this.Bump.c,
                new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                    0, sampleRatio * this.Bump.aspectRatio  * (float)RevigoConstants.FeetToMeters),
                                        new Vec2f(0.0f)));
            return indigoBumpTexture;
        }
        /// <summary>
        /// Returns the XML for this material, which may be several nodes, and may take UIDs from
        /// uidCounter.
        /// </summary>
        public abstract string GetIndigoXML( ref UIDCounter uidCounter);

        public string Name
        {
            get;
            set;
        }

        public float IOR
        {
            get;
            set;
        }

        public float Exponent
        {
            get;
            set;
        }

        public float Translucency
        {
            get;
            set;
        }

        public bool GlossyTransparent
        {
            get;
            set;
        }

        public bool UseTexture
        {
            get;
            set;
        }

        public string NkName
        {
            get;
            set;
        }

        public Vec3f Color
        {
            get;
            set;
        }

        public Vec3f AbsorptionColor
        {
            get;
            set;
        }

        public RevigoTexture Albedo
        {
            get;
            set;
        }

        public RevigoTexture Bump
        {
            get;
            set;
        }

        public RevigoTexture Displacement
        {
            get;
            set;
        }

        public RevigoTexture Emission
        {
            get;
            set;
        }

        public float Sigma
        {
            get;
            set;
        }


        public string ExternalMaterialPath
        {
            get;
            set;
        }

        public string ExternalMaterialRootName
        {
            get;
            set;
        }

        public float ExternalMaterialSampleWidth
        {
            get;
            set;
        }

        public Bitmap PreviewImageBitmap
        {
            get;
            set;
        }

        public Boolean ArchitecturalGlass
        {
            get;
            set;
        }

        public float ExternalMaterialAspectRatio
        {
            get;
            set;
        }



        #region Refactored variables
        /// <summary>
        /// This is the UID that scene references use for the material; for a translucent matte or
        /// glossy material it is put on the blend node.
        /// </summary>
        public SceneNodeUID UniqueID { get; set; }

        #endregion

        /// <summary>
        /// Scatter is copied onto whichever node receives UniqueID, which is the blend when the
        /// material is translucent, never the sub-materials.
        /// </summary>
        public Scatter Scatter { get; set; }
    }

    #endregion


    [Serializable]
    public class RevigoMatteMaterial : RevigoMaterial
    {
        public override RevigoMaterialType GetMatType()
        {
            return RevigoMaterialType.Matte;
        }

        public override string GetIndigoXML(ref UIDCounter uidCounter)
        {
            // This is an index into the current material's textures list. Each Add is followed by
            // an increment, so the texture reference points at the texture just added: albedo at 0
            // and bump at 1, or bump at 0 when there is no albedo texture.
            int textureCounter = 0;

            String currentMatName;

            // A translucent material renames its base node so the plain Name goes to the blend
            // node.
            if (this.Translucency > 0.0f)
            {
                currentMatName = Name + "_blend_";
            }
            else
            {
                currentMatName = Name;
            }
            IndigoMaterial currentMaterial = null;

            // A Sigma above zero selects an Oren-Nayar material with that roughness; zero or below
            // writes a plain DiffuseMaterial.
            if (this.Sigma > 0.0f)
            {
                // Create Oren Nayar material
                OrenNayarMaterial mat = new OrenNayarMaterial(currentMatName);

                if (this.UseTexture)
                {
                    if (Albedo != null && Albedo.IsValid())
                    {
                        // The albedo UV scale uses the same formula as GetBumpTexture, but with
                        // the albedo texture's own sampleWidth and aspectRatio.
                        float sampleRatio = 1 / this.Albedo.sampleWidth;
                        mat.textures.Add(new IndigoTexture(Albedo.filename,
                            2.2f,
                            Albedo.a,
                            Albedo.b,
                            Albedo.c,
                            new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                               0, sampleRatio * this.Albedo.aspectRatio  * (float)RevigoConstants.FeetToMeters),
                                                                                                               new Vec2f(0.0f))));
                        mat.albedo = new TextureWavelengthDependent(textureCounter);
                        textureCounter++;
                    }
                    else
                    {
                        // Texture doesn't exist -> fall back on color
                        mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                    }
                }
                else
                {
                    // Use Diffuse Color
                    mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                }
                // Roughness is given as the 0..1 fraction returned by IndigoSigma.
                mat.sigma = new ConstantWavelengthIndependent(this.IndigoSigma());
                if (this.Bump != null && Bump.IsValid())
                {
                    mat.textures.Add(GetBumpTexture());
                    mat.bump = new TextureWavelengthIndependent(textureCounter);
                    textureCounter++;
                }
                currentMaterial = mat;
            }
            else
            {
                // Create Diffuse material
                DiffuseMaterial mat = new DiffuseMaterial(currentMatName);

                if (this.UseTexture)
                {

                    if (Albedo != null && Albedo.IsValid())
                    {
                        float sampleRatio = 1 / this.Albedo.sampleWidth;
                        mat.textures.Add(new IndigoTexture(Albedo.filename,
                            2.2f,
                            Albedo.a,
                            Albedo.b,
                            Albedo.c,
                            new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                               0, sampleRatio * this.Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
                                                                                                               new Vec2f(0.0f))));
                        mat.albedo = new TextureWavelengthDependent(textureCounter);
                        textureCounter++;
                    }
                    else
                    {
                        // Use Diffuse Color
                        mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                    }
                }
                else
                {
                    // Use Diffuse Color
                    mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                }

                if (this.Bump != null && Bump.IsValid())
                {
                    mat.textures.Add(GetBumpTexture());
                    mat.bump = new TextureWavelengthIndependent(textureCounter);
                    textureCounter++;
                }
                currentMaterial = mat;
            }

            // Create blend material (if necessary)
            if (this.Translucency > 0.0f)
            {
                // The transmitter has its own textures list, so its indices restart at 0.
                textureCounter = 0;

                DiffuseTransmitterMaterial diffTrans = new DiffuseTransmitterMaterial(this.Name + "_diffuse_trans_");

                {

                    // The transmitter's albedo texture is passed 1.0 instead of 2.2, while its
                    // colour fallback keeps 2.2.
                    if (this.UseTexture && Albedo != null && Albedo.IsValid())
                    {
                        float sampleRatio = 1 / this.Albedo.sampleWidth;
                        diffTrans.textures.Add(new IndigoTexture(Albedo.filename,
                            1.0f,
                            Albedo.a,
                            Albedo.b,
                            Albedo.c,
                            new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                               0, sampleRatio * this.Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
                                                                                                               new Vec2f(0.0f))));
                        diffTrans.albedo = new TextureWavelengthDependent(textureCounter);
                        textureCounter++;
                    }

                    else
                    {
                        // Texture doesn't exist -> fall back on color
                        diffTrans.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                    }
                }

                if (this.Bump != null && Bump.IsValid())
                {
                    diffTrans.textures.Add(GetBumpTexture());
                    diffTrans.bump = new TextureWavelengthIndependent(textureCounter);
                    textureCounter++;
                }
                // Create blend material
                BlendMaterial blend = new BlendMaterial(this.Name);
                // Translucency 0..100 becomes the blend weight, so 30 gives 0.3.
                blend.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

                // The sub-materials take fresh UIDs in a fixed order, base first and then
                // transmitter, and the blend reuses this material's UniqueID so references to the
                // material land on the blend.
                currentMaterial.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
                diffTrans.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
                blend.a_uid = currentMaterial.UniqueID;
                blend.b_uid = diffTrans.UniqueID;
                blend.UniqueID = this.UniqueID;
                blend.Scatter = this.Scatter;

                // The sub-materials are written before the blend that names them by UID.
                return currentMaterial.XML() + diffTrans.XML() + blend.XML();
            }

            // In the non-translucent case the single node takes this material's UID and Scatter
            // directly, and the counter is left untouched.
            currentMaterial.UniqueID = this.UniqueID;
            currentMaterial.Scatter = this.Scatter;

            return currentMaterial.XML();
            
        }

        /// <summary>
        /// Only Name is set; everything else keeps the base-class defaults.
        /// </summary>
        public RevigoMatteMaterial(String name_)
        {
            this.Name = name_;
        }
    }

    [Serializable]
    public class RevigoGlossyMaterial : RevigoMaterial
    {
         public override RevigoMaterialType GetMatType()
        {
            return RevigoMaterialType.Glossy;
        }
    

        /// <summary>
        /// Follows the same structure as the matte path, but always builds a PhongMaterial: the
        /// diffuse layer comes from Color or the albedo texture, and the glossy layer from
        /// IndigoExponent and IOR.
        /// </summary>
        public override string GetIndigoXML(ref UIDCounter uidCounter)
        {
            int textureCounter = 0;

            String currentMatName;
            if (this.Translucency > 0.0f)
            {
                currentMatName = Name + "_blend_";
            }
            else
            {
                currentMatName = Name;
            }

            PhongMaterial mat = new PhongMaterial(currentMatName);

            if (this.UseTexture)
            {

                if (Albedo != null && Albedo.IsValid())
                {
                    float sampleRatio = 1 / this.Albedo.sampleWidth;
                    mat.textures.Add(new IndigoTexture(Albedo.filename,
                        2.2f,
                        Albedo.a,
                        Albedo.b,
                        Albedo.c,
                        new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                           0, sampleRatio * this.Albedo.aspectRatio  * (float)RevigoConstants.FeetToMeters),
                                                                                                           new Vec2f(0.0f))));
                    mat.diffuse_albedo = new TextureWavelengthDependent(textureCounter);
                    textureCounter++;
                }
                else
                {
                    // Use Diffuse Color
                    mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                }
            }
            else
            {
                // Use Diffuse Color
                mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
            }



            if (this.Bump != null && Bump.IsValid())
            {
                mat.textures.Add(GetBumpTexture());
                mat.bump = new TextureWavelengthIndependent(textureCounter);
                textureCounter++;
            }
            // The exponent goes through the IndigoExponent mapping, while IOR is written
            // unchanged.
            mat.exponent = new ConstantWavelengthIndependent(this.IndigoExponent());
            mat.ior = this.IOR;

            if (this.Translucency > 0.0f)
            {
                // The transmitter's texture indices restart at 0, just as in the matte case.
                textureCounter = 0;

                DiffuseTransmitterMaterial diffTrans = new DiffuseTransmitterMaterial(this.Name + "_diffuse_trans_");

                {
                    if (this.UseTexture && Albedo != null && Albedo.IsValid())
                    {
                        float sampleRatio = 1 / this.Albedo.sampleWidth;
                        diffTrans.textures.Add(new IndigoTexture(Albedo.filename,
                            1.0f,
                            Albedo.a,
                            Albedo.b,
                            Albedo.c,
                            new UVTexCoordGeneration(new Matrix2f(sampleRatio * (float)RevigoConstants.FeetToMeters, 0,
                                                                                                               0, sampleRatio * this.Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
                                                                                                               new Vec2f(0.0f))));
                        diffTrans.albedo = new TextureWavelengthDependent(textureCounter);
                        textureCounter++;
                    }
                    else
                    {
                        // Texture doesn't exist -> fall back on color
                        diffTrans.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
                    }
                }
                if (this.Bump != null && Bump.IsValid())
                {
                    diffTrans.textures.Add(GetBumpTexture());
                    diffTrans.bump = new TextureWavelengthIndependent(textureCounter);
                    textureCounter++;
                }
                // Create blend material
                BlendMaterial blend = new BlendMaterial(this.Name);
                blend.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

                // The UID order matches the matte case, base first and then transmitter, and the
                // blend reuses UniqueID.
                mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
                diffTrans.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
                blend.a_uid = mat.UniqueID;
                blend.b_uid = diffTrans.UniqueID;
                blend.UniqueID = UniqueID;
                blend.Scatter = this.Scatter;


                return mat.XML() + diffTrans.XML() + blend.XML();
            }

            mat.UniqueID = UniqueID;
            mat.Scatter = this.Scatter;


            return mat.XML();
        }

        public RevigoGlossyMaterial(String name_)
        {
            this.Name = name_;
        }
    }

    [Serializable]
    public class RevigoMetalMaterial : RevigoMaterial
    {
        public override RevigoMaterialType GetMatType()
        {
            return RevigoMaterialType.Metal;
        }

        /// <summary>
        /// Metal ignores Color, UseTexture, Albedo and Translucency. It writes a black diffuse
        /// layer, nk data from nkdata/ plus NkName, and at most a bump texture, so no extra UIDs
        /// are ever taken.
        /// </summary>
        public override string GetIndigoXML(ref UIDCounter uidCounter)
        {
            int textureCounter = 0;

            PhongMaterial mat = new PhongMaterial(Name);
            mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.0f, 0.0f, 0.0f), 2.2f));
            mat.nk_data = "nkdata/" + NkName;
            mat.exponent = new ConstantWavelengthIndependent(this.IndigoExponent());
            // ior is fixed at 10 here, whatever the IOR property holds.
            mat.ior = 10.0f;

            if (this.Bump != null && Bump.IsValid())
            {
                mat.textures.Add(GetBumpTexture());
                mat.bump = new TextureWavelengthIndependent(textureCounter);
                textureCounter++;
            }

            mat.UniqueID = UniqueID;
            mat.Scatter = this.Scatter;

            return mat.XML();
        }

        public RevigoMetalMaterial(String name_)
        {
            this.Name = name_;
        }

    }
}
