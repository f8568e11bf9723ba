using System;
using System.IO; 

namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// Implementations write their own XML element directly to the supplied writer.
    /// </summary>
    public partial interface Tonemapping
    {
    }

}
