/*
 * A black-body spectrum set by a temperature and a gain, written as a blackbody element with the
 * gain first and then the temperature.
 */
using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Globalization;


namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class SpectrumBlackbody : Spectrum
	{
		public float temp;
		public float gain;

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
			string xml = "<blackbody>\n";
			// Invariant culture keeps the decimal point fixed in both values, whatever the
			// machine's locale.
			xml += "<gain>" + gain.ToString(CultureInfo.InvariantCulture) + "</gain>\n";
			xml += "<temperature>" + temp.ToString(CultureInfo.InvariantCulture) + "</temperature>\n";
			xml += "</blackbody>\n";
			return xml;
		}
	}
}
