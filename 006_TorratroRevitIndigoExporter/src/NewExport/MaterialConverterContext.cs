/*
 * Groups one material's conversion inputs as public fields: its appearance asset, name, base
 * colour, a scene node ID and extra texture paths.
 */
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    class MaterialConverterContext
    {
        public Autodesk.Revit.Utility.Asset mat_appearance;
        public string material_name;
        public Autodesk.Revit.DB.Color base_colour;
        public SceneNodeUID null_mat_uid;

        public string[] additional_texture_paths;
    }
}
