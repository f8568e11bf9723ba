/*
 * Lists seven material categories with explicit consecutive values from 0x2711 to 0x2717, so none
 * of them is zero.
 */
namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    public enum RevigoMaterialType
    {
        Matte = 0x2711,
        Glossy = 0x2712,
        Metal = 0x2713,
        CoatedMetal = 0x2714,
        Transparent = 0x2715,
        Translucent = 0x2716,
        External = 0x2717
    }
}
