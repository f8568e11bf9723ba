using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Revit.DB;
using System.Xml;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
    /// <summary>
    /// a, b and c are passed on as black level, white level and offset. UV scale is 1 /
    /// sampleWidth, and v is further scaled by aspectRatio: width 2 and aspect 1.5 give (0.5,
    /// 0.75).
    /// </summary>
    [Serializable ()]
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
        public Boolean IsValid()
        {
            // True only when a filename is set and the file exists at the time of the call, so a
            // texture can become invalid between exports.
            if(filename.Length > 0)
            {
                if(File.Exists(filename))
                    return true;
                else
                    return false;
            }
            else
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
            revitMat = mat_;
            revigoMat = revigoMat_;
		}

        public override string ToString()
        {
            return (revitMat.Name);
        }

        public Autodesk.Revit.DB.Material revitMat;
        public RevigoMaterial revigoMat;
    }
	
	[Serializable()]
	public abstract class RevigoMaterial
	{
		public RevigoMaterial()
		{
			//Initialize default properties
			Albedo = null;
			Bump = null;
			Displacement = null;
			Emission = null;
			// Defaults that every subclass inherits. ArchitecturalGlass starts true, so
			// transparent materials default to the specular branch.
			IOR = 1.52f;
			Exponent = 10.0f;
			Translucency = 0.0f;
			Color = new Vec3f(0.8f,0.8f,0.8f);
			AbsorptionColor = new Vec3f(0.0f, 0.0f, 0.0f);

			GlossyTransparent = false;
			ArchitecturalGlass = true;
			NkName = "al.nk";
			ExternalMaterialSampleWidth = 1.0f;
            ExternalMaterialAspectRatio = 1.333f;
		}

		//Provide a c++ style get().
		public string GetName()
		{
			return Name;
		}

		/// <summary>
		/// Maps Exponent 0..100 to a Phong exponent from 1,000,000 down to 8 through a fourth
		/// power. For example, 50 gives about 128 and 10 gives about 74,000.
		/// </summary>
		public float IndigoExponent()
		{
			double o = Exponent / 100.0;

			//Raise this to the fourth power
			double a = Math.Pow(o,4.0);
			double minStep = 8.0;
			double maxStep = 1000000.0;
	
			double exponent = 1.0 / (1.0 / maxStep + a * (1.0 / minStep - 1.0 / maxStep));
			return (float)(exponent);
		}
		/// <summary>
		/// Sigma is kept in 0..100 and written as 0..1, so 30 becomes 0.3.
		/// </summary>
		public float IndigoSigma()
		{
			return Sigma / 100.0f;
		}

		/// <summary>
		/// Bump heights are read with gamma 1.0 (linear). Callers check that Bump is not null and
		/// IsValid first.
		/// </summary>
		public IndigoTexture GetBumpTexture()
		{
			float uv_scale = 1.0f / Bump.sampleWidth;
			float uv_aspectRatio = Bump.aspectRatio;

			return new IndigoTexture(Bump.filename,
									1.0f,
									Bump.a,
									Bump.b,
									Bump.c,
									new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio)));
		}

		public abstract RevigoMaterialType GetMatType();

		public abstract String GetIndigoXML();
		public String Name { get; set; }
        public float IOR { get; set; }
        public float Exponent { get; set; }
        public float Translucency { get; set; }
        public Boolean GlossyTransparent { get; set; }
        public Boolean UseTexture { get; set; }
        public String NkName { get; set; }
        public Vec3f Color { get; set; } 
        public Vec3f AbsorptionColor { get; set; } 
        public RevigoTexture Albedo { get; set; }  
        public RevigoTexture Bump { get; set; } 
        public RevigoTexture Displacement { get; set; } 
        public RevigoTexture Emission { get; set; }
        public float Sigma { get; set; }
        public String ExternalMaterialPath { get; set; }
        public String ExternalMaterialRootName { get; set; }
        public float ExternalMaterialSampleWidth { get; set; }
        public Bitmap PreviewImageBitmap { get; set; }
        public Boolean ArchitecturalGlass { get; set; }
        public float ExternalMaterialAspectRatio { get; set; }
	}
	
	[Serializable()]
	public class RevigoMatteMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Matte;
		}

		/// <summary>
		/// With Translucency &gt; 0, three materials are written: the opaque part as Name_blend_, a
		/// diffuse transmitter as Name_diffuse_trans_, and a blend named Name. Geometry therefore
		/// always refers to Name.
		/// </summary>
		public override String GetIndigoXML()
		{
			// Texture indices are positions in this material's own textures list. Albedo is added
			// first and gets 0, so bump is 0 or 1.
			int texturesUsed = 0;

			String opaqueXml;
			String base_name;
			if(Translucency > 0)
			{
				base_name = Name + "_blend_";
			}
			else
			{
				base_name = Name;
			}

			//Write opaque part
			if(Sigma > 0.0)
			{
				OrenNayarMaterial m = new OrenNayarMaterial(base_name);

                if (UseTexture && Albedo != null && Albedo.IsValid())
				{	
					float uv_scale = 1.0f / Albedo.sampleWidth;
					float uv_aspectRatio = Albedo.aspectRatio;

					m.textures.Add(new IndigoTexture(Albedo.filename, 
											2.2f, //Diffuse color textures are in RGB colorspace
											Albedo.a,  //should be black level = 0 relative to [0, 1] floating point values
											Albedo.b,   //should be white level = 1 relative to [0, 1] floating point values
											Albedo.c , //should be displacement offset = 0
											new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio))
											)
					);

					m.albedo = new TextureWavelengthDependent(texturesUsed++);
				}
				else
				{
					m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

				m.sigma = new ConstantWavelengthIndependent(IndigoSigma());

                if (Bump != null && Bump.IsValid())
				{
					m.textures.Add(GetBumpTexture());
					m.bump = new TextureWavelengthIndependent(texturesUsed ++);
				}

				opaqueXml = m.XML();
			}
			else
			{
				//Indigo specifies sigmas in range 0 - 100, which is confusing.  If this option is false, treate it as a diffuse material
				DiffuseMaterial m = new DiffuseMaterial(base_name);

                if (UseTexture && Albedo != null && Albedo.IsValid())
				{
					float uv_scale = 1.0f / Albedo.sampleWidth;
					float uv_aspectRatio = Albedo.aspectRatio;

					m.textures.Add(new IndigoTexture(Albedo.filename, 
											2.2f, //Diffuse color textures are in RGB colorspace
											Albedo.a,  //should be black level = 0 relative to [0, 1] floating point values
											Albedo.b,   //should be white level = 1 relative to [0, 1] floating point values
											Albedo.c , //should be displacement offset = 0
											new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio))
											)
					);

					m.albedo = new TextureWavelengthDependent(texturesUsed++);
				}
				else
				{
					m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}

                if (Bump != null && Bump.IsValid())
				{
					m.textures.Add(GetBumpTexture());
					m.bump = new TextureWavelengthIndependent(texturesUsed++);
				}

				opaqueXml = m.XML();
			}
	
			if(Translucency > 0.0)
			{
				//Write transparent part
				texturesUsed = 0;

				DiffuseTransmitterMaterial m = new DiffuseTransmitterMaterial(Name + "_diffuse_trans_");

                if (UseTexture && Albedo != null && Albedo.IsValid())
				{
					float uv_scale = 1.0f / Albedo.sampleWidth;
					float uv_aspectRatio = Albedo.aspectRatio;

					m.textures.Add(new IndigoTexture(Albedo.filename, 
											1.0f, //diffuse translucency logic is in linear space
											Albedo.a,  //should be black level = 0 relative to [0, 1] floating point values
											Albedo.b,   //should be white level = 1 relative to [0, 1] floating point values
											Albedo.c , //should be displacement offset = 0
											new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio))
											)
					);

					m.albedo = new TextureWavelengthDependent(texturesUsed++);
				}
				else
				{
					m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}
				
                if (Bump != null && Bump.IsValid())
				{
					m.textures.Add(GetBumpTexture());
					m.bump = new TextureWavelengthIndependent(texturesUsed++);
				}

				BlendMaterial blend = new BlendMaterial(Name);
				blend.a_name = base_name;
				blend.b_name = Name + "_diffuse_trans_";

				// Translucency is given in percent; 25 gives a blend weight of 0.25.
				blend.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

				return opaqueXml + m.XML() + blend.XML();
			}

			return opaqueXml;
		}

		public RevigoMatteMaterial(string name_)
		{
			Name = name_;
		}
	}
	
	[Serializable()]
	public class RevigoGlossyMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Glossy;
		}

		/// <summary>
		/// Same layering and naming as the matte material, using Phong for the opaque part.
		/// </summary>
		public override String GetIndigoXML()
		{
			int textures_used = 0;

			String result_str;
			String base_name;
			if(Translucency > 0)
			{
				base_name = Name + "_blend_";
			}
			else
			{
				base_name = Name;
			}


			//Set up main material
			PhongMaterial mat = new PhongMaterial(base_name);

            if (UseTexture && Albedo != null && Albedo.IsValid())
			{
				float uv_scale = 1.0f / Albedo.sampleWidth;
				float uv_aspectRatio = Albedo.aspectRatio;

				mat.textures.Add(new IndigoTexture(Albedo.filename, 
										2.2f, //Diffuse color textures are in RGB colorspace
										Albedo.a,  //should be black level = 0 relative to [0, 1] floating point values
										Albedo.b,   //should be white level = 1 relative to [0, 1] floating point values
										Albedo.c , //should be displacement offset = 0
										new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio))
										)
				);

				mat.diffuse_albedo = new TextureWavelengthDependent(textures_used++);
			}
			else
			{
				mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color , 2.2f));
			}

            if (Bump != null && Bump.IsValid())
            {
                mat.textures.Add(GetBumpTexture());
                mat.bump = new TextureWavelengthIndependent(textures_used++);
            }

			mat.exponent = new ConstantWavelengthIndependent(IndigoExponent());
			mat.ior  = IOR;

			result_str = mat.XML();

			if(Translucency > 0.0)
			{
				//Write the translucent part
				textures_used = 0;

				DiffuseTransmitterMaterial m = new DiffuseTransmitterMaterial(Name + "_diffuse_trans_");

                if (UseTexture && Albedo != null && Albedo.IsValid())
				{					
					float uv_scale = 1.0f / Albedo.sampleWidth;
					float uv_aspectRatio = Albedo.aspectRatio;

					m.textures.Add(new IndigoTexture(Albedo.filename, 
											1.0f, //diffuse translucency logic is in linear space
											Albedo.a,  //should be black level = 0 relative to [0, 1] floating point values
											Albedo.b,   //should be white level = 1 relative to [0, 1] floating point values
											Albedo.c , //should be displacement offset = 0
											new UVTexCoordGeneration(new Vec2f(uv_scale,uv_scale * uv_aspectRatio))
											)
					);

					m.albedo = new TextureWavelengthDependent(textures_used++);
				}
				else
				{
					m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(Color, 2.2f));
				}
				
                if (Bump != null && Bump.IsValid())
				{
					m.textures.Add(GetBumpTexture());
					m.bump = new TextureWavelengthIndependent(textures_used++);
				}

				BlendMaterial blend = new BlendMaterial(Name);
				blend.a_name = base_name;
				blend.b_name = Name + "_diffuse_trans_";

				blend.blend = new ConstantWavelengthIndependent(Translucency / 100.0f);

				return result_str + m.XML() + blend.XML();
			}

			return result_str;
		}

		public RevigoGlossyMaterial(string name_)
		{
			Name = name_;
		}
	}
	
	[Serializable()]
	public class RevigoMetalMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Metal;
		}

		public override String GetIndigoXML()
		{
			int textures_used = 0;

			PhongMaterial mat = new PhongMaterial(Name);
			// Black diffuse; reflectance comes from the nk data file nkdata/NkName, al.nk by
			// default.
			mat.diffuse_albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.0f), 2.2f));
			
			mat.nk_data = "nkdata/" + NkName;

			mat.exponent = new ConstantWavelengthIndependent(IndigoExponent());

			//set ior to a high value so that the phong layer is negligible
			mat.ior = 10.0f;
            if (Bump != null && Bump.IsValid())
			{
				mat.textures.Add(GetBumpTexture());
				mat.bump = new TextureWavelengthIndependent(textures_used++);
			}

			return mat.XML();
		}

		public RevigoMetalMaterial(string name_)
		{
			Name = name_;
		}
	}
	
	[Serializable()]
	public class RevigoExternalMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.External;
		}

		/// <summary>
		/// The aspect ratio is inverted before it scales v. Values below 0.001 fall back to 1 /
		/// 1.333, and aspect 2 halves the v scale.
		/// </summary>
		public override String GetIndigoXML()
		{
			float aspectRatio;
			if(ExternalMaterialAspectRatio < 0.001)	//catches division-by-zero and erroneous properties
				aspectRatio = 1.0f / 1.333f;
			else
				aspectRatio = 1.0f / ExternalMaterialAspectRatio;


			float uv_scale = 1.0f / ExternalMaterialSampleWidth;

			
			//Check if external file exists
			if (File.Exists(ExternalMaterialPath))
			{
				//We need to inject the changes to the UV coordinate generation into the external material file
				//We will load it it as an xml document, make a tempfile containing the modifications
				//and send that file to the render

				//First get modified file name
				FileInfo f = new FileInfo(ExternalMaterialPath);

				// The last four characters are cut off as the extension, so wood.igm becomes
				// wood_revigo_edited.igm next to the source file.
				String tempFilename = f.DirectoryName + "\\" + f.Name.Remove(f.Name.Length - 4) + "_revigo_edited" +
							f.Extension;

				//If file already exists, delete it
				if (File.Exists(tempFilename))
				{
					// A failed delete is ignored; doc.Save below overwrites an existing file
					// anyway.
					try
					{
						File.Delete(tempFilename);
					}
					catch(Exception)
					{
					}
				}

				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				doc.XmlResolver = null;

				doc.Load(ExternalMaterialPath);

				//Get root scenedata node
				XmlNode root = null;

				// If several scenedata nodes exist, the last one wins.
				foreach(XmlNode node in doc.ChildNodes)
				{
					//First node element is usually a comment preceeded by the document declaration, if we don't check
					//for the element name writing to the xml document will fail
					if (node.Name.ToLower() == "scenedata")
					{
						root = node;
					}
				}

				if (root != null)
				{
					// Only top-level material elements are visited. Every texture exactly two
					// levels below one gets its coordinate generation replaced.
					for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
					{
						if (node.Name.ToLower() == "material")
						{
							//Now iterate over child elements until we find an emissible_texture one
							foreach (XmlNode emissionMatNode in node.ChildNodes)
							{
								//this will work for other texture-containing  nodes as well 
								if (emissionMatNode.HasChildNodes)
								{
									foreach (XmlNode textureNode in emissionMatNode.ChildNodes)
									{
										if (textureNode.Name.ToLower() == "texture")
										{
											//If we find a tex_coord_generation node delete it
											foreach (XmlNode coordNode in textureNode.ChildNodes)
											{
												if (coordNode.Name.ToLower() == "tex_coord_generation")
												{
													textureNode.RemoveChild(coordNode);
												}
											}
											XmlElement coordNode2 = doc.CreateElement("tex_coord_generation");
											//Add our new one
											String uvnode = "<uv>";
											uvnode += "<matrix>";
											// Writes a 2x2 UV matrix; uv_scale 0.5 with inverted
											// aspect 0.5 gives "0.5 0 0 0.25".
											uvnode += uv_scale + " 0 ";
											uvnode += "0 " + uv_scale * aspectRatio;
											uvnode += "</matrix>";
											uvnode += "</uv>";

											coordNode2.InnerXml = uvnode;

											textureNode.AppendChild(coordNode2);
										}
									}
								}
							}
						}
					}
				}

				doc.Save(tempFilename);	//save the filed again

				// The edited copy is included, and its root material is renamed to Name so scene
				// references resolve. ExternalMaterialRootName must match the material name inside
				// the file.
				return "<include><pathname>" +
						tempFilename +
						"</pathname></include>" + 
						"<alias_material>" +
						"<current_name>" +
						ExternalMaterialRootName +
						"</current_name>" + 
						"<new_name>" +
						Name +
						"</new_name>" +
						"</alias_material>"
				;
			}
			else
			{
				//Unable to load file, make material default instead
				DiffuseMaterial m = new DiffuseMaterial(Name);

				m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.8f,0.8f,0.8f), 2.2f));
				return m.XML();
			}
		}

		public RevigoExternalMaterial(string name_)
		{
			Name = name_;
		}
	}
	
	[Serializable()]
	public class RevigoCoatedMetalMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.CoatedMetal;
		}

		public override String GetIndigoXML()
		{
			int textures_used = 0;

			PhongMaterial mat = new PhongMaterial(Name);

			// White specular reflectance; the high IOR below keeps the Phong layer negligible.
			mat.spec_ref = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(1.0f), 2.2f));

			mat.exponent = new ConstantWavelengthIndependent(IndigoExponent());

			//set ior to a high value so that the phong layer is negligible
			mat.ior = 10.0f;
            if (Bump != null && Bump.IsValid())
			{
				mat.textures.Add(GetBumpTexture());
				mat.bump = new TextureWavelengthIndependent(textures_used++);
			}

			return mat.XML();
		}

		public RevigoCoatedMetalMaterial(string name_)
		{
			Name = name_;
		}
	}
	
	[Serializable()]
	public class RevigoTransparentMaterial : RevigoMaterial
	{
		public override RevigoMaterialType GetMatType()
		{
			return RevigoMaterialType.Transparent;
		}

		public override String GetIndigoXML()
		{
			int textures_used = 0;

			// Absorption is the complement of Color in linear space: white gives no absorption,
			// and red 0.2 absorbs 0.8 of red.
			IndigoMedium med = new IndigoMedium("med_" + Name);
			med.absorption = new SpectrumRGB(
								new Vec3f(1.0f - Color.x , 1.0f - Color.y , 1.0f - Color.z) ,
								1.0f);
			med.IOR = IOR;
			// The glossy variant is used only when GlossyTransparent is set and ArchitecturalGlass
			// is off; every other combination is specular.
			if(GlossyTransparent && !ArchitecturalGlass)
			{
				//Write Polished coating 

				GlossyTransMaterial mat = new GlossyTransMaterial(Name);
				mat.exponent = new ConstantWavelengthIndependent(IndigoExponent());
				mat.medium = med;

                if (Bump != null && Bump.IsValid())
				{
					mat.textures.Add(GetBumpTexture());
					mat.bump = new TextureWavelengthIndependent(textures_used++);
				}

				return mat.XML();
			}
			else
			{
				//Write Specular
				
				SpecularMaterial mat = new SpecularMaterial(Name);
				mat.medium = med;

                if (Bump != null && Bump.IsValid())
				{
					mat.textures.Add(GetBumpTexture());
					mat.bump = new TextureWavelengthIndependent(textures_used++);
				}

				return mat.XML();
			}
		}

		public RevigoTransparentMaterial(string name_)
		{
			Name = name_;
		}
	}
}
