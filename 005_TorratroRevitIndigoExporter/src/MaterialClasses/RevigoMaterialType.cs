/*
 * Lists material kinds numbered from 10001, so Glossy is 10002 and External is 10007.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum RevigoMaterialType
    {
        Matte = 10001,
        Glossy,
        Metal,
        CoatedMetal,
        Transparent,
        Translucent,
        External
    }
}
