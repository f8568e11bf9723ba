/*
 * Declares tone mapping that reports a type string and writes its XML element to a given writer.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using System.IO;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    interface Tonemapping
    {
        string GetTMType();
        void writeXMLElement(TextWriter tw);
    }
}
