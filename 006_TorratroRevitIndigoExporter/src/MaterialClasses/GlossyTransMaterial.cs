/*
 * Holds a glossy transparent render material and the medium inside it, and writes both as XML. As
 * with the specular material, the medium element is emitted first and the material then points at
 * it through internal_medium_name. Medium and exponent must both be set before XML() is called;
 * the other channels are optional.
 */
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class GlossyTransMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public GlossyTransMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
			layer = 0;
			medium = null;
			exponent = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.GlossyTransMaterial;
		}

		public string XML()
		{
			// The medium is serialised before <material>, so the result contains two top-level
			// elements in this order.
			string s = medium.XML();

			s += "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<glossy_transparent>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// Exponent has no null check, unlike bump, displacement and emission, so it is a
			// required field.
			s += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";

			// The material links to its medium only through this name, escaped as it is in
			// medium.XML() above, so the two must stay identical.
			s += "\t\t<internal_medium_name>" + SerialisationUtils.serialiseStringXml(medium.name) + "</internal_medium_name>\n";

			if (bump != null)
				s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";

			if (disp != null)
				s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";

			if (emission != null)
				s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			s += "\t\t<layer>" + layer + "</layer>\n";

			s += "\t</glossy_transparent>\n";

			// Scatter follows </glossy_transparent> inside the material element.
			if (Scatter != null)
				s += Scatter.XML();

			s += "</material>\n\n";
			return s;
		}

		public string GetName()
		{
			return name;
		}

		public SceneNodeUID UniqueID { get; set; }
		public Scatter Scatter { get; set; }

		public int layer;
		public string name;

		public IndigoMedium medium;

		public WavelengthIndependent exponent;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;
	}
}
