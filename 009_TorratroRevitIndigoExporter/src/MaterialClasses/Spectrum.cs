/*
 * Contract for spectrum objects that report their SpectrumType and return XML; the enum lists
 * three kinds.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface Spectrum
    {
        SpectrumType GetSpecType();
        string XML();
    }

    public enum SpectrumType
    {
        SpectrumRGB,
        SpectrumUniform,
        SpectrumBlackbody
    }
}
