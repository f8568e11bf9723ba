using System;
using System.IO; 

namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// Implementations write their own XML element directly to the supplied writer.
    /// </summary>
    public interface Tonemapping
    {
        String GetTMType();
        void writeXMLElement(TextWriter tw);

    }

}
