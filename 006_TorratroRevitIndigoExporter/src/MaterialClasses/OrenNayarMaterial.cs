/*
 * Holds an Oren-Nayar render material and writes it as one <material> element with an <oren_nayar>
 * body. The constructor leaves every channel null, so callers must fill in at least albedo and
 * sigma before calling XML(). The output order is textures, albedo, sigma, the optional channels
 * that are non-null, layer, and then Scatter.
 */
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class OrenNayarMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public OrenNayarMaterial(string name_)
		{
			// The UID comes from a new SceneNodeUID and not from the name, so renaming a material
			// leaves its <uid> unchanged.
			UniqueID = new SceneNodeUID();
			name = name_;
			layer = 0;
			albedo = null;
			sigma = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.OrenNayarMaterial;
		}

		public string XML()
		{
			string s = "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<oren_nayar>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// Albedo and sigma are written without null checks, unlike bump, displacement and
			// emission, so both must be assigned before XML() runs or it throws a
			// NullReferenceException.
			s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
			s += "\t\t<sigma>\n" + sigma.XML() + "\t\t</sigma>\n";

			if (bump != null)
				s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";

			if (disp != null)
				s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";

			if (emission != null)
				s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			s += "\t\t<layer>" + layer + "</layer>\n";

			s += "\t</oren_nayar>\n";

			// Scatter is appended after </oren_nayar> closes but before </material>.
			if (Scatter != null)
				s += Scatter.XML();

			s += "</material>\n\n";
			return s;
		}

		public string GetName() { return name; }

		public SceneNodeUID UniqueID { get; set; }
		public Scatter Scatter { get; set; }

		public int layer;
		public string name;

		public WavelengthDependent albedo;
		public WavelengthIndependent sigma;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;
	}
}
