/*
 * Writes the scene-wide settings to the scene writer in a fixed order: metadata, render settings,
 * tonemapping, background lighting and camera. Each element draws its uid from the shared counter
 * when created, so the order of these steps fixes which uid each one receives. Which tonemapping
 * and background elements appear depends on the exposure preset, lighting and environment fields
 * of the settings.
 */
using System.IO;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.Export {
    class SettingsExport {
        /// <summary>
        /// Every helper writes straight into tw, so the order of elements in the output follows the
        /// order of the calls below.
        /// </summary>
        public void exportSettings(Autodesk.Revit.DB.View3D view, TextWriter tw, RevigoRenderSettingsV2 settings, Autodesk.Revit.DB.Document doc, ref NewExport.UIDCounter uidCounter) {
            // Param 1 - version 
            NewExport.IndigoMetaData metadata = new NewExport.IndigoMetaData(uidCounter.GetCurrentUIDAndIncrementCounter());
            metadata.writeXMLElement(tw);

            // Param 2 - renderer settings
            NewExport.IndigoRenderSettings ret = new NewExport.IndigoRenderSettings(view, settings, uidCounter.GetCurrentUIDAndIncrementCounter());
            ret.writeXMLElement(tw);

            // Param 3 - tonemapping
            switch (settings.exposurePreset) {
                // Reinhard tonemapping uses fixed parameters and ignores ISO, EV and film.
                case 0: // reinhard
                    NewExport.ReinhardTonemapping rt = new NewExport.ReinhardTonemapping(3.0f, 1.0f, 10.0f, uidCounter.GetCurrentUIDAndIncrementCounter());
                    rt.writeXMLElement(tw);
                    break;
                // Presets 1 to 3 build identical camera tonemapping from ISO, EV and a
                // response-function file named by film. For example, film "dscs315.txt" gives
                // data/camera_response_functions/dscs315.txt.
                case 1: // night 
                    NewExport.CameraTonemapping ct = new NewExport.CameraTonemapping(settings.ISO,
                                                                                     settings.EV,
                                                                                     "data/camera_response_functions/" + settings.film,
                                                                                     uidCounter.GetCurrentUIDAndIncrementCounter());
                    ct.writeXMLElement(tw);
                    break;
                case 2: // twilight
                    NewExport.CameraTonemapping ct2 = new NewExport.CameraTonemapping(settings.ISO,
                                                                                     settings.EV,
                                                                                     "data/camera_response_functions/" + settings.film,
                                                                                     uidCounter.GetCurrentUIDAndIncrementCounter());
                    ct2.writeXMLElement(tw);
                    break;
                case 3: // custom
                    NewExport.CameraTonemapping ct3 = new NewExport.CameraTonemapping(
                                                                                     settings.ISO,
                                                                                     settings.EV,
                                                                                     "data/camera_response_functions/" + settings.film, 
                                                                                     uidCounter.GetCurrentUIDAndIncrementCounter());
                    ct3.writeXMLElement(tw);
                    break;
                // Any other preset writes no tonemapping element and consumes no uid.
                default:
                    break;
            }

            // Param 5 - lights of any kind
            if (settings.lightingEnv == 0 ||
                settings.lightingEnv == 1) {
                // Background lighting is written only when lightingEnv is 0 or 1; value 2 leaves
                // it out. An envSetting other than 0 or 1 also writes nothing and consumes no uid.
                switch (settings.envSetting) {
                    case 0: // sun & sky model
                        // The sky is built from the view's sun settings together with the angle
                        // from project north to true north taken from doc.
                        NewExport.IndigoBackgroundSettings.BackgroundSettingsFromSunSettings(view, RevigoUtils.GetAngleFromProjectNorthToTrueNorth(doc), tw, ref uidCounter);
                        break;
                    case 1: // envmap
                        NewExport.IndigoBackgroundSettings.BackgroundSettingsEnvMap(settings, tw, ref uidCounter);
                        break;
                }
            }


            // Param 6 - camera
            IndigoXMLwriter iw = new IndigoXMLwriter(tw);
            // The camera is written last and goes through the same tw.
            iw.writeSceneCamera(view, settings, ref uidCounter);
        }
    }
}
