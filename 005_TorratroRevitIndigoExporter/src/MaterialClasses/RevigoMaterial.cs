/*
 * Serializable material model for the exporter. The abstract RevigoMaterial holds shared
 * parameters and defaults, and each subclass turns them into Indigo material objects through
 * GetIndigoXML, drawing IDs from the shared counter. Texture placement scales UVs by FeetToMeters
 * divided by sampleWidth, with aspectRatio applied to V only. A Translucency above zero makes
 * matte and glossy materials emit three materials: the primary renamed with "_blend_", a diffuse
 * transmitter and a blend material that takes the plain name. RevigoMaterialItem pairs a Revit
 * material with its exporter material.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	/// <summary>
	/// Describes a texture file and its placement; a, b and c are passed unchanged to
	/// IndigoTexture, and a new texture has sampleWidth and aspectRatio set to 1.
	/// </summary>
	[Serializable()]
	public class RevigoTexture
	{

		public RevigoTexture()
		{
			a = 0.0f;
			b = 1.0f;
			c = 0.0f;
			sampleWidth = 1.0f;
			aspectRatio = 1.0f;
		}

		public bool IsValid()
		{
			// filename must be set before this is called, since its Length is read first; true
			// only for a non-empty path to an existing file.
			if (filename.Length > 0 && File.Exists(filename))
				return true;

			return false;
		}

		public String filename;
		public float a;
		public float b;
		public float c;
		public float aspectRatio;
		public float sampleWidth;
		
	}

	public class RevigoMaterialItem
	{
		public RevigoMaterialItem(Autodesk.Revit.DB.Material mat_, RevigoMaterial revigoMat_)
		{
			this.revitMat = mat_;
			this.revigoMat = revigoMat_;
		}

		/// <summary>
		/// The item displays as the Revit material's name wherever ToString is used.
		/// </summary>
		public override string ToString() { return revitMat.Name; }

		public Autodesk.Revit.DB.Material revitMat;
		public RevigoMaterial revigoMat;
	}



	[Serializable()]
	public abstract class RevigoMaterial
	{
		public abstract RevigoMaterialType GetMatType();

		/// <summary>
		/// Returns the XML of every material the instance expands to, concatenated, and advances
		/// uidCounter once per emitted material.
		/// </summary>
		public abstract String GetIndigoXML(ref UIDCounter uidCounter);

		// Constructor
		public RevigoMaterial()
		{
			// Initializing this here as well as in the DatabaseManager ApplyConventionalMaterial function
			Albedo = null;
			// Null textures mean none: each use checks for null and for IsValid before writing a
			// texture.
			Bump = null;
			Displacement = null;
			Emission = null;

			IOR = 1.52f;
			Exponent = 10.0f;
			Translucency = 0.0f;

			Color = new Vec3f(0.8f, 0.8f, 0.8f);

			AbsorptionColor = new Vec3f(0.0f, 0.0f, 0.0f);

			GlossyTransparent = false;
			ArchitecturalGlass = true;

			NkName = "al.nk";

			ExternalMaterialSampleWidth = 1.0f;
			ExternalMaterialAspectRatio = 1.333f;
		}

		public String GetName() { return Name; }

		// Code copied from indigo importer plugin for Revit
		public float IndigoExponent()
		{
			// Maps Exponent on a 0–100 scale to an Indigo exponent between 1e6 and 8. Example: 0
			// gives K=0 and 1e6; the default 10 gives K=1e-4 and about 74074; 100 gives K=1 and 8.
			// Values above 100 fall below 8.
			double e = (double)Exponent / 100.0;
			double K = Math.Pow(e, 4.0);
			double min_exp = 8.0;

			// Revigo's 'Infinity' specifier is 100
			double max_exp = 1e6;

			return (float)(1.0 / (1.0 / max_exp + K * (1.0 / min_exp - 1.0 / max_exp)));
		}

		public float IndigoSigma()
		{
			// Example: a Sigma of 30 becomes 0.3.
			return Sigma / 100.0f;
		}

		public IndigoTexture GetBumpTexture()
		{
			// Requires Bump to be non-null. Example: sampleWidth 2 and aspectRatio 1.5 give U
			// scale 0.5×FeetToMeters and V scale 0.75×FeetToMeters. This texture passes 1.0 where
			// albedo textures pass 2.2.
			float scaleFactor = 1.0f / Bump.sampleWidth;

			return new IndigoTexture(Bump.filename, 1.0f, Bump.a, Bump.b, Bump.c,
				new UVTexCoordGeneration(
				new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
				0.0f, scaleFactor * Bump.aspectRatio * (float)RevigoConstants.FeetToMeters),
				new Vec2f(0.0f)));
		}

		// Properties
		public String Name { get; set; }

		public float IOR { get; set; }
		public float Exponent { get; set; }
		public float Translucency { get; set; }
		public bool GlossyTransparent { get; set; }
		/// <summary>
		/// Only the albedo texture depends on this flag; bump textures are used whenever they are
		/// valid.
		/// </summary>
		public bool UseTexture { get; set; }
		public String NkName { get; set; }

		// The color is only used if its a glossy or a matte material
		public Vec3f Color { get; set; }

		// The absorption color is only used if its a metal material
		public Vec3f AbsorptionColor { get; set; }

		// The textures
		public RevigoTexture Albedo { get; set; }
		public RevigoTexture Bump { get; set; }
		public RevigoTexture Displacement { get; set; }
		public RevigoTexture Emission { get; set; }

		// Property for setting the sigma value (Matte - yes, Glossy - no)
		public float Sigma { get; set; }

		// Other things - a material that is pointing to an external material - for example an external wood archive
		// The materials path will hold the current path to the whole external material - though we'll hold the root name just in case it isn't valid
		public String ExternalMaterialPath { get; set; }
		public String ExternalMaterialRootName { get; set; }

		// External Materials sample width (by default, it's 1 foot
		public float ExternalMaterialSampleWidth { get; set; }

		// The materials preview image
		public Bitmap PreviewImageBitmap { get; set; }

		// A property as whether or not it i an architectural glass material
		public bool ArchitecturalGlass { get; set; }

		// The aspect ratio for an external material
		public float ExternalMaterialAspectRatio { get; set; }
	}


	[Serializable()]
	public class RevigoMatteMaterial : RevigoMaterial
	{
		// Constructors
		public RevigoMatteMaterial(String name_)
		{
			Name = name_;
		}

		// RevigoMaterial interface functions
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Matte;
		}

		public override String GetIndigoXML(ref UIDCounter uidCounter)
		{
			// textureIndex is the position in mat.textures that the next added texture takes. With
			// an albedo texture the bump gets index 1; without one it gets index 0.
			int textureIndex = 0;

			String primaryString;
			String nameToUse;

			// A translucent material renames its primary part so the blend material written last
			// can take the plain Name.
			if (Translucency > 0)
			{
				nameToUse = Name + "_blend_";
			}
			else
			{
				nameToUse = Name;
			}

			// Sigma is not set by the base constructor, so it starts at 0 and a material takes the
			// diffuse branch until Sigma is raised above zero.
			if (Sigma > 0)
			{
				OrenNayarMaterial mat = new OrenNayarMaterial(nameToUse);

				if (UseTexture && (Albedo != null) && Albedo.IsValid())
				{
					float scaleFactor = 1.0f / Albedo.sampleWidth;

					mat.textures.Add(new IndigoTexture(Albedo.filename, 2.2f, Albedo.a, Albedo.b, Albedo.c,
						new UVTexCoordGeneration(
						new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
						0.0f, scaleFactor * Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
						new Vec2f(0.0f))));

					mat.albedo = new TextureWavelengthDependent(textureIndex);
					++textureIndex;
				}
				else
				{
					mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

				mat.sigma = new ConstantWavelengthIndependent(IndigoSigma());

				if (Bump != null && Bump.IsValid())
				{
					mat.textures.Add(GetBumpTexture());
					mat.bump = new TextureWavelengthIndependent(textureIndex);
					++textureIndex;
				}

				// The ID is taken only after the material is fully built; when translucent, IDs
				// are taken in the order primary, transmitter, blend.
				mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

				primaryString = mat.XML();
			}
			else
			{
				DiffuseMaterial mat = new DiffuseMaterial(nameToUse);

				if (UseTexture && (Albedo != null) && Albedo.IsValid())
				{
					float scaleFactor = 1.0f / Albedo.sampleWidth;

					mat.textures.Add(new IndigoTexture(Albedo.filename, 2.2f, Albedo.a, Albedo.b, Albedo.c,
						new UVTexCoordGeneration(
						new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
							0.0f, scaleFactor * Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
						new Vec2f(0.0f))));

					mat.albedo = new TextureWavelengthDependent(textureIndex);
					++textureIndex;
				}
				else
				{
					mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

				if (Bump != null && Bump.IsValid())
				{
					mat.textures.Add(GetBumpTexture());
					mat.bump = new TextureWavelengthIndependent(textureIndex);
					++textureIndex;
				}

				mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

				primaryString = mat.XML();
			}

			if (Translucency > 0)
			{
				// The transmitter has its own texture list, so indexing starts again at 0.
				textureIndex = 0;

				DiffuseTransmitterMaterial transmitmat = new DiffuseTransmitterMaterial(Name + "_diffuse_trans_");

				if (UseTexture && (Albedo != null) && Albedo.IsValid())
				{
					float scaleFactor = 1.0f / Albedo.sampleWidth;

					// The transmitter's albedo texture passes 1.0 where the primary's passes 2.2;
					// its constant colour still passes 2.2.
					transmitmat.textures.Add(new IndigoTexture(Albedo.filename, 1.0f, Albedo.a, Albedo.b, Albedo.c,
						new UVTexCoordGeneration(
						new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
							0.0f, scaleFactor * Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
						new Vec2f(0.0f))));

					transmitmat.albedo = new TextureWavelengthDependent(textureIndex);
					++textureIndex;
				}
				else
				{
					transmitmat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

				if (Bump != null && Bump.IsValid())
				{
					transmitmat.textures.Add(GetBumpTexture());
					transmitmat.bump = new TextureWavelengthIndependent(textureIndex);
					++textureIndex;
				}

				BlendMaterial blendmat = new BlendMaterial(Name);
				// Example: Translucency 25 gives a blend value of 0.25.
				blendmat.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

				transmitmat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
				blendmat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

				// Output order is primary, transmitter, blend.
				return primaryString + transmitmat.XML() + blendmat.XML();
			}

			return primaryString;
		}



	}

	[Serializable()]
	public class RevigoGlossyMaterial : RevigoMaterial
	{
		// Constructors
		public RevigoGlossyMaterial(String name_)
		{
			Name = name_;
		}

		// RevigoMaterial interface functions
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Glossy;
		}

		public override String GetIndigoXML(ref UIDCounter uidCounter)
		{
			int textureIndex = 0;

			String primaryString;
			String nameToUse;

			if (Translucency > 0)
			{
				nameToUse = Name + "_blend_";
			}
			else
			{
				nameToUse = Name;
			}

			// Glossy materials always use a Phong material; IOR defaults to 1.52 from the base
			// constructor.
			PhongMaterial mat = new PhongMaterial(nameToUse);

			if (UseTexture && (Albedo != null) && Albedo.IsValid())
			{
				float scaleFactor = 1.0f / Albedo.sampleWidth;

				mat.textures.Add(new IndigoTexture(Albedo.filename, 2.2f, Albedo.a, Albedo.b, Albedo.c,
					new UVTexCoordGeneration(
					new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
						0.0f, scaleFactor * Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
					new Vec2f(0.0f))));

				mat.diffuse_albedo = new TextureWavelengthDependent(textureIndex);
				++textureIndex;
			}
			else
			{
				mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
			}

			if (Bump != null && Bump.IsValid())
			{
				mat.textures.Add(GetBumpTexture());
				mat.bump = new TextureWavelengthIndependent(textureIndex);
				++textureIndex;
			}

			mat.exponent = new ConstantWavelengthIndependent(IndigoExponent());

			mat.ior = IOR;

			mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

			primaryString = mat.XML();

			// Same translucency expansion and ID order as the matte material.
			if (Translucency > 0)
			{
				textureIndex = 0;

				DiffuseTransmitterMaterial transmitmat = new DiffuseTransmitterMaterial(Name + "_diffuse_trans_");

				if (UseTexture && (Albedo != null) && Albedo.IsValid())
				{
					float scaleFactor = 1.0f / Albedo.sampleWidth;

					transmitmat.textures.Add(new IndigoTexture(Albedo.filename, 1.0f, Albedo.a, Albedo.b, Albedo.c,
						new UVTexCoordGeneration(
						new Matrix2f(scaleFactor * (float)RevigoConstants.FeetToMeters, 0.0f,
							0.0f, scaleFactor * Albedo.aspectRatio * (float)RevigoConstants.FeetToMeters),
						new Vec2f(0.0f))));

					transmitmat.albedo = new TextureWavelengthDependent(textureIndex);
					++textureIndex;
				}
				else
				{
					transmitmat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

				if (Bump != null && Bump.IsValid())
				{
					transmitmat.textures.Add(GetBumpTexture());
					transmitmat.bump = new TextureWavelengthIndependent(textureIndex);
					++textureIndex;
				}

				BlendMaterial blendmat = new BlendMaterial(Name);
				blendmat.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

				transmitmat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
				blendmat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

				return primaryString + transmitmat.XML() + blendmat.XML();
			}

			return primaryString;
		}

	}

	[Serializable()]
	public class RevigoMetalMaterial : RevigoMaterial
	{

		// Constructors
		public RevigoMetalMaterial(String name_)
		{
			Name = name_;
		}

		// RevigoMaterial interface functions
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Metal;
		}

		public override String GetIndigoXML(ref UIDCounter uidCounter)
		{
			int textureIndex = 0;

			// Metal ignores Color, Albedo and Translucency and always emits exactly one material
			// with one ID.
			PhongMaterial indMat = new PhongMaterial(Name);

			// Setup our default-style properties
			indMat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.0f), 2.2f));

			// With the default NkName this gives "nkdata/al.nk".
			indMat.nk_data = "nkdata/" + NkName;

			indMat.exponent = new ConstantWavelengthIndependent(IndigoExponent());

			// The IOR is fixed at 10 and the IOR property is ignored.
			indMat.ior = 10.0f;

			if (Bump != null && Bump.IsValid())
			{
				indMat.textures.Add(GetBumpTexture());
				indMat.bump = new TextureWavelengthIndependent(textureIndex);
				++textureIndex;
			}

			indMat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();

			return indMat.XML();
		}
	}




}
