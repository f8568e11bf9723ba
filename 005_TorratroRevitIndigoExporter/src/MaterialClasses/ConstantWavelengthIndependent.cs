/*
 * Holds a single float as a constant, wavelength-independent material parameter.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.Utility;

using Torratro;

using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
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
            // Invariant culture keeps a decimal point in the number whatever the machine's locale,
            // for example 0.5 and not 0,5.
            string xml = "<constant>" + val.ToString(CultureInfo.InvariantCulture) + "</constant>" + "\n";
			return xml;
		}
	}
}
