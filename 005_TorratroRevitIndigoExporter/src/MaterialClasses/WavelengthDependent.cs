/*
 * Declares how a material parameter is given (constant, shader or texture) and two interfaces with
 * the same members, one for wavelength-dependent values and one for wavelength-independent values.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum MaterialParameterType
    {
        ConstantParameter,
        ShaderParameter,
        TextureParameter
    }
    public interface WavelengthDependent
    {
        MaterialParameterType GetParamType();
        string XML();
    }
    public interface WavelengthIndependent
    {
        MaterialParameterType GetParamType();
        string XML();
    }
}
