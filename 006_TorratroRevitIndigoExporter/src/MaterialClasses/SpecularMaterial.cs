/*
 * Holds a specular (mirror or glass-like) render material together with the medium it encloses,
 * and serialises both. XML() writes the medium element first and then a <material> element that
 * refers to that medium by name. Because the medium is dereferenced without a check, callers must
 * assign it before XML() is called.
 */
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class SpecularMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public SpecularMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
			layer = 0;
			// New specular materials start out transparent; clear this flag for an opaque mirror.
			transparent = true;
			medium = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;

			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.SpecularMaterial;
		}

		public string XML()
		{
			// The returned string holds two sibling elements, the medium and then the material, so
			// whatever includes this output receives the medium definition ahead of the material
			// that names it.
			string s = medium.XML();

			s += "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<specular>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// The literals "true" and "false" are written in lowercase rather than with
			// bool.ToString(), which would produce "True" or "False".
			s += "\t\t<transparent>";
			if (transparent)	s+="true";
			else				s+="false";
			s += "</transparent>\n";

			// The name is escaped as the material name is, and it has to match the name inside
			// the medium element written above.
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

			s += "\t</specular>\n";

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
		public bool transparent;

		public IndigoMedium medium;

		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;
	}
}
