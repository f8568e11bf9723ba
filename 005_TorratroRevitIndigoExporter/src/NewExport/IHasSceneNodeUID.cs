/*
 * Requires implementers to expose a readable and writable scene node UID.
 */
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    public interface IHasSceneNodeUID
    {
        SceneNodeUID UniqueID
        {
            get;
            set;
        }
    }
}
