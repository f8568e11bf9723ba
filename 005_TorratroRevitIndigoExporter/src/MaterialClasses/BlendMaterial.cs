/*
 * Describes a material that blends two other materials, which it refers to by their uids. The
 * blend amount comes from a wavelength-independent parameter, and step_blend sets a flag. XML
 * writes any attached textures, then the blend parameter, the flag and the two material uids.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Torratro;
using Torratro.Revit.IndigoExporter.NewExport;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class BlendMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public String name;
		public SceneNodeUID a_uid;
		public SceneNodeUID b_uid;
		public bool step_blend;
		public WavelengthIndependent blend;
		public List<IndigoTexture> textures;
		#region Material Members

		/// <summary>
		/// The blend starts as null and must be assigned before XML is called, because XML calls
		/// blend.XML(). a_uid and b_uid start as new uid objects and are normally replaced with the
		/// uids of the two materials.
		/// </summary>
		public BlendMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
			a_uid = new SceneNodeUID();
			b_uid = new SceneNodeUID();
			step_blend = false;
			blend = null;
			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.BlendMaterial;
		}

		public String XML()
		{
			String str = "<material>\n";
			str +=
			   "	<uid>" + UniqueID + "</uid>";
			str +=
			   "	<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			str +=
				"	<blend>\n";

			// Textures are written before the blend parameter, so a texture-driven blend can refer
			// to them.
			foreach (IndigoTexture t in textures)
			{
				str += t.XML();
			}

			str +=
				"		<blend>\n" +
				blend.XML() +
				"		</blend>\n";

			str +=
				"		<step_blend>";
			// Written as lowercase true or false text rather than through bool.ToString, which
			// would give True or False.
			if (step_blend)
				str += "true";
			else
				str += "false";
			str +=
				"</step_blend>\n";

			// The two uids are written as they are; this class does not check that they match
			// exported materials.
			str +=
				"		<a_mat_uid>" + a_uid + "</a_mat_uid>\n";
			str +=
				"		<b_mat_uid>" + b_uid + "</b_mat_uid>\n";
			str +=
				"	</blend>\n";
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
