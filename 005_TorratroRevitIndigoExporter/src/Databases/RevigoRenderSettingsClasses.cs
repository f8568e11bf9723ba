/*
 * Holds the render settings saved with a document in two layouts: the older RevigoRenderSettings,
 * serialized by default field by field, and RevigoRenderSettingsV2, which controls its own
 * serialization through ISerializable. V2 adds vignetting, network use and grass-scatter fields. A
 * V2 can be built from a V1 object: the shared fields are copied and the new ones keep their
 * defaults. Both classes start from the same default values, so a converted V1 and a freshly built
 * V2 agree on every field V1 lacks.
 */
using System;
using System.Collections.Generic;


using System.Security.Cryptography;

using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ionic.Zip;

namespace Torratro.Revit.IndigoExporter.Databases
{
	/// <summary>
	/// Every field is written and read by name in GetObjectData and the serialization constructor.
	/// A new field must therefore be added to both and to initialise, under a key that stays fixed
	/// once documents have been saved with it.
	/// </summary>
	[Serializable()]
	public class RevigoRenderSettingsV2 : System.Runtime.Serialization.ISerializable
	{
		public int width;
		public int height;
		public int dpiIndex;
		public int sizeIndex;
		public int orientationIndex;
		public bool usePrint;
		public string cameraName;
		public int exposurePreset;
		public string whitePoint;
		public string film;
		public float ISO;
		public float EV;
		public float shutterSpeed;
		public float fNumber;
		public int lightingEnv;
		public int optimizeForOption;
		public int envSetting;
		public string envmapPath;
		public float envmapTemperature;
		public float envmapLuminance;
		public float envmapAzimuth;
		public float envmapElevation;
		public bool archGlassAcceleration;
		public bool vignetting;
		public bool useNetwork;
		public bool grassScatterCulling;
		public int grassScatterDensity;
		/// <summary>
		/// Initialised at declaration, so the list is non-null after either public constructor; the
		/// serialization constructor replaces it with the stored list.
		/// </summary>
		public List<string> grassScatterMaterials = new List<string>();

		/// <summary>
		/// Runs initialise first, so a null v1 gives a fully default V2. SettingsDatabase passes
		/// null here when stored V1 data cannot be read. Either way, vignetting, useNetwork,
		/// grassScatterCulling, grassScatterDensity and grassScatterMaterials keep their V2
		/// defaults.
		/// </summary>
		public RevigoRenderSettingsV2(RevigoRenderSettings v1)
		{
			this.initialise();

			if (v1 != null)
			{
				this.width = v1.width;
				this.height = v1.height;
				this.dpiIndex = v1.dpiIndex;
				this.sizeIndex = v1.sizeIndex;
				this.orientationIndex = v1.orientationIndex;
				this.usePrint = v1.usePrint;
				this.cameraName = v1.cameraName;
				this.exposurePreset = v1.exposurePreset;
				this.whitePoint = v1.whitePoint;
				this.film = v1.film;
				this.ISO = v1.ISO;
				this.EV = v1.EV;
				this.shutterSpeed = v1.shutterSpeed;
				this.fNumber = v1.fNumber;
				this.lightingEnv = v1.lightingEnv;
				this.optimizeForOption = v1.optimizeForOption;
				this.envSetting = v1.envSetting;
				this.envmapPath = v1.envmapPath;
				this.envmapTemperature = v1.envmapTemperature;
				this.envmapLuminance = v1.envmapLuminance;
				this.envmapAzimuth = v1.envmapAzimuth;
				this.envmapElevation = v1.envmapElevation;
				this.archGlassAcceleration = v1.archGlassAcceleration;
			}
		}
		public RevigoRenderSettingsV2() { this.initialise(); }
		
		/// <summary>
		/// Called by the formatter when reading a stored V2. initialise runs first so that each
		/// helper call receives the field's default as its third argument.
		/// </summary>
		protected RevigoRenderSettingsV2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			initialise();

