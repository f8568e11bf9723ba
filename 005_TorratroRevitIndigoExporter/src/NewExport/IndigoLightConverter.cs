/*
 * Turns one Revit light asset into Indigo scene XML. ConvertLightSource first builds the emitting
 * material, whose new UID then ties the emission scale, the IES profile and any plane mesh to it;
 * the other three methods only read the asset and return objects. Output goes to the given writer
 * in order: the material, then either a sphere element or a mesh element plus a model at the
 * light's world transform. One UID counter, passed by reference, is advanced for the material and
 * for the model and is also handed to plane mesh creation.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Mesher;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	class IndigoLightConverter
	{
		// Creates the emitting material for a light source
		internal static IndigoMaterial CreateMaterialForLightSource(Asset light_asset, ref UIDCounter uid_counter, out SceneNodeUID light_mat_uid)
		{
			float light_intensity_scale = 1.0f;
			
			//Intensity
			int light_intensity_type = AssetUtils.getEnumAssetByName(light_asset, "intensityUnits", (int)RevitLightUnitsIntensity.Luminous_Intensity);
			//Multiply with intensity if intensity-based light source
			if(light_intensity_type == (int)RevitLightUnitsIntensity.Intensity)
			{
				light_intensity_scale = (float)AssetUtils.getScalarAssetByName(light_asset, "intensityValue", 1500); //candelas or lumen
			}
			
			//Create a material
			DiffuseMaterial mat = new DiffuseMaterial("light material");
			// Takes the counter's current value and advances it; the out parameter hands the same
			// UID back so that other objects can refer to this material.
			mat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
			light_mat_uid = mat.UniqueID;
			
			//Color
			int light_color_type = AssetUtils.getEnumAssetByName(light_asset, "lightColorUnits", (int)RevitLightUnitsColour.Color_Temperature);
			// Temperature mode gives a blackbody spectrum at lightTemperature (default 3500),
			// scaled by the intensity; any other colour mode uses rgbLightColor, which defaults to
			// pure white.
			if(light_color_type == (int)RevitLightUnitsColour.Color_Temperature)
			{
				float light_temperature = (float)AssetUtils.getScalarAssetByName(light_asset, "lightTemperature", 3500);
				mat.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(light_temperature, light_intensity_scale));
			}
			else //RGB color
			{
				Vec3f light_color = new Vec3f(AssetUtils.getDoubleArray3dAssetByName(light_asset, "rgbLightColor", ConversionUtils.DefaultDoubleArray3dColorPureWhite()));
				light_color = light_color * light_intensity_scale;
				mat.base_emission = new ConstantWavelengthDependent(new SpectrumRGB(light_color, 2.2f));
			}
			
			//Color Filter
			Vec3f color_filter_vec = new Vec3f(AssetUtils.getDoubleArray3dAssetByName(light_asset, "filterColor", ConversionUtils.DefaultDoubleArray3dColorPureWhite()));
			// The filter is set only when it differs from new Vec3f(1.0f), so a white filter
			// leaves emission unset.
			if(color_filter_vec != new Vec3f(1.0f))
				mat.emission = new ConstantWavelengthDependent(new SpectrumRGB(color_filter_vec, 2.2f));
			
			//return it
			return mat;
		}
		
		
		// Returns null if no valid EmissionScale can be created.
		internal static EmissionScale ConvertToIndigoEmissionScale(Asset light_asset, SceneNodeUID light_mat_uid)
		{
			int light_intensity_type = AssetUtils.getEnumAssetByName(light_asset, "intensityUnits", (int)RevitLightUnitsIntensity.Luminous_Intensity);
			double light_intensity = AssetUtils.getScalarAssetByName(light_asset, "intensityValue", 1500.0);
			double light_illuminance_at = AssetUtils.getScalarAssetByName(light_asset, "illuminanceAt", 1.0);
			double light_luminous_efficiency = AssetUtils.getScalarAssetByName(light_asset, "electricalEfficiency", 1.0);
			double light_dimmer_value = AssetUtils.getScalarAssetByName(light_asset, "dimmer", 1.0);
			
			//Check that the values are correct depending on the intensity type
			if(light_intensity_type == (int)RevitLightUnitsIntensity.Intensity)
			{	// source doesn't use emission scale
				return null;
			}
			else
			{	// source uses emission scale
				EmissionScale this_eScale = new EmissionScale();
				this_eScale.MaterialUID = light_mat_uid;
				
				switch(light_intensity_type)
				{
					case (int)RevitLightUnitsIntensity.Luminous_Intensity:	// Candela
						this_eScale.Measure = EmissionScale.EmissionScaleMeasures.LuminousIntensity;
						this_eScale.Value = light_intensity;
						break;

					case (int)RevitLightUnitsIntensity.Luminous_Flux:		// Lumen
						this_eScale.Measure = EmissionScale.EmissionScaleMeasures.LuminousFlux;
						this_eScale.Value = light_intensity;
						break;

					case (int)RevitLightUnitsIntensity.Illuminance:		// Lux
						this_eScale.Measure = EmissionScale.EmissionScaleMeasures.LuminousIntensity;
						this_eScale.Value = light_intensity * (light_illuminance_at * light_illuminance_at);
						break;
					
					case (int)RevitLightUnitsIntensity.Luminous_Efficacy:	// LumensPerWatt
						this_eScale.Measure = EmissionScale.EmissionScaleMeasures.LuminousFlux;
						this_eScale.Value = light_intensity * light_luminous_efficiency;
						break;

					default:
						break;
				}
				return this_eScale;
			}
		}
		
		
		/// <summary>
		/// Spot distribution writes a generated IES file, named with the material UID, into the
		/// export temp directory. Default distribution looks up lightProfileFileName instead. Any
		/// other distribution, or a missing file, gives null.
		/// </summary>
		internal static IESProfile GetIESProfileFromLightSource(Asset light_asset, SceneNodeUID light_mat_uid)
		{
			// if use IES profile...
			string ies_path = null;

			int light_distribution_type = AssetUtils.getEnumAssetByName(light_asset, "distribution", -1);
			
			if(light_distribution_type == (int)RevitLightUnitsDistribution.SpotLight)
			{

				// Hot spot and falloff pass through MathUtil.RadToDeg before reaching the IES
				// writer; they default to 0.5 and 1.5.
				double light_hotspot = MathUtil.RadToDeg(AssetUtils.getScalarAssetByName(light_asset, "hotSpot", 0.5));
				double light_falloff = MathUtil.RadToDeg(AssetUtils.getScalarAssetByName(light_asset, "fallOff", 1.5));

				// SpotLights ~ create IES
				ies_path = SpotlightIESWriter.WriteSportlightIES(light_hotspot, light_falloff, (int)light_mat_uid.Value, RevigoConstants.Export_Temp_Dir);
			}
			else if(light_distribution_type == (int)RevitLightUnitsDistribution.Default)	// Add IES from name, using presets
			{
				ies_path = AssetUtils.getStringAssetByName(light_asset, "lightProfileFileName", "");

				// "generic" maps to the bundled generic.ies without an existence check. Rooted
				// names are kept only if the file exists, and other names are joined to
				// Default_IES_Dir and checked the same way.
				if(ies_path == "generic")
					ies_path = (RevigoConstants.Default_IES_Dir + @"\" + "generic.ies");
				else if(Path.IsPathRooted(ies_path))	// Could be ~rooted - see if IES exists and NULL if it doesn't
				{
					if(!File.Exists(ies_path))
						ies_path = null;
				}
				else	// Non-rooted - append default IES to base path
				{
					ies_path = (RevigoConstants.Default_IES_Dir + @"\" + ies_path);
					if(!File.Exists(ies_path))
						ies_path = null;
				}
			}
			
			if(ies_path != null)
			{
				return new IESProfile(ies_path, light_mat_uid);
			}
			else
			{
				return null;
			}
		}

		
		
		// Converts Revit Light Source to emission_scales, IES profiles, and light mesh geometry
		internal static void ConvertLightSource(Asset light_asset, TextWriter xml_writer, ref UIDCounter uid_counter, uint mesh_counter, Autodesk.Revit.DB.Transform lightWorldTrf)
		{
			// The material is created first because the emission scale and IES profile built next
			// need its UID.
			SceneNodeUID light_mat_uid = new SceneNodeUID();
			IndigoMaterial indigo_material = CreateMaterialForLightSource(light_asset, ref uid_counter, out light_mat_uid);

			EmissionScale this_eScale = ConvertToIndigoEmissionScale(light_asset, light_mat_uid);
			
			IESProfile this_ies_profile = GetIESProfileFromLightSource(light_asset, light_mat_uid);
			
			
			xml_writer.Write(indigo_material.XML());
			
			
			
			// Mesh names come from mesh_counter, so two calls with the same counter produce the
			// same name.
			String lightMeshName = "light_mesh" + mesh_counter;
			
			// Create some mesh geometry
			IndigoMesh lightMesh = null;
			int lightObjType = AssetUtils.getEnumAssetByName(light_asset, "lightobjectareatype", -1);
			switch(lightObjType)
			{
				case (int)RevitLightUnitsShape.Point:
					// With an IES profile a point light becomes a 0.01 by 0.01 plane. Without one,
					// a sphere of radius 0.01 at the light transform is written immediately, and
					// that path gets no model, no emission scale and no IES profile.
					if(this_ies_profile != null)
					{	// Create plane ~ default 0.01 m^2 
						lightMesh = MeshUtils.CreatePlaneMesh(RevigoConstants.Export_Temp_Dir, lightMeshName, 0.01f, 0.01f, light_mat_uid, ref uid_counter);
					}
					else// Create a sphere with radius 0.01
					{
						IndigoSphere sphereMesh = new IndigoSphere(lightWorldTrf, 0.01, light_mat_uid);
						sphereMesh.writeXMLElement(xml_writer);
					}
					break;
					
				case (int)RevitLightUnitsShape.Rectangle:	// Create plane with size
					// Width and length are read in feet, converted with FeetToMeters and halved
					// before CreatePlaneMesh.
					float xsize = (float)(AssetUtils.getScalarAssetByName(light_asset, "rectangle_width", 0.1) * RevigoConstants.FeetToMeters * 0.5);
					float ysize = (float)(AssetUtils.getScalarAssetByName(light_asset, "rectangle_length", 0.1) * RevigoConstants.FeetToMeters * 0.5);
					lightMesh = MeshUtils.CreatePlaneMesh(RevigoConstants.Export_Temp_Dir, lightMeshName, xsize, ysize, light_mat_uid, ref uid_counter);
					break;
				
				// Other shapes write only the material, with no geometry.
				default:	// Unsupported Revit light shape: no geometry
					break;
			}


			// Create and write models for meshes, apply light_material to them
			if(lightMesh != null)
			{
				// Write mesh to file
				lightMesh.writeToFile(); // initial file export
				// The mesh file is written first, so it exists when this XML element refers to it.
				lightMesh.writeMeshXMLElement(xml_writer); // export XML element
				
				// Create a model object placed at the light's transform
				IndigoModel meshModel = new IndigoModel(lightMesh, lightWorldTrf);
				
				if(this_ies_profile != null)
				{
					meshModel.ies_profiles.Add(this_ies_profile);
				}
				if(this_eScale != null)
				{
					meshModel.emission_scales.Add(this_eScale);
				}
				
				// The model's UID is taken last, after the material's UID and any taken during
				// plane mesh creation.
				meshModel.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
				
				// Write out to XML here
				meshModel.writeObjectXMLElement(xml_writer);
			}
		}
	}
}
