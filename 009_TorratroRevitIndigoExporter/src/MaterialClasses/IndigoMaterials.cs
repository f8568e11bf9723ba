/*
 * Defines the pieces nested inside the material XML: texture-coordinate generators, material
 * parameters that are either a constant or a texture index, textures, spectra and media. Each type
 * writes its own fragment through an XML method, and the containing object splices that fragment
 * in. A parameter wraps a spectrum or a texture_index, a texture wraps its coordinate generator,
 * and a medium wraps its absorption and scattering spectra.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	/// <summary>
	/// The axis and angle are written exactly as given; numbers use the default float formatting.
	/// </summary>
	public class SphericalTexCoordGeneration : TexCoordGeneration
	{
		private Vec3f axis;
		private float angle;

		public SphericalTexCoordGeneration(Vec3f axis_, float angle_)
		{
			axis = axis_;
			angle = angle_;
		}

		public TexCoordType GetParamType()
		{
			return TexCoordType.Spherical;
		}

		//Gets the XML represntation
		public string XML()
		{
			string xmlString = "<tex_coord_generation>\n";
			xmlString += "<spherical>\n";
			xmlString += "<rotation>\n";
			xmlString += "<axis_rotation>\n";
			xmlString += "<axis>" + axis.x + " " + axis.y + " " + axis.z + "</axis>\n";
			xmlString += "<angle>" + angle + "</angle>\n";
			xmlString += "</axis_rotation>\n";
			xmlString += "</rotation>\n";
			xmlString += "</spherical>\n";
			xmlString += "</tex_coord_generation>\n";

			return xmlString;
		}
	}

	public class UVTexCoordGeneration : TexCoordGeneration
	{
		private Vec2f uv;

		public UVTexCoordGeneration(Vec2f uv_)
		{
			uv = uv_;
		}

		public TexCoordType GetParamType()
		{
			return TexCoordType.UV;
		}

		//Gets the XML represntation
		public string XML()
		{
			// Each scale component is negated and multiplied by RevigoConstants.FeetToMeters. With
			// k for that constant, uv (2, 3) is written as -2k and -3k.
			Vec2f fixUV = new Vec2f(-uv.x * (float)RevigoConstants.FeetToMeters, -uv.y * (float)RevigoConstants.FeetToMeters);
			string xmlString = "<tex_coord_generation>\n";
			xmlString += "<uv>\n";
			xmlString += "<matrix>\n";
			// Writes a diagonal 2x2 matrix, with rows "x 0" and "0 y", so it scales only and does
			// not rotate or shear.
			xmlString += fixUV.x + " 0 \n" + "0 " + fixUV.y + "\n";
			xmlString += "</matrix>\n";
			xmlString += "</uv>\n";
			xmlString += "</tex_coord_generation>\n";

			return xmlString;
		}
	}
	
	//---------------------------------------------------------------------
	// Helper classes.
	//
	public class ConstantWavelengthDependent : WavelengthDependent
	{
		public Spectrum spec;


		public ConstantWavelengthDependent(Spectrum _spec)
		{
			spec = _spec;
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.ConstantParameter;
		}

		public string XML()
		{
			string xmlString = "<constant>\n";
			xmlString += spec.XML();
			xmlString += "</constant>\n";

			return xmlString;
		}
	}

	public class TextureWavelengthDependent : WavelengthDependent
	{
		/// <summary>
		/// Written as texture_index, which points at the containing material's texture list.
		/// </summary>
		public int idx;

		public TextureWavelengthDependent(int idx_)
		{
			idx = idx_;
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.TextureParameter;
		}

		public string XML()
		{
			string xmlString = "<texture>\n";
			xmlString += "<texture_index>" + idx.ToString() + "</texture_index>\n";
			xmlString += "</texture>\n";

			return xmlString;
		}
	}

	public class ConstantWavelengthIndependent : WavelengthIndependent
	{
		public float val;

		public ConstantWavelengthIndependent(float _val)
		{
			val = _val;
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.ConstantParameter;
		}

		public string XML()
		{
			string xmlString = "<constant>" + val.ToString() + "</constant>\n";

			return xmlString;
		}
	}

	public class TextureWavelengthIndependent : WavelengthIndependent
	{
		/// <summary>
		/// The initializer is overwritten by the constructor.
		/// </summary>
		public int idx = 0;

		public TextureWavelengthIndependent(int idx_)
		{
			idx = idx_;
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.TextureParameter;
		}

		public string XML()
		{
			string xmlString = "<texture>\n";
			xmlString += "<texture_index>" + idx.ToString() + "</texture_index>\n";
			xmlString += "</texture>\n";

			return xmlString;
		}
	}

	public class IndigoTexture
	{
		public float exp;
		public float a;
		public float b;
		public float c;
		public string path;
		public TexCoordGeneration texCoordGen;

		/// <summary>
		/// The arguments put path first, in a different order from the fields. tex must be non-null
		/// because XML calls it.
		/// </summary>
		public IndigoTexture(string path_, 
			float exp_, float a_, float b_, float c_,
			TexCoordGeneration tex)
		{
			exp = exp_;
			a = a_;
			b = b_;
			c = c_;
			path = path_;
			texCoordGen = tex;
		}

		public string XML()
		{
			string xmlString = "<texture>\n";
			xmlString += "<path>" + MaterialExportHelpers.convertMaterialName(path) +"</path>\n";
			xmlString += "<exponent>" + exp.ToString() + "</exponent>\n";
			xmlString += "<a>" + a.ToString() + "</a>\n";
			xmlString += "<b>" + b.ToString() + "</b>\n";
			xmlString += "<c>" + c.ToString() + "</c>\n";
			// Fixed at 0, so every texture uses the first UV set.
			xmlString += "<uv_set_index>0</uv_set_index>\n";

			xmlString += texCoordGen.XML();

			xmlString += "</texture>\n";

			return xmlString;
		}
	}

	public class SpectrumRGB : Spectrum
	{
		public Vec3f color;
        public float gamma;

		public SpectrumRGB(Vec3f _color, float _gamma)
		{
			color = _color;
            gamma = _gamma;
		}

		public SpectrumType GetSpecType()
		{
			return SpectrumType.SpectrumRGB;
		}

		public string XML()
		{
			// An rgb element nested inside another, written together with a gamma element.
			string xmlString = "<rgb>\n";
			xmlString += "<rgb>"+ color.x.ToString() + " " 
                                + color.y.ToString() + " " 
                                + color.z.ToString() + "</rgb>\n";
            xmlString += "<gamma>" + gamma.ToString() + "</gamma>\n";
			xmlString += "</rgb>\n";

			return xmlString;
		}
	}

	public class SpectrumUniform : Spectrum
	{
		public float val;

		public SpectrumUniform(float _val)
		{
			val = _val;
		}

		public SpectrumType GetSpecType()
		{
			return SpectrumType.SpectrumUniform;
		}

		public string XML()
		{
			string xmlString = "<uniform>\n";
			xmlString += "<value>" + val.ToString() + "</value>\n";
			xmlString += "</uniform>\n";

			return xmlString;
		}
	}

	public class SpectrumBlackbody : Spectrum
	{
		public float temp = 0;
		public float gain = 0;

		public SpectrumBlackbody(float _temp, float _gain)
		{
			temp = _temp;
			gain = _gain;
		}

		public SpectrumType GetSpecType()
		{
			return SpectrumType.SpectrumBlackbody;
		}

		public string XML()
		{
			string xmlString = "<blackbody>\n";
			// Gain is written before temperature.
			xmlString += "<gain>" + gain.ToString() + "</gain>\n";
			xmlString += "<temperature>" + temp.ToString() + "</temperature>\n";
			xmlString += "</blackbody>\n";

			return xmlString;
		}
	}
	
	/// <summary>
	/// Starts with ior 1, a Cauchy coefficient of 0, precedence 10, zero uniform absorption and
	/// scattering, and subsurface scattering off.
	/// </summary>
	public class IndigoMedium
	{
		public string name;
		public int Precedence;
		public float IOR;
		public float cauchy_b;
		public Spectrum absorption;
		public bool SSS;
		public Spectrum scattering;

		public IndigoMedium(string _name)
		{
			name = _name;
			cauchy_b = 0;
			IOR = 1;
			Precedence = 10;
			SSS = false;
			absorption = new SpectrumUniform(0);
			scattering = new SpectrumUniform(0);
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<medium>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<precedence>" + Precedence.ToString() + "</precedence>\n";
			xmlString += "\t<basic>\n";
			xmlString += "\t\t<ior>" + IOR.ToString() + "</ior>\n";
			xmlString += "\t\t<cauchy_b_coeff>" + cauchy_b.ToString() + "</cauchy_b_coeff>\n";
			xmlString += "\t\t<absorption_coefficient_spectrum>\n" + absorption.XML() + "\t\t</absorption_coefficient_spectrum>\n";
			// Scattering is written only when SSS is true, and the phase function is always
			// uniform.
			if (SSS)
			{
				xmlString += "\t\t\t<subsurface_scattering>\n";
				xmlString += "\t\t\t\t<scattering_coefficient_spectrum>\n" + scattering.XML() + "\t\t\t</scattering_coefficient_spectrum>\n";
				xmlString += "\t\t\t<phase_function>\n<uniform/>\n</phase_function>\n";
				xmlString += "\t\t\t</subsurface_scattering>\n";
			}
			xmlString += "\t</basic>\n";
			xmlString += "</medium>\n";

			return xmlString;
		}
	}
}
