/*
 * Gives an object a settable SceneNodeUID, which IndigoMaterial inherits.
 */
namespace Torratro.Revit.IndigoExporter.NewExport
{
	public interface IHasSceneNodeUID
	{
		SceneNodeUID UniqueID { get; set; }
	}
}
