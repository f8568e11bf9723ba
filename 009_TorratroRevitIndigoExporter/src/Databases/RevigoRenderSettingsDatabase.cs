/*
 * Defines the two serializable render-settings shapes stored with a document: the older
 * RevigoRenderSettings and RevigoRenderSettingsV2, which adds the vignetting and useNetwork flags.
 * V2 can be built from a V1 object, copying every shared field, or filled with defaults. Both
 * classes use the same default values for their shared fields, so settings upgraded from V1
 * defaults and fresh V2 defaults match. SettingsDatabase chooses which class to read by the stored
 * version tag.
 */
using System;

namespace Torratro.Revit.IndigoExporter.Databases
{
	/// <summary>
	/// BinaryFormatter stores these public fields by name, so renaming or removing one changes how
	/// previously stored data maps back onto this class.
	/// </summary>
	[Serializable]
	public class RevigoRenderSettingsV2
	{
		public int width;
		public int height;
		public int dpiIndex;
		public int sizeIndex;
		public int orientationIndex;
		public bool usePrint;

		public string cameraName;

		//Render Options
		public int exposurePreset;
		//Manual Options
		public string whitePoint;
		public string film; //Response Function
		//Full Manual Options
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

		/// <summary>
		/// Copies each field V1 has. The two fields V1 lacks get vignetting = true and useNetwork =
		/// false, the same values initialise uses. A null v1, which SettingsDatabase passes when
		/// old data cannot be read, falls back to full defaults.
		/// </summary>
		public RevigoRenderSettingsV2(RevigoRenderSettings v1)
		{
			if (v1 != null)
			{
				width = v1.width;
				height = v1.height;
				dpiIndex = v1.dpiIndex;
				sizeIndex = v1.sizeIndex;
				orientationIndex = v1.orientationIndex;
				usePrint = v1.usePrint;

				cameraName = v1.cameraName;

				exposurePreset = v1.exposurePreset;
				whitePoint = v1.whitePoint;
				film = v1.film;
				ISO = v1.ISO;
				EV = v1.EV;
				shutterSpeed = v1.shutterSpeed;
				fNumber = v1.fNumber;

				lightingEnv = v1.lightingEnv;
				optimizeForOption = v1.optimizeForOption;
				envSetting = v1.envSetting;
				envmapPath = v1.envmapPath;
				envmapTemperature = v1.envmapTemperature;
				envmapLuminance = v1.envmapLuminance;
				envmapAzimuth = v1.envmapAzimuth;
				envmapElevation = v1.envmapElevation;

				archGlassAcceleration = v1.archGlassAcceleration;
				vignetting = true;
				useNetwork = false;
			}
			else
			{
				initialise();
			}
		}

		public RevigoRenderSettingsV2()
		{
			initialise();
		}

		/// <summary>
		/// Shared by both constructors. It gives a fresh V2 object, for example, width 800 and
		/// height 600, the same values the V1 constructor sets.
		/// </summary>
		private void initialise()
		{
			width = 800;
			height = 600;
			dpiIndex = 0;
			sizeIndex = 4;
			orientationIndex = 0;
			usePrint = true;

			cameraName = "";

			//Render Options
			exposurePreset = 0;
			//Manual Options
			whitePoint = "D65";
			film = "dscs315.txt";
			ISO = 100;
			EV = 0;
			shutterSpeed = 100;
			fNumber = 16;

			lightingEnv = 0;
			optimizeForOption = 0;
			envSetting = 0;
			envmapPath = "";
			// This value and the others in this method repeat the V1 constructor's values, so the
			// two classes agree on defaults.
			envmapTemperature = 6500;
			envmapLuminance = 50;
			envmapElevation = 0;
			envmapAzimuth = 0;

			archGlassAcceleration = true;
			vignetting = true;
			useNetwork = false;
		}
	}
    
	/// <summary>
	/// The older layout, still needed to read documents saved without a version tag. Its fields are
	/// stored by name, so they must stay as they are for that data to load.
	/// </summary>
	[Serializable]
    public class RevigoRenderSettings
    {
		public int width;
		public int height;
		public int dpiIndex;
		public int sizeIndex;
		public int orientationIndex;
		public bool usePrint;

		public string cameraName;

		//Render Options
		public int exposurePreset;
		//Manual Options
		public string whitePoint;
		public string film; //Response Function
		//Full Manual Options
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
        /// Sets the same defaults as RevigoRenderSettingsV2.initialise, but without vignetting or
        /// useNetwork, which this class does not have.
        /// </summary>
        public RevigoRenderSettings() {
            width = 800;
            height = 600;
            dpiIndex = 0;
            sizeIndex = 4;
            orientationIndex = 0;
            usePrint = true;

            cameraName = "";

            //Render Options
			exposurePreset = 0;
            //Manual Options
            whitePoint = "D65";
            film = "dscs315.txt";
            ISO = 100;
            EV = 0;
            shutterSpeed = 100;
            fNumber = 16;

			lightingEnv = 0;
			optimizeForOption = 0;
			envSetting = 0;
			envmapPath = "";
			envmapTemperature = 6500;
			envmapLuminance = 50;
			envmapElevation = 0;
			envmapAzimuth = 0;

			archGlassAcceleration = true;
        }
    }
}
