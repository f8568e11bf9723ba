/*
 * Builds a small shader program as text. A base colour or texture is set first, then tint and
 * weathering steps wrap the current expression. ToWavelengthDependentShader emits the helper
 * functions followed by an eval function whose body is that expression. Textures used in the
 * expression are kept in one list, and each sample call uses the texture's position in it, which
 * stays valid because the list is copied into the result in the same order.
 */
using Torratro.Revit.IndigoExporter.MaterialClasses;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    class IndigoShaderBuilder
    {
        public ShaderWavelengthDependent ToWavelengthDependentShader()
        {
            var ws = new ShaderWavelengthDependent("");
            foreach (var m in shader_helper_methods)
            {
                ws.shader += m + "\n";
            }

            foreach (var st in shader_textures)
            {
                ws.textures.Add(st);
            }

            // Any step that samples a texture or uses tex_coords sets this flag, which gives eval
            // a let binding of tex_coords from getTexCoords(0).
            if (tex_coord_required)
            {
                ws.shader += "\r\ndef eval(vec3 pos) vec3 :\r\n\tlet\r\n\t\ttex_coords = getTexCoords(0)\r\n\tin\r\n" + shader_string;
            }
            else
            {
                ws.shader += "\ndef eval(vec3 pos) vec3 :\n" + shader_string;
            }

            return ws;
        }

        /// <summary>
        /// Wraps the current expression in mul with the gamma-adjusted colour. The helper is added
        /// only once, deduplicated by string equality.
        /// </summary>
        public void Tint(Vec3f tint_colour)
        {
            if (!shader_helper_methods.Contains(Vec3ComponentWiseMulHelperFunc()))
            {
                shader_helper_methods.Add(Vec3ComponentWiseMulHelperFunc());
            }

            this.shader_string = "mul(" + this.shader_string + ", " + ToShaderVec3(tint_colour, 2.2f) + ")";
        }

        public void AutomaticWeathering()
        {
            this.tex_coord_required = true;
            // Multiplies by fbm01(tex_coords, 3) * 0.3 + 0.7; e.g. a result of 0.5 gives a factor
            // of 0.85.
            this.shader_string = "(" + this.shader_string + " * (fbm01(tex_coords, 3) * 0.3 + 0.7))";
        }

        public void TextureWeathering(IndigoTexture weathering_texture)
        {
            this.tex_coord_required = true;
            if (!shader_helper_methods.Contains(Vec3ComponentWiseMulHelperFunc()))
            {
                shader_helper_methods.Add(Vec3ComponentWiseMulHelperFunc());
            }

            // Reusing a texture keeps its original index instead of adding a duplicate entry.
            if (!shader_textures.Contains(weathering_texture))
            {
                shader_textures.Add(weathering_texture);
            }

            this.shader_string = "mul(" + this.shader_string + ", sample2DTextureVec3(" + shader_textures.IndexOf(weathering_texture) + ", tex_coords))";
        }

        /// <summary>
        /// Replaces the whole expression, so call it before Tint or the weathering steps; calling
        /// it afterwards discards them.
        /// </summary>
        public void CreateBaseColourOrTexture(IndigoTexture colour_tex, Vec3f colour)
        {
            if (colour_tex == null)
            {
                shader_string = ToShaderVec3(colour, 2.2f);
            }
            else
            {
                this.tex_coord_required = true;
                if (!shader_textures.Contains(colour_tex))
                {
                    shader_textures.Add(colour_tex);
                }
                shader_string = "sample2DTextureVec3(" + shader_textures.IndexOf(colour_tex) + ", tex_coords)";
            }
        }

        /// <summary>
        /// Raises each component to the given power, e.g. 0.5 with gamma 2.2 becomes about 0.218.
        /// </summary>
        private static string ToShaderVec3(Vec3f v, float gamma)
        {
            return "vec3(" + Math.Pow(v.x, gamma).ToString(CultureInfo.InvariantCulture) + ", " + Math.Pow(v.y, gamma).ToString(CultureInfo.InvariantCulture) + ", " + Math.Pow(v.z, gamma).ToString(CultureInfo.InvariantCulture) + ")";
        }

        private static string Vec3ComponentWiseMulHelperFunc()
        {
            return "def mul(vec3 a, vec3 b) vec3 :\r\n\tvec3(a.x * b.x, a.y * b.y, a.z * b.z)";
        }

        private List<IndigoTexture> shader_textures = new List<IndigoTexture>();
        private List<string> shader_helper_methods = new List<string>();
        private string shader_string;
        private bool tex_coord_required;
    }
}
