/*
 * Holds the settings of a plain diffuse render material and turns them into one <material> XML
 * element. The constructor gives each instance a new SceneNodeUID and leaves every channel null.
 * Callers fill the public fields, then XML() writes the textures first, then only the channels
 * that are set, then the layer, then any Scatter.
 */
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class DiffuseMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public DiffuseMaterial(string name_)
		{
			UniqueID = new SceneNodeUID();
			name = name_;
			layer = 0;
			albedo = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;

			textures = new List<IndigoTexture>();
		}

		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.DiffuseMaterial;
		}

		public string XML()
		{
			string s = "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<diffuse>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// Albedo is optional here, unlike in the Oren-Nayar and diffuse transmitter materials,
			// so a material with no channels set still produces an element holding just its
			// textures and layer.
			if (albedo != null)
				s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";

			if (bump != null)
				s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";

			if (disp != null)
				s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";

			if (emission != null)
				s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			// Layer is written even when it is left at its default of 0.
			s += "\t\t<layer>" + layer + "</layer>\n";

			s += "\t</diffuse>\n";

			// Scatter goes inside <material> but after </diffuse> closes, as a sibling of the type
			// element rather than a child of it.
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
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

	}
}
