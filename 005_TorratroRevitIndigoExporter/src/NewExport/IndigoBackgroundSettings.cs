using System;
using System.IO;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>The scene's environment light: the view's sun and sky, or an environment map.</summary>
	static class IndigoBackgroundSettings
	{
		/// <summary>
		/// Writes a skylight whose sun direction comes from the view's sun settings (altitude above
		/// the horizon, azimuth from project north), turned by the angle to true north.
		/// </summary>
		public static void BackgroundSettingsFromSunSettings(View3D view, double north_angle, TextWriter tw, ref UIDCounter uidCounter)
		{
			SunAndShadowSettings sun = view.SunAndShadowSettings;
			if (sun == null)
				return;

			double frame = sun.ActiveFrame;
			double altitude = sun.IsFrameValid(frame) ? sun.GetFrameAltitude(frame) : sun.Altitude;
			double azimuth = (sun.IsFrameValid(frame) ? sun.GetFrameAzimuth(frame) : sun.Azimuth) + north_angle;

			// Angle from the zenith, then spherical to Cartesian.
			double zenith = (Math.PI / 2.0) - altitude;
			Vector sundir = new Vector(Math.Sin(zenith) * Math.Cos(azimuth), Math.Sin(zenith) * Math.Sin(azimuth), Math.Cos(zenith));
			new IndigoXMLwriter(tw).writeSunElement(sundir, 2.0f);
		}

		/// <summary>
		/// Writes a background material that emits the environment map, turned by the settings'
		/// azimuth and elevation and scaled to the settings' luminance.
		/// </summary>
		public static void BackgroundSettingsEnvMap(RevigoRenderSettingsV2 settings, TextWriter tw, ref UIDCounter uidCounter)
		{
			DiffuseMaterial mat = new DiffuseMaterial("background_material");
			mat.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
			mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.0f), 2.2f));
			mat.textures.Add(new IndigoTexture(settings.envmapPath, 2.2f, 0.0f, 1.0f, 0.0f,
				new SphericalTexCoordGeneration(new Vec3f(0.0f, 0.0f, 1.0f), (float)Torratro.Revit.IndigoExporter.Utils.MathUtil.DegToRad(settings.envmapAzimuth))));
			mat.emission = new TextureWavelengthDependent(0);
			mat.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(settings.envmapTemperature, 1.0f));

			IndigoXMLwriter.writeOpenElement(tw, "background_settings", 1);
			IndigoXMLwriter.writeOpenElement(tw, "background_material", 2);
			tw.Write(mat.XML());
			IndigoXMLwriter.writeCloseElement(tw, "background_material", 2);
			IndigoXMLwriter.writeOpenElement(tw, "emission_scale", 2);
			IndigoXMLwriter.writeString(tw, "material_name", "background_material", 3);
			IndigoXMLwriter.writeString(tw, "measure", "luminance", 3);
			IndigoXMLwriter.writeScalar(tw, "value", settings.envmapLuminance, 3);
			IndigoXMLwriter.writeCloseElement(tw, "emission_scale", 2);
			IndigoXMLwriter.writeCloseElement(tw, "background_settings", 1);
		}
	}
}
