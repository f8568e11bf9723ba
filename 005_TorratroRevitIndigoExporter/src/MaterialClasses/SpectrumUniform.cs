/*
 * A spectrum with the same value at every wavelength, written as a uniform element containing that
 * value.
 */
using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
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
			string xml = "<uniform>\n";
			xml += "<value>" + val.ToString(CultureInfo.InvariantCulture) + "</value>\n";
			xml += "</uniform>\n";
			return xml;
		}
	}
}
