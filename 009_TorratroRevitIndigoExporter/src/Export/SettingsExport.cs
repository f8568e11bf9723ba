/*
 * Writes the render settings file inside one scenedata element: resolution and render flags, a
 * tonemapping element picked by the exposure preset, optional sun or environment-map lighting,
 * then the scene camera. IndigoXMLwriter shares the same TextWriter, so the order of the calls is
 * the order in the file. EulerToAxisAngle turns the environment-map azimuth and elevation into the
 * axis-angle rotation used by the spherical mapping.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using System.IO;
using Torratro.Revit.IndigoExporter.Error;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.Export
{
	class SettingsExport
	{
		/**
		 *	
		 *	@brief writes camera/render settings to xml
		 *
		 **/
	    public void exportSettings(View3D view, String filename, RevigoRenderSettingsV2 settings)
		{
			TextWriter w = new StreamWriter(filename);

			w.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			
			w.WriteLine("<scenedata>");

			//Write rendersettings
			{
				Rendersettings r = new Rendersettings();
				// An empty camera name takes the resolution from the view. Any other name uses the
				// width and height from the settings.
				if(settings.cameraName == "")
				{
					UV uv = RevigoUtils.GetSceenResolutionForView(view);
					r.resX = (int)uv.U;
					r.resY = (int)uv.V;
				}
				else
				{
					r.resX = settings.width;
					r.resY = settings.height;
				}
				// bidir is always on. mlt below is off only for optimizeForOption 0 and on for
				// every other value.
				r.bidir = true;
				r.archGlassAccel = settings.archGlassAcceleration;
                r.vignetting = settings.vignetting;

				//Convert optmization setting option
                if(settings.optimizeForOption == 0)
                {
                    r.mlt = false;
                }
                else
                {
                    r.mlt = true;
                }

				r.writeXMLElement(w);

				//Do exposure setting
				switch (settings.exposurePreset )
				{
				// Preset 0 uses fixed Reinhard values. Presets 1 to 3 use camera tonemapping from
				// ISO, EV and a film response file. Any other preset writes no tonemapping
				// element.
				case 0:
					ReinhardTonemapping t = new ReinhardTonemapping(
						3.0f,
						1.0f,
						10.0f);
					t.writeXMLElement(w);
					break;
				case 1:
					CameraTonemapping t2 = new CameraTonemapping(settings.ISO , settings.EV , "data/camera_response_functions/" +settings.film);
					t2.writeXMLElement(w);
					break;
				case 2:
					CameraTonemapping t3 = new CameraTonemapping(settings.ISO, settings.EV, "data/camera_response_functions/" + settings.film);
					t3.writeXMLElement(w);
					break;
				case 3:
					CameraTonemapping t4 = new CameraTonemapping(settings.ISO, settings.EV, "data/camera_response_functions/" + settings.film);
					t4.writeXMLElement(w);
					break;
				}

				IndigoXMLwriter x = new IndigoXMLwriter(w);

				//Do light sources
				if (settings.lightingEnv == 0 || settings.lightingEnv == 1)
				{
					// envSetting 0 adds a sun from the view's sun settings, 1 adds an
					// environment-map background, and other values add neither.
					if (settings.envSetting == 0)
					{
						SunAndShadowSettings sun = view.SunAndShadowSettings;

						if (sun != null)
						{
							//Altitude is in the coordinate system [0, 90] - > [0 , horizon]
							//so we need to convert it to [0, 90] - > [horizon, 0]
							//i.e. subtratc it from PI/2

							double frame = sun.ActiveFrame;

							double altitude_ , azimuth_;

							if (sun.IsFrameValid(frame))
							{
								altitude_ = (Math.PI / 2.0) - ((SunAndShadowSettings)view.SunAndShadowSettings).GetFrameAltitude(frame);
								azimuth_ = ((SunAndShadowSettings)view.SunAndShadowSettings).GetFrameAzimuth(frame);
							}
							else
							{
								altitude_ = ((SunAndShadowSettings)view.SunAndShadowSettings).Altitude;
								azimuth_ = ((SunAndShadowSettings)view.SunAndShadowSettings).Azimuth;
							}

							// Spherical to Cartesian, with altitude_ measured from the vertical
							// axis. For example, altitude_ 0 gives (0, 0, 1), and altitude_ π/2
							// with azimuth 0 gives (1, 0, 0).
							double azx = Math.Sin(altitude_) * Math.Cos(azimuth_);
							double azy = Math.Sin(altitude_) * Math.Sin(azimuth_);
							double azz = Math.Cos(altitude_);

							x.writeSunElement(new Vector(azx, azy, azz), 2.0f);
						}
					}
					else if (settings.envSetting == 1)
					{
						w.WriteLine("<background_settings>");
						//Write a background value so that Indigo still has an ambient env map in indirect rays
						//(Not specular)
						w.WriteLine("<background_material>");

						DiffuseMaterial m = new DiffuseMaterial("revitBackgroundMaterial");
						m.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.0f, 0, 0), 2.2f));

						double ax, ay, az, angle;

						// Elevation is negated, and the axis is passed on as (ax, az, ay), with y
						// and z swapped. For example, azimuth 90 and elevation 0 give axis (0, 1,
						// 0) and angle π/2, which is passed as (0, 0, 1).
						EulerToAxisAngle(settings.envmapAzimuth, -settings.envmapElevation, 0.0, out ax, out ay, out az, out angle);
						m.textures.Add(new IndigoTexture(settings.envmapPath , 2.2f ,
											0.0f ,
											1.0f ,
											0.0f ,
											new SphericalTexCoordGeneration(new Vec3f((float)ax, (float)az, (float)ay), (float)angle)));
						// Emission comes from texture index 0, the environment map added just
						// above, tinted by a blackbody at envmapTemperature.
						m.emission = new TextureWavelengthDependent(0);
						m.base_emission = new ConstantWavelengthDependent(new SpectrumBlackbody(settings.envmapTemperature , 1.0f));

						w.WriteLine(m.XML());

						w.WriteLine("</background_material>");

						w.WriteLine("<emission_scale>");
						w.WriteLine("<material_name>background_material</material_name>");
						w.WriteLine("<measure>luminance</measure>");
						w.WriteLine("<value>" + settings.envmapLuminance + "</value>");
						w.WriteLine("</emission_scale>");
						w.WriteLine("</background_settings>");
					}
				}

				//Write camera
				x.writeSceneCamera(view , settings);
			}

			w.WriteLine("</scenedata>");
			w.Close();
		}

		/**
		 * Takes azimuth , elevation , tilt in deg, returns axis (x,y,z) and angle (radians)
		 */
		void EulerToAxisAngle(double azimuth, double elevation, double tilt, out double x, out double y, out double z, out double angle)
		{
			// The degree inputs become half-angle sines and cosines of a quaternion. Its real part
			// w gives angle = 2·acos(w), and its normalised vector part gives the axis.
			azimuth = (azimuth * Math.PI) / 180.0;
			elevation = (elevation * Math.PI) / 180.0;			
			tilt = (tilt * Math.PI) / 180.0;

			double ca = Math.Cos(azimuth / 2.0);
			double sa = Math.Sin(azimuth / 2.0);

			double ce = Math.Cos(elevation / 2.0);
			double se = Math.Sin(elevation /2.0);

 
			double ct = Math.Cos(tilt / 2.0);
			double st = Math.Sin(tilt / 2.0);

 
			double cacb = ca*ce;
			double sasb = sa*se;

			double w = cacb*ct - sasb*st; //real part
			x = cacb*st + sasb*ct;
			y = sa*ce*ct + ca*se*st;
			z = ca*se*ct - sa*ce*st;

			angle = 2.0 * Math.Acos(w);
			double rsqrd = x*x + y*y + z*z;
			// A vector part with squared length below 0.001 means a near-zero rotation, where the
			// axis is ill-defined, so the axis falls back to (1, 0, 0) while the angle is kept.
			if (rsqrd < 0.001) //reduces numerical errors
			{
				x = 1.0;
				y = z = 0.0;
			}
			else
			{
				rsqrd = Math.Sqrt(rsqrd);
		     
				x /= rsqrd; y /= rsqrd; z /= rsqrd;
			}
		}
	}
}
