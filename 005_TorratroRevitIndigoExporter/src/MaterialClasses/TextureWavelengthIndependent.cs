/*
 * Marks a wavelength-independent material parameter as driven by a texture, identified only by an
 * index that is written as texture_index.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.Utility;

using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class TextureWavelengthIndependent : WavelengthIndependent
	{
		public int idx;

		public TextureWavelengthIndependent(int idx_)
		{
			idx = idx_;
		}

		#region WavelengthDependent Members

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.TextureParameter;
		}

		public string XML()
		{
			// The output is the same as for the wavelength-dependent texture parameter; only the
			// parameter category differs.
			string xml = "<texture>\n";
			xml += "<texture_index>" + idx + "</texture_index>\n";
			xml += "</texture>\n";
			return xml;
		}
		#endregion
	}
}
