/*
 * Contract for parameters that report a MaterialParameterType and return XML; the enum declared
 * here also serves WavelengthDependent.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public interface WavelengthIndependent
    {
        MaterialParameterType GetParamType();
        string XML();
    }

    public enum MaterialParameterType
    {
        ConstantParameter,
        ShaderParameter,
        TextureParameter
    }
}
