/*
 * Contract for texture-coordinate generators that return XML; here GetParamType returns a
 * TexCoordType, not a MaterialParameterType.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface TexCoordGeneration
    {
        TexCoordType GetParamType();
        string XML();
    }

    public enum TexCoordType
    {
        Spherical, 
        UV,
        SphericalEnvironment
    }
}
