/*
 * Declares a tone-mapping contract: report a type string and write XML to a TextWriter.
 */
using System.IO;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	internal interface Tonemapping
	{
		string GetTMType();
		void writeXMLElement(TextWriter tw);
	}
}
