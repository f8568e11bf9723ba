/*
 * Holds render settings in the older stored form. It is read back only to be converted into
 * RevigoRenderSettingsV2, whose fields include all of these.
 */
using System;

namespace Torratro.Revit.IndigoExporter.Databases {
   /// <summary>
   /// Uses default field-based serialisation, so the field names and types are the stored format.
   /// Renaming or retyping a field changes what can be read from documents saved this way.
   /// </summary>
   [Serializable]
    public class RevigoRenderSettings {
        // dimensions
        public int width;
        public int height;
        public int dpiIndex;
        public int sizeIndex;
        public int orientationIndex;
        public bool usePrint;

        public string cameraName;

        // exposure
        public int exposurePreset;
        public string whitePoint;
        public string film;
        public float ISO;
        public float EV;
        public float shutterSpeed;
        public float fNumber;

        // lighting
        public int lightingEnv; // 0 = both, 1 = env only, 2 = exterior only
        
        // optimization
        public int optimizeForOption;

        // environment setting
        public int envSetting; // 0 = sky model, 1= envmap 
        public string envmapPath;
        public float envmapTemperature;
        public float envmapLuminance;
        public float envmapAzimuth;
        public float envmapElevation;

        // additional
        public bool archGlassAcceleration;

        /// <summary>
        /// These defaults match the values V2's initialise sets for the same fields.
        /// </summary>
        public RevigoRenderSettings() {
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
