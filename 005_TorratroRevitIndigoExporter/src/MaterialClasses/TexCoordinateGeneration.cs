/*
 * Declares texture coordinate generation kinds and an interface that reports its kind and returns
 * its XML text.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum TexCoordType
    {
        Spherical,
        UV,
        SphericalEnvironment
    }

    public interface TexCoordGeneration
    {
        TexCoordType GetParamType();
        string XML();
    }
}
