/*
 * Converts a Revit light fixture type into renderer scene elements. RevitLightProperties reads the
 * type's parameters once, with fallbacks, into numeric codes and values. ConvertLightSource
 * creates the emitting material first, because its id is what the emission scale, IES profile and
 * mesh all refer to. It writes that material, then either a small sphere or a plane mesh wrapped
 * in a model that carries the profile and scale.
 */
using System;
using System.IO;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter; //for RevigoConstants
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	internal class RevitLightProperties
	{
		public RevitLightProperties(FamilySymbol light_symbol)
		{
			// Get distribution from light type parameter.
			string dist_str = ParameterUtils.GetStringParameter(light_symbol, BuiltInParameter.LIGHT_DISTRIBUTION, "Point+Spot");
			// The distribution text is a '+'-joined pair of shape and distribution: the fallback
			// "Point+Spot" becomes a spot, while a single word such as "Point" becomes distant.
			string[] strings = dist_str.Split('+');
			const int point = 0;
			const int spot = 1;
			const int distant = 2;

			if(strings.Length != 2)
			{
				light_object_area_type = point;
				distribution = distant;
			}
			else
			{
				// A line or rectangle takes the plane of width by length in ConvertLightSource;
				// Spot and Photometric Web take their profiles, other distributions none.
				light_object_area_type = strings[0] == "Line" || strings[0] == "Rectangle" ? 1 : point;
				distribution = strings[1] == "Spot" ? spot : strings[1] == "Photometric Web" ? 3 : point;
			}
			
			// Get Linear Distribution parameters
			
			light_width = (float)(ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_WIDTH, 0.1) * RevigoConstants.FeetToMeters * 0.5);
			// Half the width and half the length, in meters; the 0.1 fallback is in feet before
			// conversion.
			light_length = (float)(ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_LENGTH, 0.1) * RevigoConstants.FeetToMeters * 0.5);
			
			// Get lamp luminous flux
			
			intensity_units = 1;
			// Units code 1 means luminous flux, matching case 1 in ConvertToIndigoEmissionScale.
			intensity_value = ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_FLUX, 3000.0);
			
			// Get light fixture colour/white balance/temperature
			
			// NOTE: that LIGHT_COLOUR is the filter parameter, not what we need.
			light_colour_units = 0;
			// Colour units 0 selects the blackbody spectrum in CreateMaterialForLightSource.
			light_temp = (float)ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_COLOR_TEMPERATURE, 6500);
			
			// White (1,1,1) is the fallback, and CreateMaterialForLightSource treats white as no
			// filter.
			filter_color = ParameterUtils.GetPackedColourParameter(light_symbol, BuiltInParameter.LIGHT_COLOR_FILTER, new Vec3f(1.0f));
			
			// Get light enveloper element (hotSpot/fallOff)
			
			hotSpot = MathUtil.RadToDeg(ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_HOTSPOT_ANGLE, 0.5));
			// Both angles arrive in radians and are stored in degrees; the fallbacks of 0.5 and
			// 1.5 rad become about 28.6° and 85.9°.
			fallOff = MathUtil.RadToDeg(ParameterUtils.GetDoubleParameter(light_symbol, BuiltInParameter.LIGHT_FALLOFF_ANGLE, 1.5));
			ies_name = ParameterUtils.GetStringParameter(light_symbol, BuiltInParameter.IES_FILE_NAME, "");
		}
		
		/// <summary>
		/// In GetIESProfileFromLightSource, 1 is a spot and 3 a photometric web; any other value
		/// gets no profile.
		/// </summary>
		public int distribution;
		public double hotSpot;
		public double fallOff;

		public int light_object_area_type;
		public float light_width;
		public float light_length;
		
		/// <summary>
		/// Codes 0 to 4 select how intensity_value is read: intensity, flux, illuminance, power
		/// with efficacy, or a plain multiplier.
		/// </summary>
		public int intensity_units;
		public double intensity_value;
		public double illuminance_at;
		public double electrical_efficiency;
		public double dimmer;
		public int light_colour_units;
		public float light_temp;
		public Vec3f rgb_light_color;
		public Vec3f filter_color;
		public string ies_name;
	}
	
	
	internal class IndigoLightConverter
	{
		/// <summary>
		/// Builds the emitting material, gives it the next id from the counter, and returns that id
		/// through the out parameter so the scale and profile can refer to it.
		/// </summary>
		internal static IndigoMaterial CreateMaterialForLightSource(RevitLightProperties light_prop, ref UIDCounter uid_counter, out SceneNodeUID light_mat_uid)
		{
			float multiplier = 1.0f;
			// Code 4 folds the value straight into the spectrum's strength, and
			// ConvertToIndigoEmissionScale returns no scale for this code.
			if(light_prop.intensity_units == 4)
			{
				// Watts... we can sort of deal with this by converting it to a multiplier.
				multiplier = (float)light_prop.intensity_value;
			}
			
			DiffuseMaterial lightMat = new DiffuseMaterial("light material");
			lightMat.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
			light_mat_uid = lightMat.UniqueID;
			
			if(light_prop.light_colour_units == 0) // Colour temp
			{
				// Write Blackbody Albedo
				
				lightMat.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(light_prop.light_temp, multiplier));
			}
			else
			{
				// Write RGB Albedo
				Vec3f multiplied_rgb_col = light_prop.rgb_light_color * multiplier;
				lightMat.base_emission = new ConstantWavelengthDependent(new SpectrumRGB(multiplied_rgb_col, 2.2f));
			}
			
			// Only a coloured filter sets emission: (1, 0.5, 0.5) sets it, while (1, 1, 1) leaves
			// it unset.
			if(light_prop.filter_color != new Vec3f(1.0f))
			{
				lightMat.emission = new ConstantWavelengthDependent(new SpectrumRGB(light_prop.filter_color, 2.2f));
			}
			
			return lightMat;
		}
		
		internal static EmissionScale ConvertToIndigoEmissionScale(RevitLightProperties light_prop, SceneNodeUID light_mat_uid)
		{
			// Code 4 has already scaled the material, so null is returned for it.
			if(light_prop.intensity_units != 4)
			{
				EmissionScale scaleElem = new EmissionScale();
				scaleElem.MaterialUID = light_mat_uid;
				switch(light_prop.intensity_units)
				{
					case 0: //Luminous Intensity
						scaleElem.Measure = EmissionScale.EmissionScaleMeasures.LuminousIntensity;
						scaleElem.Value = light_prop.intensity_value;
						break;
					case 1: //Luminous Flux
						scaleElem.Measure = EmissionScale.EmissionScaleMeasures.LuminousFlux;
						scaleElem.Value = light_prop.intensity_value;
						break;
					case 2: //Illuminance
						{
							scaleElem.Measure = EmissionScale.EmissionScaleMeasures.LuminousIntensity;
							// The inverse square law turns illuminance at a distance into
							// intensity: 100 at a distance of 2 gives 100 × 4 = 400.
							scaleElem.Value = light_prop.intensity_value * (light_prop.illuminance_at * light_prop.illuminance_at);
							break;
						}
					case 3: //Luminous Power (watts)
						{
							scaleElem.Measure = EmissionScale.EmissionScaleMeasures.LuminousFlux;
							double efficacy = light_prop.electrical_efficiency;
							// Power times efficacy gives flux: 60 W at 15 per watt gives 900.
							scaleElem.Value = light_prop.intensity_value * efficacy;
							break;
						}
				}
				
				// A code outside 0 to 4 still returns a scale, with Measure and Value left as the
				// constructor set them.
				return scaleElem;
			}
			
			return null;
		}

		internal static IESProfile GetIESProfileFromLightSource(RevitLightProperties light_prop, SceneNodeUID light_mat_uid)
		{
			string ies_file_path = null;

			// The spot profile is generated from the hotspot and falloff angles into the temp
			// directory, keyed by the material id's value.
			if(light_prop.distribution == 1)
			{
				// Spotlights have an IESProfile that is generated internally.
				ies_file_path = SpotlightIESWriter.WriteSportlightIES(light_prop.hotSpot, light_prop.fallOff, (int)light_mat_uid.Value, RevigoConstants.Export_Temp_Dir);
			}
			else if(light_prop.distribution == 3) // PhotoMetricWeb
			{
				// The name "generic" maps to generic.ies in the default IES directory.
				if (light_prop.ies_name == "generic")
				{
					// Generic light
					ies_file_path = RevigoConstants.Default_IES_Dir + "\\" + "generic.ies";
				}
				else if (Path.IsPathRooted(light_prop.ies_name))
				{
					// IES file with absolute path
					ies_file_path = light_prop.ies_name;
					// A missing file gives null rather than an error, so the light is written
					// without a profile.
					if(!File.Exists(ies_file_path)) ies_file_path = null; //Path doesn't exist... so deal with it gracefully.
				}
				else
				{
					// Indigo default IES (eg: USTM2350S840LUX120066.IES)
					ies_file_path = RevigoConstants.Default_IES_Dir + "\\" + light_prop.ies_name;
					if(!File.Exists(ies_file_path)) ies_file_path = null; //Path doesn't exist... so deal with it gracefully.
				}
			}
			
			if(ies_file_path != null)
			{
				// Create An IES profile
				return new IESProfile(ies_file_path, light_mat_uid);
			}

			return null;
		}

		/// <summary>
		/// Writes one light to the writer: the material always comes first, then geometry chosen by
		/// the area type, placed with the given world transform.
		/// </summary>
		internal static void ConvertLightSource(RevitLightProperties light_prop, TextWriter xml_writer, ref UIDCounter uid_counter, Transform lightWorldTrf, string name)
		{		
			SceneNodeUID light_mat_uid;
			IndigoMaterial lightMat = CreateMaterialForLightSource(light_prop, ref uid_counter, out light_mat_uid);
			EmissionScale scaleElem = ConvertToIndigoEmissionScale(light_prop, light_mat_uid);
			IESProfile iesProfile = GetIESProfileFromLightSource(light_prop, light_mat_uid);
			
			xml_writer.Write(lightMat.XML());
			
			// Create Mesh
			String meshName = RevigoUtils.MakeValidFileName(name);
			IndigoMesh lightMesh = null;
			
			switch (light_prop.light_object_area_type) //after converstion, 0==point, 1 donut, -1 straight line
			{
				case 0: //Sphericals
					if (iesProfile != null)
					{
						// With an IES profile a sphere can't be used, so a small plane is used instead.
						lightMesh = MeshUtils.CreatePlaneMesh(RevigoConstants.Export_Temp_Dir, meshName, 0.01f, 0.01f, light_mat_uid, ref uid_counter);
					}
					else
					{
						// The sphere is written directly with no model, so the scale and profile
						// built above are not attached in this case.
						var indigolightSphere = new IndigoSphere(lightWorldTrf, 0.01, light_mat_uid);
						indigolightSphere.writeXMLElement(xml_writer);
					}
					break;
				case 1: //donut ... fluorescent lights etc
					lightMesh = MeshUtils.CreatePlaneMesh(RevigoConstants.Export_Temp_Dir, meshName, light_prop.light_width, light_prop.light_length, light_mat_uid, ref uid_counter);
					break;
				// Area type -1 writes only the material.
				case -1:
					{
						// Currently 'distant' revit lights.
						break;
					}
			}
			
			if(lightMesh != null)
			{
				// The mesh file goes to disk before the mesh element that refers to it is written.
				lightMesh.writeToFile();
				lightMesh.writeMeshXMLElement(xml_writer);
			
				// Create Indigo Model
				IndigoModel lightSourceObject = new IndigoModel(lightMesh, lightWorldTrf, name);
				
				// Add illumination features to model.
				
				if (iesProfile != null)
				{
					lightSourceObject.ies_profiles.Add(iesProfile);
				}
				
				if (scaleElem != null)
				{
					lightSourceObject.emission_scales.Add(scaleElem);
				}
				
				// Write light
				
				lightSourceObject.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
				lightSourceObject.writeObjectXMLElement(xml_writer);
			}
		}
	}
}
