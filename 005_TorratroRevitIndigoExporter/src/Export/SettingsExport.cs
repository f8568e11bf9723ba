/*
 * Writes the scene-settings XML file for an Indigo render of one 3D view inside a single scenedata
 * element. It writes the render settings, then a tonemapping element chosen by the exposure
 * preset, then, for outdoor or various lighting, a background from the sun settings or an
 * environment map, and finally the camera. Each element with a unique ID draws it from the
 * caller's UIDCounter, so IDs stay distinct across everything the caller exports with the same
 * counter.
 */
using System.IO;
using RevigoMeshExport;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Ionic.Zip;

using Torratro.Revit.IndigoExporter.NewExport;

using Torratro.Revit.IndigoExporter.Databases;

namespace Torratro.Revit.IndigoExporter.Export
{
	class SettingsExport
	{
		public void exportSettings(View3D view, string filename, RevigoRenderSettingsV2 settings, Document doc, ref UIDCounter uidCounter)
		{
			TextWriter renderTw = new StreamWriter(filename);

			IndigoXMLwriter.writeXmlDeclaration(renderTw);

			// open scenedata element
			IndigoXMLwriter.writeOpenElement(renderTw, "scenedata", 0);

			// write render settings
			IndigoRenderSettings rs = new IndigoRenderSettings(view, settings, uidCounter.GetCurrentUIDAndIncrementCounter());
			rs.writeXMLElement(renderTw);

			// The Reinhard preset uses fixed parameters 3.0, 1.0 and 10.0. The three camera
			// presets write identical camera tonemapping from ISO, EV and film. A preset matching
			// no case writes no tonemapping element.
			switch (settings.exposurePreset)
			{
				// reinhard
				case (int)RevigoExposure.ReinhardOutdoor:
				{
					ReinhardTonemapping tm = new ReinhardTonemapping(3.0f, 1.0f, 10.0f, uidCounter.GetCurrentUIDAndIncrementCounter());
					tm.writeXMLElement(renderTw);
					break;
				}
				// camera indoor
				case (int)RevigoExposure.CameraIndoor:
				{
					// The film file name is appended to a relative path, so "dscs315.txt" becomes
					// data/camera_response_functions/dscs315.txt.
					CameraTonemapping tm = new CameraTonemapping(settings.ISO, settings.EV, "data/camera_response_functions/" + settings.film, uidCounter.GetCurrentUIDAndIncrementCounter());
					tm.writeXMLElement(renderTw);
					break;
				}
				// camera outdoor exterior sunsky
				case (int)RevigoExposure.CameraOutdoor:
				{
					CameraTonemapping tm = new CameraTonemapping(settings.ISO, settings.EV, "data/camera_response_functions/" + settings.film, uidCounter.GetCurrentUIDAndIncrementCounter());
					tm.writeXMLElement(renderTw);
					break;
				}
				// camera outdoor total environment
				case (int)RevigoExposure.CameraTotalEnvironment:
				{
					CameraTonemapping tm = new CameraTonemapping(settings.ISO, settings.EV, "data/camera_response_functions/" + settings.film, uidCounter.GetCurrentUIDAndIncrementCounter());
					tm.writeXMLElement(renderTw);
					break;
				}
			}

			// Indoor lighting, or an envSetting that is neither Automatic nor Manual, writes no
			// background element.
			if (settings.lightingEnv == (int)RevigoLightingEnviroment.Outdoor || settings.lightingEnv == (int)RevigoLightingEnviroment.Various)
			{
				if (settings.envSetting == (int)RevigoEnvMapSetting.Automatic)
				{
					// Automatic builds the background from the view's sun settings, passing the
					// angle from project north to true north.
					IndigoBackgroundSettings.BackgroundSettingsFromSunSettings(view, RevigoUtils.GetAngleFromProjectNorthToTrueNorth(doc), renderTw, ref uidCounter);
				}
				else if (settings.envSetting == (int)RevigoEnvMapSetting.Manual)
				{
					IndigoBackgroundSettings.BackgroundSettingsEnvMap(settings, renderTw, ref uidCounter);
				}
			}

			// write view
			IndigoXMLwriter iw = new IndigoXMLwriter(renderTw);
			// The camera comes last, just before scenedata is closed.
			iw.writeSceneCamera(view, settings);

			// close scenedata
			IndigoXMLwriter.writeCloseElement(renderTw, "scenedata", 0);

			// close file
			renderTw.Close();
		}
	}
}
