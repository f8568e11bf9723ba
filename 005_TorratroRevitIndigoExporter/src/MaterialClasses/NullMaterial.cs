/*
 * Describes a null material: it has only a uid and a name, which is wrapped in CDATA, and its XML
 * holds an empty null_material element.
 */
using System;

using Autodesk.Revit.DB;

using Torratro;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class NullMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public String name;
		#region Material Members

		/// <summary>
		/// Each instance gets its own new uid object when it is built.
		/// </summary>
		public NullMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.NullMaterial;
		}

		/// <summary>
		/// The name goes through the CDATA helper, so markup characters in it are not parsed.
		/// </summary>
		public String XML()
		{
			String str = "<material>\n";
			str +=
			   "	<uid>" + UniqueID + "</uid>";
			str +=
			   "	<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			str +=
				"	<null_material/>\n";
			str +=
				"</material>\n\n";

			return str;
		}

		public String GetName()
		{
			return name;
		}

		public SceneNodeUID UniqueID { get; set; }

		public Scatter Scatter { get; set; }

		#endregion
	}
}
