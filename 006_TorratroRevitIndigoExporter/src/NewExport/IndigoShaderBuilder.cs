/*
 * Builds the source text of a wavelength-dependent shader one step at a time.
 * CreateBaseColourOrTexture must be called first, because it replaces shader_string. Tint,
 * AutomaticWeathering and TextureWeathering then each wrap the current expression, so the order of
 * calls sets the nesting. Two shared lists collect the textures, each referenced by its position
 * in the list, and the helper functions. ToWavelengthDependentShader then emits the helpers, the
 * textures and an eval function whose body is the built expression.
 */
using System;
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	class IndigoShaderBuilder
	{
		private string shader_string;
		private List<IndigoTexture> shader_textures = new List<IndigoTexture>();
		private List<string> shader_helper_methods = new List<string>(); //helper methods prepended to the main shader code (shader_string)

		/// <summary>
		/// Set by every step that samples tex_coords; it makes ToWavelengthDependentShader bind
		/// tex_coords before the expression is evaluated.
		/// </summary>
		bool tex_coord_required;

		public ShaderWavelengthDependent ToWavelengthDependentShader()
		{
			ShaderWavelengthDependent ret = new ShaderWavelengthDependent("");

			foreach (string shader_method in shader_helper_methods)
			{
				ret.shader = ret.shader + shader_method + "\n";
			}

			foreach (IndigoTexture tex in shader_textures)
			{
				ret.textures.Add(tex);
			}

			// The let binding introduces tex_coords from UV set 0, so the expression can use it.
			// Without the binding, any texture or weathering step would refer to a name that does
			// not exist.
			if (tex_coord_required)
			{
				ret.shader = ret.shader +
					"\r\ndef eval(vec3 pos) vec3 :\r\n\tlet\r\n\t\ttex_coords = getTexCoords(0)\r\n\tin\r\n" +
					shader_string;
			}
			else
			{
				ret.shader = ret.shader +
					"\ndef eval(vec3 pos) vec3 :\n" +
					shader_string;
			}

			return ret;
		}

		public void Tint(Vec3f tint_colour)
		{
			// Contains compares strings by value, so the mult helper is added at most once,
			// however many Tint or TextureWeathering calls are made.
			if (!shader_helper_methods.Contains(Vec3ComponentWiseMulHelperFunc()))
			{
				shader_helper_methods.Add(Vec3ComponentWiseMulHelperFunc());
			}
			// For example, a base of vec3(1, 1, 1) followed by Tint gives "mult(vec3(1, 1, 1),
			// vec3(...))", with the tint colour raised to the power 2.2 inside.
			shader_string = "mult(" + shader_string + ", " + ToShaderVec3(tint_colour, 2.2f) + ")";
		}

		public void AutomaticWeathering()
		{
			tex_coord_required = true;

			// This uses scalar multiplication, so the mult helper is not needed. The current
			// colour is scaled by 0.7 plus 0.3 times the noise value.
			shader_string = "(" + shader_string + " * (fbm01(tex_coords, 3) * 0.3 + 0.7))";
		}

		public void TextureWeathering(IndigoTexture weathering_texture)
		{
			tex_coord_required = true;

			if (!shader_helper_methods.Contains(Vec3ComponentWiseMulHelperFunc()))
			{
				shader_helper_methods.Add(Vec3ComponentWiseMulHelperFunc());
			}

			if (!shader_textures.Contains(weathering_texture))
			{
				shader_textures.Add(weathering_texture);
			}

			// The texture index is its position in shader_textures. A texture already added, for
			// instance as the base colour, reuses its index, whereas a different texture added
			// after a base texture gets index 1.
			shader_string =
				"mult(" +
				shader_string +
				", sample2DTextureVec3(" + shader_textures.IndexOf(weathering_texture) + ", tex_coords))";
		}


		public void CreateBaseColourOrTexture(IndigoTexture colour_tex, Vec3f colour) //colour_tex can be null
		{
			if (colour_tex == null)
			{
				shader_string = ToShaderVec3(colour, 2.2f);
			}
			else
			{
				tex_coord_required = true;

				if (!shader_textures.Contains(colour_tex))
				{
					shader_textures.Add(colour_tex);
				}

				// This replaces any earlier expression, so the wrapping steps only take effect if
				// they are called after this method.
				shader_string = "sample2DTextureVec3(" + shader_textures.IndexOf(colour_tex) + ", tex_coords)";
			}
		}


		/// <summary>
		/// in[gamma decoded float]  out[indigo vec3 format string for GDCColourEvaluator]
		/// </summary>
		private static string ToShaderVec3(Vec3f v, float gamma)
		{
			// Each component is raised to the power gamma and formatted in invariant culture. For
			// example, 0.5 with gamma 2.2 becomes about 0.2176.
			return "vec3(" + Math.Pow((float)v.x, (float)gamma).ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " +
						  Math.Pow((float)v.y, (float)gamma).ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " +
						  Math.Pow((float)v.z, (float)gamma).ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
		}

		private static string Vec3ComponentWiseMulHelperFunc()
		{
			return "def mult(vec3 a, vec3 b) vec3 :\r\n\tvec3(a.x * b.x, a.y * b.y, a.z * b.z)";
		}
	}
}
