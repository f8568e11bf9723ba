/*
 * Declares the spectrum kinds and an interface that reports its kind and returns its XML.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum SpectrumType
    {
        SpectrumRGB,
        SpectrumUniform,
        SpectrumBlackbody
    }

    public interface Spectrum
    {
        SpectrumType GetSpecType();
        string XML();
    }
}
