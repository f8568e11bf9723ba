/*
 * Marks a wavelength-dependent material parameter as driven by a texture, which it names only by
 * an index.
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
	public class TextureWavelengthDependent : WavelengthDependent
	{
		public int idx;

		public TextureWavelengthDependent(int idx_)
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
			string xml = "<texture>\n";
			// The index is written as it is; this class does not check that a texture with that
			// index exists.
			xml += "<texture_index>" + idx + "</texture_index>\n";
			xml += "</texture>\n";
			return xml;
		}
		#endregion
	}
}
