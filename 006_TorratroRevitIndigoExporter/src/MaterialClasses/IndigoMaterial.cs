/*
 * Declares the kinds and contracts for material description pieces: each interface's implementer
 * reports its kind through an enum and renders itself as an XML string.
 */
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	// Beware that these are referred to by number in the formdata
	public enum MaterialParameterType
	{
		/// <summary>
		/// The implicit values 0, 1 and 2 follow declaration order, so inserting a member shifts
		/// the numbers of all members after it.
		/// </summary>
		ConstantParameter, ShaderParameter, TextureParameter
	}

	public interface WavelengthIndependent
	{
		MaterialParameterType GetParamType();

		string XML();
	}

	public interface WavelengthDependent
	{
		MaterialParameterType GetParamType();

		string XML();
	}

	public enum SpectrumType
	{
		SpectrumRGB, SpectrumUniform, SpectrumBlackbody
	}

	public interface Spectrum
	{
		SpectrumType GetSpecType();

		string XML();
	}

	public enum TexCoordType
	{
		Spherical, UV, SphericalEnvironment
	}

	public interface TexCoordGeneration
	{
		TexCoordType GetParamType();

		string XML();
	}

	public enum IndigoMaterialType
	{
		DiffuseMaterial, PhongMaterial, SpecularMaterial, BlendMaterial, OrenNayarMaterial, DiffuseTransmitterMaterial, GlossyTransMaterial, NullMaterial		
	}
	
	public enum RevigoMaterialType
	{
		/// <summary>
		/// Explicit numbers set each member's integer value independently of declaration order.
		/// </summary>
		Matte = 10001,
		Glossy = 10002,
		Metal = 10003,
		CoatedMetal = 10004,
		Transparent = 10005,
		Translucent = 10006,
		External = 10007
	}

	public interface IndigoMaterial : IHasSceneNodeUID
	{
		IndigoMaterialType GetMatType();

		string XML();

		string GetName();

		Scatter Scatter { get; set; }
	}
}