			width = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "width", width);
			height = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "height", height);
			dpiIndex = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "dpiIndex", dpiIndex);
			sizeIndex = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "sizeIndex", sizeIndex);
			orientationIndex = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "orientationIndex", orientationIndex);
			usePrint = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeBool(info, "usePrint", usePrint);
			cameraName = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeString(info, "cameraName", cameraName);
			exposurePreset = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "exposurePreset", exposurePreset);
			whitePoint = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeString(info, "whitePoint", whitePoint);
			film = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeString(info, "film", film);
			ISO = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "ISO", ISO);
			EV = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "EV", EV);
			shutterSpeed = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "shutterSpeed", shutterSpeed);
			fNumber = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "fNumber", fNumber);
			lightingEnv = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "lightingEnv", lightingEnv);
			optimizeForOption = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "optimizeForOption", optimizeForOption);
			envSetting = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "envSetting", envSetting);
			envmapPath = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeString(info, "envmapPath", envmapPath);
			envmapTemperature = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "envmapTemperature", envmapTemperature);
			envmapLuminance = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "envmapLuminance", envmapLuminance);
			// Elevation is read before azimuth, matching the order in GetObjectData; entries are
			// looked up by key, so the order itself does not matter.
			envmapElevation = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "envmapElevation", envmapElevation);
			envmapAzimuth = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeFloat(info, "envmapAzimuth", envmapAzimuth);
			archGlassAcceleration = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeBool(info, "archGlassAcceleration", archGlassAcceleration);
			vignetting = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeBool(info, "vignetting", vignetting);
			useNetwork = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeBool(info, "useNetwork", useNetwork);
			grassScatterCulling = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeBool(info, "grassScatterCulling", grassScatterCulling);
			grassScatterDensity = Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeInt32(info, "grassScatterDensity", grassScatterDensity);
			// The list is requested with its runtime type, List<string>, which the Binder accepts;
			// a new empty list is passed as the last argument.
			grassScatterMaterials = (List<string>)Torratro.Revit.IndigoExporter.Utils.SerialisationUtils.deserializeObject(info, "grassScatterMaterials", grassScatterMaterials.GetType(), new List<string>());
		}
		/// <summary>
		/// Writes each field under the same key the serialization constructor reads. It is virtual,
		/// so a derived class can override it to add entries.
		/// </summary>
		public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("width", width);
			info.AddValue("height", height);
			info.AddValue("dpiIndex", dpiIndex);
			info.AddValue("sizeIndex", sizeIndex);
			info.AddValue("orientationIndex", orientationIndex);
			info.AddValue("usePrint", usePrint);
			info.AddValue("cameraName", cameraName);
			info.AddValue("exposurePreset", exposurePreset);
			info.AddValue("whitePoint", whitePoint);
			info.AddValue("film", film);
			info.AddValue("ISO", ISO);
			info.AddValue("EV", EV);
			info.AddValue("shutterSpeed", shutterSpeed);
			info.AddValue("fNumber", fNumber);
			info.AddValue("lightingEnv", lightingEnv);
			info.AddValue("optimizeForOption", optimizeForOption);
			info.AddValue("envSetting", envSetting);
			info.AddValue("envmapPath", envmapPath);
			info.AddValue("envmapTemperature", envmapTemperature);
			info.AddValue("envmapLuminance", envmapLuminance);
			info.AddValue("envmapElevation", envmapElevation);
			info.AddValue("envmapAzimuth", envmapAzimuth);
			info.AddValue("archGlassAcceleration", archGlassAcceleration);
			info.AddValue("vignetting", vignetting);
			info.AddValue("useNetwork", useNetwork);
			info.AddValue("grassScatterCulling", grassScatterCulling);
			info.AddValue("grassScatterDensity", grassScatterDensity);
			// Stored with its runtime type so the list reads back as List<string>.
			info.AddValue("grassScatterMaterials", grassScatterMaterials, grassScatterMaterials.GetType());
		}
		/// <summary>
		/// Default values shared by both public V2 constructors and the serialization constructor.
		/// For every field V1 also has, they match the V1 constructor, for example 800 by 600
		/// pixels, white point "D65", ISO 100, f-number 16 and environment temperature 6500. The
		/// V2-only defaults are vignetting on, network off, grass culling on and grass density 500.
		/// </summary>
		void initialise()
		{
			width = 800;
			height = 600;
			dpiIndex = 0;
			sizeIndex = 4;
			orientationIndex = 0;
			usePrint = true;
			cameraName = "";
			exposurePreset = 0;
			whitePoint = "D65";
			film = "dscs315.txt";
			ISO = 100.0f;
			EV = 0.0f;
			shutterSpeed = 100.0f;
			fNumber = 16.0f;
			lightingEnv = 0;
			optimizeForOption = 0;
			envSetting = 0;
			envmapPath = "";
			envmapTemperature = 6500.0f;
			envmapLuminance = 50.0f;
			envmapElevation = 0.0f;
			envmapAzimuth = 0.0f;
			archGlassAcceleration = true;
			vignetting = true;
			useNetwork = false;
			grassScatterCulling = true;
			grassScatterDensity = 500;
		}
	}
	/// <summary>
	/// Earlier settings layout, stored with default field serialization, so its stored form depends
	/// on these field names. SettingsDatabase reads it when a document has no settings version and
	/// converts it to V2.
	/// </summary>
	[Serializable()]
	public class RevigoRenderSettings
	{
		public int width;
		public int height;
		public int dpiIndex;
		public int sizeIndex;
		public int orientationIndex;
		public bool usePrint;
		public string cameraName;
		public int exposurePreset;
		public string whitePoint;
		public string film;
		public float ISO;
		public float EV;
		public float shutterSpeed;
		public float fNumber;
		public int lightingEnv;
		public int optimizeForOption;
		public int envSetting;
		public string envmapPath;
		public float envmapTemperature;
		public float envmapLuminance;
		public float envmapAzimuth;
		public float envmapElevation;
		public bool archGlassAcceleration;

		/// <summary>
		/// Sets the same defaults as V2's initialise for every shared field, so converting a
		/// default V1 gives a default V2.
		/// </summary>
		public RevigoRenderSettings()
		{
			width = 800;
			height = 600;
			dpiIndex = 0;
			sizeIndex = 4;
			orientationIndex = 0;
			usePrint = true;
			cameraName = "";
			exposurePreset = 0;
			whitePoint = "D65";
			film = "dscs315.txt";
			ISO = 100.0f;
			EV = 0.0f;
			shutterSpeed = 100.0f;
			fNumber = 16.0f;
			lightingEnv = 0;
			optimizeForOption = 0;
			envSetting = 0;
			envmapPath = "";
			envmapTemperature = 6500.0f;
			envmapLuminance = 50.0f;
			envmapElevation = 0.0f;
			envmapAzimuth = 0.0f;
			archGlassAcceleration = true;
		}
	}
}
