/*
 * Holds the uid of a scatter node and writes it as a scatter_uids block, or writes nothing if the
 * uid is not valid.
 */
using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	[System.Serializable]
	public class Scatter
	{
		public SceneNodeUID scatter_uid;

		public Scatter(SceneNodeUID scatter_uid)
		{
			this.scatter_uid = scatter_uid;
		}

		public string XML()
		{
			// Returning an empty string lets callers append the result without checking the uid
			// first.
			if(!scatter_uid.valid())
				return "";

			return "\r\n\t\t<scatter_uids>\r\n\t\t\t<uid>" + scatter_uid + "</uid>\r\n\t\t</scatter_uids>\n";
		}
	}
}
