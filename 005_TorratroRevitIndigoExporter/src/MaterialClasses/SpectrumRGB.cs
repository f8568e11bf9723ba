/*
 * An RGB colour spectrum with a gamma value; its XML is an rgb element holding an inner rgb line
 * of three space-separated components, followed by the gamma.
 */
using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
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
			string xml = "<rgb>\n";
			// x, y and z are written in that order as the three colour components, each in
			// invariant culture.
			xml += "<rgb>" + color.x.ToString(CultureInfo.InvariantCulture) + " " + color.y.ToString(CultureInfo.InvariantCulture) + " " + color.z.ToString(CultureInfo.InvariantCulture) + "</rgb>\n";
			xml += "<gamma>" + gamma.ToString(CultureInfo.InvariantCulture) + "</gamma>\n";
			xml += "</rgb>\n";
			return xml;
		}
	}
}
