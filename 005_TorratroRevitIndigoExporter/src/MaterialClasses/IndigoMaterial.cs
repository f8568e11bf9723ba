/*
 * Declares what each exportable material provides: a type tag from IndigoMaterialType, its XML
 * text, a name, a readable and writable Scatter, and the scene node UID from IHasSceneNodeUID.
 */
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface IndigoMaterial : IHasSceneNodeUID
    {
		IndigoMaterialType GetMatType();
		string XML();
		string GetName();

        Scatter Scatter { get; set; }
	}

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
