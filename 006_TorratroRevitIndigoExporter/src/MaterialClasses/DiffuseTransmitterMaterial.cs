/*
 * Holds a diffuse transmitter render material and serialises it as a <material> element wrapping
 * <diffuse_transmitter>. The constructor gives each instance a new UID and null channels. Callers
 * set the public fields and then call XML(), which writes textures, albedo, the optional channels,
 * layer and Scatter in that order.
 */
using System.Collections.Generic;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class DiffuseTransmitterMaterial : IndigoMaterial, IHasSceneNodeUID
	{
		public DiffuseTransmitterMaterial(string name_)
		{
			// The UID is a new SceneNodeUID for each instance and is independent of name_.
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
			return IndigoMaterialType.DiffuseTransmitterMaterial;
		}

		public string XML()
		{
			string s = "<material>\n";
			s += "\t<uid>" + UniqueID + "</uid>";
			s += "\t<name>" + SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			s += "\t<diffuse_transmitter>\n";

			////add textures
			foreach (IndigoTexture t in textures)
				s += t.XML();

			// Albedo is the only channel written without a null check, so it has to be set before
			// XML() is called.
			s += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";

			if (bump != null)
				s += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";

			if (disp != null)
				s += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				s += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";

			if (emission != null)
				s += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			// Layer is always written and defaults to 0 from the constructor.
			s += "\t\t<layer>" + layer + "</layer>\n";

			s += "\t</diffuse_transmitter>\n";

			// Scatter belongs to the outer <material>, after the transmitter element closes.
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
