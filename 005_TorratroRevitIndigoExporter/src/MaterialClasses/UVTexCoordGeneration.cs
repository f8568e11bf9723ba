/*
 * Describes UV texture-coordinate generation as a 2x2 matrix plus a translation, and renders both
 * inside a uv block.
 */
using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	/// <summary>
	/// "UV" represents the type of
	/// UV Tex Coord Generation
	/// </summary>
	public class UVTexCoordGeneration : TexCoordGeneration
	{
		private Matrix2f matrix;
		private Vec2f translation;

		public UVTexCoordGeneration(Matrix2f matrix_, Vec2f translation_)
		{
			matrix = matrix_;
			translation = translation_;
		}

		public TexCoordType GetParamType()
		{
			return TexCoordType.UV;
		}

		public string XML()
		{
			string xml = "<tex_coord_generation>\n";
			xml += "<uv>\n";
				xml += "<matrix>\n";
					// The matrix and translation text comes from their own ToString methods, so
					// the output format depends on those types.
					xml += matrix.ToString();
				xml += "</matrix>\n";
				xml += "<translation>" + translation.ToString() + "</translation>";
			xml += "</uv>\n";
			xml += "</tex_coord_generation>\n";
			return xml;
		}
	}
}
