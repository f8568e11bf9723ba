namespace Torratro.Revit.IndigoExporter.Databases
{
	// The meaning of the settings' integer fields, in the order the settings form lists them.

	/// <summary>exposurePreset: Auto Exposure, Exterior, Interior, Custom.</summary>
	enum RevigoExposure { ReinhardOutdoor, CameraOutdoor, CameraIndoor, CameraTotalEnvironment }

	/// <summary>lightingEnv: Environment only, Environment and Lamps, Lamps only.</summary>
	enum RevigoLightingEnviroment { Outdoor, Various, Indoor }

	/// <summary>envSetting: Sun (from project), Environment map (from image).</summary>
	enum RevigoEnvMapSetting { Automatic, Manual }
}
