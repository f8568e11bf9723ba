/*
 * Contract for tonemapping settings that return a type name and write their XML element to a
 * TextWriter.
 */
using System.IO;

namespace Torratro.Revit.IndigoExporter
{
    public interface Tonemapping
    {
        string GetTMType();
        void writeXMLElement(TextWriter tw);
    }
}
