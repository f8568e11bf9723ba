/*
 * Lists the material kinds that an IndigoMaterial reports through GetMatType; the members take the
 * default sequential integer values, starting at zero.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum IndigoMaterialType
    {
        DiffuseMaterial,
        PhongMaterial,
        SpecularMaterial,
        BlendMaterial,
        OrenNayarMaterial,
        DiffuseTransmitterMaterial,
        GlossyTransMaterial,
        NullMaterial
    }
}
