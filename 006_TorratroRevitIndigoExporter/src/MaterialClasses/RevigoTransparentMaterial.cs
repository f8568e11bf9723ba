/*
 * Maps a transparent material to renderer XML: a medium holding its absorption and index of
 * refraction, wrapped in either a glossy transparent material or a specular one, with an optional
 * bump texture.
 */
using System;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter.IndigoMath;


namespace Torratro.Revit.IndigoExporter.MaterialClasses {
    [Serializable]
    public class RevigoTransparentMaterial : RevigoMaterial {
        public override RevigoMaterialType GetMatType() {
            return RevigoMaterialType.Transparent;
        }
        public override string GetIndigoXML(ref Torratro.Revit.IndigoExporter.NewExport.UIDCounter uidCounter) {
            int currTextureIndex = 0;
            IndigoMedium med = new IndigoMedium("med_" + this.Name);
            // Absorption is the complement of the colour. For example, colour (0.9, 0.8, 0.1)
            // absorbs (0.1, 0.2, 0.9), so the brightest channels pass the most light.
            med.absorption = new SpectrumRGB(new Vec3f(1.0f - this.Color.x, 1.0f - this.Color.y, 1.0f - this.Color.z), 1.0f);
            med.IOR = this.IOR;
            // The medium takes a fresh uid from the counter, advancing it, while the surface
            // material keeps this material's own UniqueID.
            med.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
            // Architectural glass takes the specular branch even when glossy is set.
            if (GlossyTransparent &&
                !ArchitecturalGlass) {
                GlossyTransMaterial ret = new GlossyTransMaterial(this.Name);
                ret.exponent = new ConstantWavelengthIndependent(this.IndigoExponent());
                ret.medium = med;
                if (this.Bump != null && this.Bump.IsValid()) {
                    ret.textures.Add(this.GetBumpTexture());
                    ret.bump = new TextureWavelengthIndependent(currTextureIndex);
                    currTextureIndex++;
                }
                ret.UniqueID = this.UniqueID;
                ret.Scatter = this.Scatter;
                return ret.XML();
            }
            else {
                // Same medium and bump handling as the glossy branch, but with no exponent.
                SpecularMaterial ret = new SpecularMaterial(this.Name);
                ret.medium = med;
                if (this.Bump != null && this.Bump.IsValid()) {
                    ret.textures.Add(this.GetBumpTexture());
                    ret.bump = new TextureWavelengthIndependent(currTextureIndex);
                    currTextureIndex++;
                }
                ret.UniqueID = this.UniqueID;
                ret.Scatter = this.Scatter;
                return ret.XML();
            }
        }
        public RevigoTransparentMaterial(string name_) {
            this.Name = name_;
        }
    }
}
