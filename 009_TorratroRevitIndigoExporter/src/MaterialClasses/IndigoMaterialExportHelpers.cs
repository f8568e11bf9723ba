/*
 * Material classes that each turn their fields into an Indigo XML material fragment by string
 * concatenation, through GetMatType and XML. Constructors set every optional parameter to null and
 * create an empty texture list. XML writes an optional element only when its field is non-null,
 * but calls required parameters directly. That means albedo, sigma, exponent, blend and medium
 * must be set before XML runs. In every material that has a texture list, the textures are written
 * first inside the material body. The specular and glossy transparent materials put their medium's
 * XML ahead of the material and refer to it by name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	internal static class MaterialExportHelpers
	{
        //--------------------------------------------------------------------
        // General use helpers.
        public static String convertMaterialName(String name)
        {
            return "<![CDATA[" + name + "]]>";
        }
	}

	/// <summary>
	/// Writes only a name and an empty null_material element.
	/// </summary>
	public class NullMaterial : IndigoMaterial
	{
		public string name;

		public NullMaterial(string name_)
		{
			name = name_;
		}

		//gets the type of this material
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.NullMaterial;
		}

		//returns the XML descriping this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<null_material/>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// a_name and b_name refer to other materials by name. Their empty defaults produce empty CDATA
	/// sections unless they are set.
	/// </summary>
	public class BlendMaterial : IndigoMaterial
	{
		public string name;
		public string a_name;
		public string b_name;
		public bool step_blend;
		public WavelengthIndependent blend;
		public List<IndigoTexture> textures;

		public BlendMaterial(string name_)
		{
			name = name_;
			a_name = "";
			b_name = "";
			step_blend = false;
			blend = null;
			textures = new List<IndigoTexture>();
		}

		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.BlendMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<blend>\n";

			// Textures are written in list order, ahead of the parameters that refer to them by
			// index.
			foreach (IndigoTexture tex in textures) 
			{
				xmlString += tex.XML();
			}

			// blend has no null check, so leaving it null makes XML throw NullReferenceException.
			xmlString += "\t\t<blend>\n" + blend.XML() + "\t\t</blend>\n";

			xmlString += "\t\t<step_blend>";
			// Writes the literal lowercase text; bool.ToString() would give True or False instead.
			if (step_blend == true)
				xmlString += "true";
			else
				xmlString += "false";
			xmlString += "</step_blend>\n";

			xmlString += "\t\t<a_name>" + MaterialExportHelpers.convertMaterialName(a_name) + "</a_name>\n";
			xmlString += "\t\t<b_name>" + MaterialExportHelpers.convertMaterialName(b_name) + "</b_name>\n";
			
			xmlString += "\t</blend>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// albedo is required. bump, disp, base_emission and emission are optional, and layer defaults
	/// to 0.
	/// </summary>
	public class DiffuseMaterial : IndigoMaterial
	{
		public int layer;

		public string name;
		public WavelengthDependent albedo;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

		public DiffuseMaterial(string name_)
		{
			name = name_;
			layer = 0;
			albedo = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		//-----------------------------------------------------------------
		// Interface methods.
		//
		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.DiffuseMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<diffuse>\n";

			foreach (IndigoTexture tex in textures) {
				xmlString += tex.XML();
			}

			// albedo is called without a null check, so it must be set before XML is called.
			xmlString += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			// The layer is always written, as 0 when unchanged.
			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</diffuse>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// Like DiffuseMaterial, but sigma is also required.
	/// </summary>
	public class OrenNayarMaterial : IndigoMaterial
	{
		public int layer;

		public string name;
		public WavelengthDependent albedo;
		public WavelengthIndependent sigma;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

		public OrenNayarMaterial(string name_)
		{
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

		//-----------------------------------------------------------------
		// Interface methods.
		//
		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.OrenNayarMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<oren_nayar>\n";
			
			foreach (IndigoTexture tex in textures) 
			{
				xmlString += tex.XML();
			}

			xmlString += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";
			// sigma is called without a null check, so the constructor's null must be replaced
			// before export.
			xmlString += "\t\t<sigma>\n" + sigma.XML() + "\t\t</sigma>\n";
			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</oren_nayar>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// Same layout as DiffuseMaterial, written under a diffuse_transmitter element.
	/// </summary>
	public class DiffuseTransmitterMaterial : IndigoMaterial
	{
		public int layer;

		public string name;
		public WavelengthDependent albedo;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

		public DiffuseTransmitterMaterial(string name_)
		{
			name = name_;
			layer = 0;
			albedo = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		//-----------------------------------------------------------------
		// Interface methods.
		//
		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.DiffuseTransmitterMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<diffuse_transmitter>\n";

			foreach (IndigoTexture tex in textures) 
			{
				xmlString += tex.XML();
			}

			xmlString += "\t\t<albedo>\n" + albedo.XML() + "\t\t</albedo>\n";

			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</diffuse_transmitter>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// exponent is required. A non-empty nk_data replaces the diffuse and specular parameters, and
	/// ior starts at 1.
	/// </summary>
	public class PhongMaterial : IndigoMaterial
	{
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

		public PhongMaterial(string name_)
		{
			name = name_;
			layer = 0;
			nk_data = "";
			ior = 1;
			diffuse_albedo = null;
			spec_ref = null;
			exponent = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		//-----------------------------------------------------------------
		// Interface methods.
		//
		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.PhongMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			string xmlString = "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<phong>\n";

			foreach (IndigoTexture tex in textures) 
			{
				xmlString += tex.XML();
			}

			// float.ToString() uses the current culture, so the decimal separator written here
			// follows the machine's settings.
			xmlString += "\t\t<ior>" + ior.ToString() + "</ior>\n";
			xmlString += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";

			// When nk_data is set, diffuse_albedo and spec_ref are left out even if they are
			// non-null.
			if (nk_data != "")
			{
				// Unlike names and paths, nk_data is inserted as-is without a CDATA wrapper.
				xmlString += "\t\t<nk_data>" + nk_data + "</nk_data>\n";
			}
			else
			{
				if (diffuse_albedo != null)
					xmlString += "\t\t<diffuse_albedo>\n" + diffuse_albedo.XML() + "\t\t</diffuse_albedo>\n";
				if (spec_ref != null)
					xmlString += "\t\t<specular_reflectivity>\n" + spec_ref.XML() + "\t\t</specular_reflectivity>\n";
			}

			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</phong>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// medium is required, and transparent starts as true.
	/// </summary>
	public class SpecularMaterial : IndigoMaterial
	{
		public int layer;

		public string name;
		public bool transparent;

		public IndigoMedium medium;

		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

		public SpecularMaterial(string name_)
		{
			name = name_;
			layer = 0;
			transparent = true;
			medium = null;
			bump = null;
			disp = null;
			base_emission = null;
			emission = null;
			textures = new List<IndigoTexture>();
		}

		//-----------------------------------------------------------------
		// Interface methods.
		//
		//Returns the type of the material as an enum
		public IndigoMaterialType GetMatType()
		{
			return IndigoMaterialType.SpecularMaterial;
		}

		//Gets the XML represntation of this material
		public string XML()
		{
			// The medium element comes first, so the returned string is two sibling elements
			// rather than a single material.
			string xmlString = this.medium.XML();

			xmlString += "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<specular>\n";

			foreach (IndigoTexture tex in textures) 
			{
				xmlString += tex.XML();
			}

			xmlString += "\t\t<transparent>";
			if (transparent == true)
				xmlString += "true";
			else
				xmlString += "false";
			xmlString += "</transparent>\n";

			// Refers to the medium written above by its name, wrapped the same way, so the two
			// names always match.
			xmlString += "\t\t<internal_medium_name>" + MaterialExportHelpers.convertMaterialName(this.medium.name) + "</internal_medium_name>\n";

			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</specular>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}

	/// <summary>
	/// medium and exponent are both required; the rest follows the other materials.
	/// </summary>
	public class GlossyTransMaterial : IndigoMaterial
	{
		public int layer;

		public string name;

		public IndigoMedium medium;

		public WavelengthIndependent exponent;
		public WavelengthIndependent bump;
		public WavelengthIndependent disp;
		public WavelengthDependent base_emission;
		public WavelengthDependent emission;

		public List<IndigoTexture> textures;

		public GlossyTransMaterial(string name_)
		{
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

		//The medium comes first; the material names it as its inside.
		public string XML()
		{
			string xmlString = this.medium.XML();

			xmlString += "<material>\n";
			xmlString += "\t<name>" + MaterialExportHelpers.convertMaterialName(name) + "</name>\n";
			xmlString += "\t<glossy_transparent>\n";

			foreach (IndigoTexture tex in textures)
			{
				xmlString += tex.XML();
			}

			// exponent is called without a null check, so it must be set before XML is called.
			xmlString += "\t\t<exponent>\n" + exponent.XML() + "\t\t</exponent>\n";
			xmlString += "\t\t<internal_medium_name>" + MaterialExportHelpers.convertMaterialName(this.medium.name) + "</internal_medium_name>\n";

			if (bump != null)
				xmlString += "\t\t<bump>\n" + bump.XML() + "\t\t</bump>\n";
			if (disp != null)
				xmlString += "\t\t<displacement>\n" + disp.XML() + "\t\t</displacement>\n";

			if (base_emission != null)
				xmlString += "\t\t<base_emission>\n" + base_emission.XML() + "\t\t</base_emission>\n";
			if (emission != null)
				xmlString += "\t\t<emission>\n" + emission.XML() + "\t\t</emission>\n";

			xmlString += "\t\t<layer>" + layer.ToString() + "</layer>\n";
			xmlString += "\t</glossy_transparent>\n";
			xmlString += "</material>\n";

			return xmlString;
		}
	}
}
