/*
 * Holds the render settings in their current stored form and serialises them by named keys. A new
 * object takes its defaults from initialise, and the v1 constructor copies the fields both
 * versions share. Deserialisation reads each key by name on top of those defaults, and
 * GetObjectData writes the same keys. Adding a field therefore needs an entry in initialise,
 * GetObjectData and the serialisation constructor, all under the same key string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.Databases {
    [Serializable]
    public class RevigoRenderSettingsV2 : ISerializable {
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
        /// <summary>
        /// film, ISO and EV feed the camera tonemapping written when exposurePreset is 1, 2 or 3.
        /// film names a file under data/camera_response_functions and defaults to dscs315.txt.
        /// </summary>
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
        /// <summary>
        /// Export writes background lighting only when lightingEnv is 0 or 1. These envmap fields
        /// are used only when envSetting is then 1.
        /// </summary>
        public string envmapPath;
        public float envmapTemperature;
        public float envmapLuminance;
        public float envmapAzimuth;
        public float envmapElevation;

        // additional
        public bool archGlassAcceleration;
        /// <summary>
        /// Has no v1 counterpart, so settings converted from v1 get the default of true.
        /// </summary>
        public bool vignetting;

        // network render
        public bool useNetwork;

        // grass scatter settings
        public bool grassScatterCulling;
        /// <summary>
        /// The grass scatter fields have no v1 counterpart. Culling defaults to true and density to
        /// 500.
        /// </summary>
        public int grassScatterDensity;
        /// <summary>
        /// Initialised here rather than in initialise, so the list already exists when the
        /// serialisation constructor calls GetType on it. The v1 constructor leaves it empty.
        /// </summary>
        public List<string> grassScatterMaterials = new List<string>();

        // GPU 
        public bool gpuMode;  // this is actually Metropolis with GPU!

        /// <summary>
        /// Copies every field v1 has. vignetting, useNetwork, the grass scatter fields and gpuMode
        /// keep their defaults. A null v1, which is what a failed v1 read passes in, gives all
        /// defaults.
        /// </summary>
        public RevigoRenderSettingsV2(RevigoRenderSettings v1) {
            initialise();

            if (v1 != null) {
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
        public RevigoRenderSettingsV2() {
            initialise();
        }

        /// <summary>
        /// initialise runs first, so each read receives the field's default as its final argument.
        /// The key strings here must match those in GetObjectData.
        /// </summary>
        protected RevigoRenderSettingsV2(SerializationInfo info, StreamingContext context) {
            initialise();

            width = SerialisationUtils.deserializeInt32(info, "width", width);
            height = SerialisationUtils.deserializeInt32(info, "height", height);
            dpiIndex = SerialisationUtils.deserializeInt32(info, "dpiIndex", dpiIndex);
            sizeIndex = SerialisationUtils.deserializeInt32(info, "sizeIndex", sizeIndex);
            orientationIndex = SerialisationUtils.deserializeInt32(info, "orientationIndex", orientationIndex);
            usePrint = SerialisationUtils.deserializeBool(info, "usePrint", usePrint);
            cameraName = SerialisationUtils.deserializeString(info, "cameraName", cameraName);
            exposurePreset = SerialisationUtils.deserializeInt32(info, "exposurePreset", exposurePreset);
            whitePoint = SerialisationUtils.deserializeString(info, "whitePoint", whitePoint);
            film = SerialisationUtils.deserializeString(info, "film", film);
            ISO = SerialisationUtils.deserializeFloat(info, "ISO", ISO);
            EV = SerialisationUtils.deserializeFloat(info, "EV", EV);
            shutterSpeed = SerialisationUtils.deserializeFloat(info, "shutterSpeed", shutterSpeed);
            fNumber = SerialisationUtils.deserializeFloat(info, "fNumber", fNumber);
            lightingEnv = SerialisationUtils.deserializeInt32(info, "lightingEnv", lightingEnv);
            optimizeForOption = SerialisationUtils.deserializeInt32(info, "optimizeForOption", optimizeForOption);
            envSetting = SerialisationUtils.deserializeInt32(info, "envSetting", envSetting);
            envmapPath = SerialisationUtils.deserializeString(info, "envmapPath", envmapPath);
            envmapTemperature = SerialisationUtils.deserializeFloat(info, "envmapTemperature", envmapTemperature);
            envmapLuminance = SerialisationUtils.deserializeFloat(info, "envmapLuminance", envmapLuminance);
            envmapElevation = SerialisationUtils.deserializeFloat(info, "envmapElevation", envmapElevation);
            envmapAzimuth = SerialisationUtils.deserializeFloat(info, "envmapAzimuth", envmapAzimuth);
            archGlassAcceleration = SerialisationUtils.deserializeBool(info, "archGlassAcceleration", archGlassAcceleration);
            vignetting = SerialisationUtils.deserializeBool(info, "vignetting", vignetting);
            useNetwork = SerialisationUtils.deserializeBool(info, "useNetwork", useNetwork);
            grassScatterCulling = SerialisationUtils.deserializeBool(info, "grassScatterCulling", grassScatterCulling);
            grassScatterDensity = SerialisationUtils.deserializeInt32(info, "grassScatterDensity", grassScatterDensity);
            // The list is read as the list's own runtime type, with a new empty list passed as the
            // final argument.
            grassScatterMaterials = (List<string>)SerialisationUtils.deserializeObject(info, "grassScatterMaterials", grassScatterMaterials.GetType(), new List<string>());
            gpuMode = SerialisationUtils.deserializeBool(info, "gpuMode", gpuMode);
        }

        /// <summary>
        /// Writes one value per field under the key the serialisation constructor reads. That
        /// constructor reads by name, so the order of keys here does not matter to it.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context) {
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
            // Passes the runtime type List<string>, which the binder accepts because string is
            // permitted.
            info.AddValue("grassScatterMaterials", grassScatterMaterials, grassScatterMaterials.GetType());
            info.AddValue("gpuMode", gpuMode);
        }

        /// <summary>
        /// Sets every field except grassScatterMaterials. All constructors call it, so each starts
        /// from the same values, which match the v1 defaults for shared fields. Defaults include a
        /// width and height of 800 by 600.
        /// </summary>
        private void initialise() {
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
            // Environment map defaults: temperature 6500, luminance 50, and elevation and azimuth
            // of 0.
            envmapTemperature = 6500;
            envmapLuminance = 50;
            envmapElevation = 0;
            envmapAzimuth = 0;

            archGlassAcceleration = true;
            vignetting = true;

            useNetwork = false;

            grassScatterCulling = true;
            grassScatterDensity = 500;

            gpuMode = false;
        }
    }
}
