namespace Torratro.Revit.IndigoExporter.NewExport
{
	// Values of the enumerated properties of a Revit light asset, as IndigoLightConverter reads them.
	enum RevitLightUnitsIntensity { Luminous_Intensity, Luminous_Flux, Illuminance, Luminous_Efficacy, Intensity }
	enum RevitLightUnitsColour { Color_Temperature, Color_RGB }
	enum RevitLightUnitsDistribution { Default, SpotLight }
	enum RevitLightUnitsShape { Point, Rectangle }
}
