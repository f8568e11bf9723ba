/*
 * Builds the XML text for six material kinds the renderer reads. Each class keeps its parameters
 * in public fields, starts with a fresh SceneNodeUID and an empty texture list, and builds its
 * element in XML() by string concatenation. The output is a <material> wrapper with uid and
 * converted name, then a kind-specific child that lists textures first, then parameters, then the
 * layer, and finally an optional scatter block. Null parameters are left out, except those XML()
 * dereferences without a check, which callers must set first. The two transmissive kinds also put
 * their medium's XML ahead of the material, which then refers to the medium by name.
 */
using System.Collections.Generic;
using System.Globalization;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    /// <summary>
    /// Material written as a &lt;diffuse&gt; child. Every parameter except layer is optional, so a
    /// material built with only a name still produces valid output.
    /// </summary>
    public class DiffuseMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        /// <summary>
        /// Every constructor in this file makes a new SceneNodeUID, so two materials built with the
        /// same name still get distinct uids. The texture list starts empty rather than null, so
        /// XML() can loop over it without a check.
        /// </summary>
        public DiffuseMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            albedo = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        /// <summary>
        /// Returns the fixed enum tag for this class, one distinct value per material class in this
        /// file.
        /// </summary>
        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.DiffuseMaterial;
        }

        /// <summary>
        /// Inside &lt;diffuse&gt;, textures come before the parameters, and each optional parameter
        /// is written only when its field is non-null. A material with nothing but a name yields
        /// the uid, name and &lt;layer&gt;0&lt;/layer&gt;.
        /// </summary>
        public string XML()
        {
            var s = "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            // The name goes through MaterialExportHelpers.convertMaterialName before output, while
            // GetName still returns the raw field.
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<diffuse>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();
            if (albedo != null)
                s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";
            s += "\t\t<layer>" + layer + "</layer>\n";
            s += "\t</diffuse>\n";

            // Scatter is written after the closing kind tag but still inside <material>, as a
            // sibling of <diffuse> rather than a child of it.
            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }

        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion



        #region additional parameters and methods

        /// <summary>
        /// Optional. When it is null, no scatter block is written.
        /// </summary>
        public Scatter Scatter { get; set; }
        //extra properies:
        public int layer;
        public string name;
        /// <summary>
        /// Optional here. When it is null, the &lt;albedo&gt; block is omitted.
        /// </summary>
        public WavelengthDependent albedo;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        /// <summary>
        /// Each entry's XML is copied as-is at the top of the kind element, in list order.
        /// </summary>
        public List<IndigoTexture> textures;

        #endregion
    };

    /// <summary>
    /// Material written as an &lt;oren_nayar&gt; child. Unlike the diffuse kind, albedo and sigma
    /// are required.
    /// </summary>
    public class OrenNayarMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        /// <summary>
        /// Leaves albedo and sigma null, so the caller must assign both before calling XML().
        /// </summary>
        public OrenNayarMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            albedo = null;
            sigma = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.OrenNayarMaterial;
        }

        public string XML()
        {
            var s = "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<oren_nayar>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();
            // albedo and sigma are dereferenced with no null check, so XML() throws
            // NullReferenceException if either was never assigned.
            s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
            s += "\t\t<sigma>\n" + sigma.XML() + "\t\t</sigma>\n";
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";
            s += "\t\t<layer>" + layer + "</layer>\n";
            s += "\t</oren_nayar>\n";

            // Same placement as in DiffuseMaterial: inside <material> but after </oren_nayar>.
            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }

        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion



        #region additional parameters and methods

        public Scatter Scatter { get; set; }
        public int layer;
        public string name;
        public WavelengthDependent albedo;
        /// <summary>
        /// Required. It is written as the &lt;sigma&gt; block.
        /// </summary>
        public WavelengthIndependent sigma;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        public List<IndigoTexture> textures;

        #endregion
    };

    /// <summary>
    /// Material written as a &lt;diffuse_transmitter&gt; child. Its albedo is required.
    /// </summary>
    public class DiffuseTransmitterMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        public DiffuseTransmitterMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            albedo = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.DiffuseTransmitterMaterial;
        }


        public string XML()
        {
            var s = "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<diffuse_transmitter>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();
            // Unlike DiffuseMaterial, albedo is written here without a null check, so it must be
            // set before XML() runs.
            s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";
            s += "\t\t<layer>" + layer + "</layer>\n";
            s += "\t</diffuse_transmitter>\n";

            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }

        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion

        public Scatter Scatter { get; set; }

        //extra properies:
        public int layer;
        public string name;
        /// <summary>
        /// Required, because XML() dereferences it unconditionally.
        /// </summary>
        public WavelengthDependent albedo;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        public List<IndigoTexture> textures;
    }

    /// <summary>
    /// Material written as a &lt;phong&gt; child. ior and exponent are always written, and the
    /// reflectance comes either from nk_data or from the two optional albedo/reflectivity fields.
    /// </summary>
    public class PhongMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        public PhongMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            nk_data = "";
            // An ior of 1.0 is still written out, because XML() always emits the <ior> element.
            ior = 1.0f;
            diffuse_albedo = null;
            spec_ref = null;
            // exponent starts null, but XML() dereferences it, so the caller must assign it.
            exponent = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.PhongMaterial;
        }

        public string XML()
        {
            var s = "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<phong>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();

            // The invariant culture keeps a point as the decimal separator, so 1.5 is written as
            // 1.5 even where the current culture would print 1,5.
            s += "\t\t<ior>" + ior.ToString(CultureInfo.InvariantCulture) + "</ior>\n";

            // exponent is dereferenced unconditionally and throws if it was never assigned.
            s += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";

            // When nk_data is set, it replaces diffuse_albedo and spec_ref entirely. Those two are
            // then skipped even if they are non-null.
            if (nk_data != "")
            {
                s += "\t\t<nk_data>" + nk_data + "</nk_data>\n";
            }
            else
            {
                if (diffuse_albedo != null)
                    s += "\t\t<diffuse_albedo>\n" + diffuse_albedo.XML() + "\t\t</diffuse_albedo>\n";
                if (spec_ref != null)
                    s += "\t\t<specular_reflectivity>\n" + spec_ref.XML() + "\t\t</specular_reflectivity>\n";
            }
            // From here on, output matches the other kinds: optional bump, displacement and
            // emissions, then the layer.
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

            s += "\t\t<layer>" + layer + "</layer>\n";

            s += "\t</phong>\n";

            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }

        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion

        public Scatter Scatter { get; set; }

        //extra properies:
        public int layer;
        public string name;
        public string nk_data; //<nk_data class="gold" /> notation in XML
        public float ior; //index of refraction
        public WavelengthDependent diffuse_albedo;
        /// <summary>
        /// Used only when nk_data is not set; it is written as &lt;specular_reflectivity&gt;.
        /// </summary>
        public WavelengthDependent spec_ref;
        public WavelengthIndependent exponent;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        public List<IndigoTexture> textures;
    }

    /// <summary>
    /// Material written as a &lt;specular&gt; child. It needs a medium, whose XML is emitted just
    /// before this material's.
    /// </summary>
    public class SpecularMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        public SpecularMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            // Defaults to transparent, which XML() writes as the literal true.
            transparent = true;
            // medium starts null, but XML() needs it, so the caller must assign it before
            // exporting.
            medium = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.SpecularMaterial;
        }

        public string XML()
        {
            // The medium's XML is prepended, so the returned string holds two top-level elements,
            // the medium first. medium is dereferenced here and again for its name.
            var s = medium.XML();

            s += "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<specular>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();

            s += "\t\t<transparent>";
            if (transparent)
                s += "true"; else s += "false";
            s += "</transparent>\n"; //pass true for transparent false for opaque
            // The material links to its medium only through this name, which is written as-is,
            // without the conversion applied to the material name.
            s += "\t\t<internal_medium_name>" + Utils.SerialisationUtils.serialiseStringXml(medium.name) + "</internal_medium_name>\n";
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";
            s += "\t\t<layer>" + layer + "</layer>\n";
            s += "\t</specular>\n";

            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }

        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion

        public Scatter Scatter { get; set; }

        //extra properies:
        public int layer;
        public string name;
        public bool transparent;
        /// <summary>
        /// Required. Both its XML() and its name field are used when the material is written.
        /// </summary>
        public IndigoMedium medium;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        public List<IndigoTexture> textures;
    };

    /// <summary>
    /// Material written as a &lt;glossy_transparent&gt; child. Like SpecularMaterial, it emits its
    /// medium first and refers to it by name, and it also requires exponent.
    /// </summary>
    public class GlossyTransMaterial : IndigoMaterial, IHasSceneNodeUID
    {
        public GlossyTransMaterial(string name_)
        {
            UniqueID = new SceneNodeUID();
            name = name_;
            layer = 0;
            medium = null;
            exponent = null;
            bump = null;
            disp = null;
            base_emission = null;
            emission = null;
            textures = new List<IndigoTexture>();
        }


        public IndigoMaterialType GetMatType()
        {
            return IndigoMaterialType.GlossyTransMaterial;
        }

        public string XML()
        {
            // medium and exponent are both dereferenced without checks, so both must be set before
            // this call or it throws.
            var s = medium.XML();

            s += "<material>\n";
            s += "\t<uid>" + UniqueID + "</uid>";
            s += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";

            s += "\t<glossy_transparent>\n";
            foreach (IndigoTexture it in textures)
                s += it.XML();
            // exponent is written before the medium reference, matching the order in which XML()
            // reads the fields.
            s += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";
            s += "\t\t<internal_medium_name>" + Utils.SerialisationUtils.serialiseStringXml(medium.name) + "</internal_medium_name>\n";
            if (bump != null)
                s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
            if (disp != null)
                s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";
            if (base_emission != null)
                s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
            if (emission != null)
                s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";
            s += "\t\t<layer>" + layer + "</layer>\n";
            s += "\t</glossy_transparent>\n";

            if (this.Scatter != null)
            {
                s += this.Scatter.XML();
            }

            s += "</material>\n\n";
            return s;
        }
        public string GetName() { return name; }


        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion

        public Scatter Scatter { get; set; }
        //extra properies:
        public int layer;
        public string name;
        public IndigoMedium medium;
        /// <summary>
        /// Required. XML() always writes the &lt;exponent&gt; block from it.
        /// </summary>
        public WavelengthIndependent exponent;
        public WavelengthIndependent bump;
        public WavelengthIndependent disp;
        public WavelengthDependent base_emission;
        public WavelengthDependent emission;

        public List<IndigoTexture> textures;
    }
}
