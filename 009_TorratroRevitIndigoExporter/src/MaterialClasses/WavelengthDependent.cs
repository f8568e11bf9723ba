/*
 * Contract for parameters that report a MaterialParameterType and return XML, matching
 * WavelengthIndependent's members.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface WavelengthDependent
    {
        MaterialParameterType GetParamType();
        string XML();
    }
}
