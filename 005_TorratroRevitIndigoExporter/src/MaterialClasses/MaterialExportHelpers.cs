/*
 * Wraps text in a CDATA section so that names containing markup characters pass into the XML
 * without being parsed.
 */
using System;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	static class MaterialExportHelpers
	{
		public static String convertMaterialName(String name)
		{
			return "<![CDATA[" + name + "]]>";
		}
	}
}
