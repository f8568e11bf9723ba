/*
 * Holds a Phong render material and serialises it as a <material> element wrapping <phong>.
 * Callers fill the public fields and then call XML(), which writes textures, ior, exponent, then
 * either measured nk data or the diffuse and specular colours, then the optional channels, layer
 * and Scatter. The nk_data field selects between those two ways of describing the surface.
 */
using System.Collections.Generic;
using System.Globalization;

using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class PhongMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public PhongMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
			layer = 0;
			// An empty string means "no nk data". XML() compares only against "", so a null value
			// would take the nk_data branch and write an empty tag.
			nk_data = "";
			ior = 1.0f;
			diffuse_albedo = null;
			spec_ref = null;
			exponent = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;

			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.PhongMaterial;
		}

		public string XML()
		{
			string s = "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<phong>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// Invariant culture keeps the decimal point, so an ior of 1.5 is written as "1.5" even
			// under a locale that would format it as "1,5".
			s += "\t\t<ior>" + ior.ToString(CultureInfo.InvariantCulture) + "</ior>\n";
			// Exponent is written without a null check, so it must be assigned before XML() is
			// called.
			s += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";


			// When nk_data is non-empty it replaces diffuse_albedo and spec_ref entirely, and
			// those two fields are ignored even if they are set. For example, nk_data "gold" with
			// a diffuse_albedo set still writes only <nk_data>gold</nk_data>.
			if (nk_data != "")
			{
				//add nk data
				s += "\t\t<nk_data>" + nk_data + "</nk_data>\n";

			}
			else
			{
				if (diffuse_albedo != null)
					s += "\t\t<diffuse_albedo>\n" + diffuse_albedo.XML() + "\t\t</diffuse_albedo>\n";

				if (spec_ref != null)
					s += "\t\t<specular_reflectivity>\n" + spec_ref.XML() + "\t\t</specular_reflectivity>\n";
			}

			if (bump != null)
				s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";

			if (disp != null)
				s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";

			if (emission != null)
				s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			s += "\t\t<layer>" + layer + "</layer>\n";

			s += "\t</phong>\n";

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

		public string nk_data;
		public float ior;

		public WavelengthDependent diffuse_albedo;
		public WavelengthDependent spec_ref;
		public WavelengthIndependent exponent;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;
	}
}
