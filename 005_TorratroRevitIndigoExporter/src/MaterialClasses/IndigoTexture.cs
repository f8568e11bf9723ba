/*
 * Describes one image texture: a file path, an exponent, the three numbers a, b and c, and a
 * texture-coordinate generator. It writes them as a texture element, with the generator's XML
 * nested at the end.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.Utility;

using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class IndigoTexture
	{
		public float exp;
		public float a;
		public float b;
		public float c;
		public String path;
		public TexCoordGeneration texCoordGen;

		public IndigoTexture(String path_, float exp_, float a_, float b_, float c_, TexCoordGeneration tex)
		{
			exp = exp_;
			a = a_;
			b = b_;
			c = c_;
			path = path_;
			texCoordGen = tex;
		}

		/// <summary>
		/// The path is wrapped in CDATA through the helper. Numbers are formatted in invariant
		/// culture, and the uv set index is always 0. texCoordGen must be set before this is
		/// called, because its XML is appended.
		/// </summary>
		public string XML()
		{
			string xml = "<texture>\n";
			xml += "<path>" + MaterialExportHelpers.convertMaterialName(this.path) + "</path>\n";
			xml += "<exponent>" + exp.ToString(CultureInfo.InvariantCulture) + "</exponent>\n";
			xml += "<a>" + a.ToString(CultureInfo.InvariantCulture) + "</a>\n";
			xml += "<b>" + b.ToString(CultureInfo.InvariantCulture) + "</b>\n";
			xml += "<c>" + c.ToString(CultureInfo.InvariantCulture) + "</c>\n";
			xml += "<uv_set_index>0</uv_set_index>\n";

			xml += texCoordGen.XML();

			xml += "</texture>\n";
			return xml;
		}
	}
}
