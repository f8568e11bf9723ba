/*
 * Describes spherical texture-coordinate generation by a rotation about an axis, and renders it as
 * nested XML with the three axis components and the angle.
 */
using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	/// <summary>
	/// "Spherical" reprecents the type of 
	/// Spherical Tex Coord Generation (surface lays out)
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

		public string XML()
		{
			string xml = "<tex_coord_generation>\n";
			xml += "<spherical>\n";
				xml += "<rotation>\n";							
					xml += "<axis_rotation>\n";
					// The axis components are separated by spaces and formatted in invariant
					// culture; the angle is written with no unit conversion.
					xml += "<axis>" +  axis.x.ToString(CultureInfo.InvariantCulture) + " " +  axis.y.ToString(CultureInfo.InvariantCulture) + " " + axis.z.ToString(CultureInfo.InvariantCulture) + "</axis>\n";
					xml += "<angle>" +  angle.ToString(CultureInfo.InvariantCulture) +  "</angle>\n";
					xml += "</axis_rotation>\n";
				xml += "</rotation>\n";
			xml += "</spherical>\n";
			xml += "</tex_coord_generation>\n";
			return xml;
		}
	}
}
