/*
 * Declares the kinds of materials, parameters, spectra and texture-coordinate schemes, plus
 * interfaces that each pair a kind query with an XML method returning a string.
 */
using System;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    /// <summary>
    /// Numbered 0 to 7 in declared order, so inserting or reordering members shifts their values.
    /// </summary>
    public enum IndigoMaterialType { DiffuseMaterial =0, PhongMaterial, SpecularMaterial, BlendMaterial, OrenNayarMaterial, DiffuseTransmitterMaterial, GlossyTransMaterial, NullMaterial  }
    public enum MaterialParameterType { ConstantParameter, ShaderParameter, TextureParameter  }
    public enum SpectrumType { SpectrumRGB,SpectrumUniform,SpectrumBlackbody }
    public enum TexCoordType { Spherical, UV, SphericalEnvironment }
    /// <summary>
    /// Values run from 10001 (Matte) to 10007 (External), so they never overlap the 0 to 7 range
    /// above.
    /// </summary>
    public enum RevigoMaterialType { Matte=10001, Glossy, Metal, CoatedMetal, Transparent, Translucent, External }

    public interface WavelengthIndependent
    {
        MaterialParameterType GetParamType();
        String XML();

    }

    public interface WavelengthDependent
    {
        MaterialParameterType GetParamType();
        String XML();
    }


    public interface Spectrum
    {
        SpectrumType GetSpecType();
        String XML();
    }


    public interface IndigoMaterial
    {
        IndigoMaterialType GetMatType();
        String XML();

    }


    public interface TexCoordGeneration
    {
        /// <summary>
        /// Unlike the two parameter interfaces, this GetParamType returns a TexCoordType.
        /// </summary>
        TexCoordType GetParamType();
        String XML();
    }


}
