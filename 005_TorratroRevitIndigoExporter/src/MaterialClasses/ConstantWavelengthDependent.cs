/*
 * Wraps a spectrum as a constant, wavelength-dependent material parameter; its XML is the
 * spectrum's own XML inside a constant element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.Utility;

using Torratro;

using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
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
			string xml = "<constant>\n";
		    xml += spec.XML();
			xml += "</constant>\n";
			return xml;
		}
	}
}
