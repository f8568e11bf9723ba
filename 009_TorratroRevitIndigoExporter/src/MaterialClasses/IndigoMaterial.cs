/*
 * Contract for material objects that report their IndigoMaterialType and return their XML as a
 * string.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface IndigoMaterial
    {
        IndigoMaterialType GetMatType();
        string XML();
    }
}
