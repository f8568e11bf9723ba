/*
 * Maps a coated metal material to a phong material with a white specular colour, this material's
 * exponent and a high index of refraction. A bump texture is added only when a valid one is
 * present.
 */
using System;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses {
    [Serializable]
    public class RevigoCoatedMetalMaterial : RevigoMaterial {
        public override RevigoMaterialType GetMatType() {
            return RevigoMaterialType.CoatedMetal;
        }
        public override string GetIndigoXML(ref Torratro.Revit.IndigoExporter.NewExport.UIDCounter uidCounter) {
            int currTextureIndex = 0;
            PhongMaterial ret = new PhongMaterial(this.Name);
            ret.spec_ref = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(1.0f), 2.2f));
            ret.exponent = new ConstantWavelengthIndependent(this.IndigoExponent());
            ret.ior = 10.0f; // Set high IOR to give correct-looking specular highlights
            // The bump map is the first texture added, so it sits at index 0, which the bump
            // channel then references.
            if (this.Bump != null && this.Bump.IsValid()) {
                ret.textures.Add(this.GetBumpTexture());
                ret.bump = new TextureWavelengthIndependent(currTextureIndex);
                currTextureIndex++;
            }
            ret.UniqueID = this.UniqueID;
            ret.Scatter = this.Scatter;
            return ret.XML();
        }
        public RevigoCoatedMetalMaterial(string name_) {
            this.Name = name_;
        }
    }
}
