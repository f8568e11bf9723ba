/*
 * Writes two built-in materials to the scene stream: a mid-grey diffuse material named "default",
 * and a black diffuse material named "default_light_mid0" on layer 1. The second one emits light
 * only for lighting environments 1 and 2. Each material takes the next UID from the shared
 * counter, so the order of these calls fixes which UIDs they hold.
 */
using System.IO;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.Export
{
    class MaterialExport
    {
        private string mRevigoPath;

        public void exportDefaultMaterials(TextWriter tw, RevigoRenderSettingsV2 settings, ref UIDCounter uidCounter)
        {

            DiffuseMaterial defaultMat = new DiffuseMaterial("default");
            defaultMat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
            defaultMat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
            tw.Write(defaultMat.XML());


            DiffuseMaterial defaultLightMat = new DiffuseMaterial("default_light_mid0");
            defaultLightMat.albedo = new ConstantWavelengthDependent(new SpectrumUniform(0.0f));
            // For any other lightingEnv value, no emission is assigned and the material stays a
            // black, non-emitting surface on layer 1.
            if (settings.lightingEnv == 1 || settings.lightingEnv == 2)
            {
                defaultLightMat.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(6500.0f, 0.1f));
            }
            defaultLightMat.layer = 1;
            defaultLightMat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
            tw.Write(defaultLightMat.XML());

        }
    }
}
