/*
 * Writes fragments of an Indigo scene XML to a caller-supplied TextWriter. It covers a skylight, a
 * camera derived from a Revit 3D view, two default materials and include elements. No root element
 * is written, so the caller must open and close the scene and choose the order of these calls. The
 * camera converts the eye position from feet to meters and derives lens distance, aperture and
 * lens shift from a fixed 36 mm sensor and a 50 degree opening angle.
 */
using System;
using Autodesk.Revit;
using System.IO;
using Torratro.Revit.IndigoExporter.Databases;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter
{
	class IndigoXMLwriter
	{
		/// <summary>
		/// The writer is not flushed or closed here; the caller keeps ownership of it.
		/// </summary>
		private TextWriter mTextWriter;

		public IndigoXMLwriter(TextWriter tw)
		{
			mTextWriter = tw;
		}

		public void writeSunElement(Vector sundir, float turbidity)
		{
			mTextWriter.WriteLine("\t<skylight>");

			mTextWriter.WriteLine("\t\t<sundir>" + sundir.X.ToString() + " "
				+ sundir.Y.ToString() + " " + sundir.Z.ToString() + "</sundir>");

			mTextWriter.WriteLine("\t\t<turbidity>" + turbidity.ToString() + "</turbidity>");
			mTextWriter.WriteLine("\t\t<model>captured-simulation</model>");
			mTextWriter.WriteLine("\t</skylight>");
		}

		public void writeSceneCamera(View3D view, RevigoRenderSettingsV2 settings)
		{
			mTextWriter.WriteLine("\t<camera>");
			// Perspective views get a thin-lens camera; any other view is written as orthographic.
			if (view.IsPerspective)
				mTextWriter.WriteLine("\t\t<camera_type>thin-lens-perspective</camera_type>");
			else
				mTextWriter.WriteLine("\t\t<camera_type>orthographic</camera_type>");

			// Only the position is scaled from feet to meters; up and view directions are
			// directions, so they are written unscaled.
			mTextWriter.WriteLine("\t\t<pos>" + view.EyePosition.X * RevigoConstants.FeetToMeters + " " + view.EyePosition.Y * RevigoConstants.FeetToMeters + " " + view.EyePosition.Z * RevigoConstants.FeetToMeters + "</pos>");
			mTextWriter.WriteLine("\t\t<up>" + view.UpDirection.X + " " + view.UpDirection.Y + " " + view.UpDirection.Z + "</up>");
			// Revit's ViewDirection points toward the viewer, so its negation gives the forwards
			// direction.
			mTextWriter.WriteLine("\t\t<forwards>" + -view.ViewDirection.X + " " + -view.ViewDirection.Y + " " + -view.ViewDirection.Z + "</forwards>");
			// Float division avoids truncation, e.g. 1920 / 1080 gives about 1.778.
			mTextWriter.WriteLine("\t\t<aspect_ratio>" + ((float)settings.width / (float)settings.height) + "</aspect_ratio>");
			// shutterSpeed is a denominator, e.g. 125 gives an exposure of 0.008 seconds.
			mTextWriter.WriteLine("\t\t<exposure_duration>" + (1f / settings.shutterSpeed) + "</exposure_duration>");
			mTextWriter.WriteLine("\t\t<white_balance>" + settings.whitePoint + "</white_balance>");


			//Sensor width of a 35mm camera
			float sensor_width = 36f; //in mm
			// Vertical opening angle is 50 by default -> 50 deg = 50*2*Pi/360 rads
			float angle = (float)(50f * 2f * Math.PI / 360f); // default opening angle of Revit

			// sensor distance = sensor_width/(2*tan(angle/2))
			float sensor_distance = sensor_width / (float)(2 * Math.Tan((angle) / 2));

			// With 50 degrees, tan(25°) ≈ 0.4663, so 36 / 0.9326 ≈ 38.6 mm, written as 0.0386 m.
			mTextWriter.WriteLine("\t\t<lens_sensor_dist>" + (sensor_distance * 0.001) + "</lens_sensor_dist>"); // m

			float fNumber = (float)settings.fNumber;
			// The radius is the lens distance over twice the f-number, e.g. f/8 gives 38.6 / 16 ≈
			// 2.41 mm, written as 0.00241 m.
			float aperture_radius = sensor_distance / (fNumber * 2); //in mm
			mTextWriter.WriteLine("\t\t<aperture_radius>" + (aperture_radius * 0.001) + "</aperture_radius>");

			// figure out the lens shift
			BoundingBoxUV bbox = view.Outline;
			// A view without an outline gets no sensor width or lens shift elements.
			if (bbox != null)
			{
				if (view.IsPerspective)
				{
					mTextWriter.WriteLine("\t\t<sensor_width>" + (sensor_width * 0.001) + "</sensor_width>");
					// work in (approximate) normalized device coordinates
					double width_ndc = bbox.Max.U - bbox.Min.U;
					// The outline is scaled so its width maps to the 36 mm sensor, and the box
					// centre becomes the lens shift. For example, Min (-0.4, -0.3) and Max (0.6,
					// 0.3) give a factor of 36 and a centre U of (-14.4 + 21.6) / 2 = 3.6 mm, so
					// the right shift is 0.0036 m and the up shift is 0.
					double norm_factor = sensor_width / width_ndc;
					UV lower_ndc = bbox.Min * norm_factor;
					UV upper_ndc = bbox.Max * norm_factor;
					UV mid_ndc = new UV((lower_ndc.U + upper_ndc.U) / 2, (lower_ndc.V + upper_ndc.V) / 2);
					mTextWriter.WriteLine("\t\t<lens_shift_right_distance>" + (mid_ndc.U * 0.001) + "</lens_shift_right_distance>");
					mTextWriter.WriteLine("\t\t<lens_shift_up_distance>" + (mid_ndc.V * 0.001) + "</lens_shift_up_distance>");
				}
				else
				{
					// For orthographic views, the sensor width is the outline width times the view
					// scale, converted from feet to meters.
					double sensorWidth_m = (bbox.Max.U - bbox.Min.U) * view.Scale * RevigoConstants.FeetToMeters; //From feet to meters
					mTextWriter.WriteLine("\t\t<sensor_width>" + sensorWidth_m + "</sensor_width>");
				}
			}
			// A fixed focus distance is written together with the autofocus element.
			mTextWriter.WriteLine("\t\t<focus_distance>20.000000</focus_distance>");
			mTextWriter.WriteLine("\t\t<aperture_shape>");
			mTextWriter.WriteLine("\t\t\t<circular />");
			mTextWriter.WriteLine("\t\t</aperture_shape>");
			mTextWriter.WriteLine("\t\t<autofocus />");
			mTextWriter.WriteLine("\t</camera>");
		}


		/// <summary>
		/// Writes a light grey diffuse material named "default" (RGB 0.8 at gamma 2.2) and a null
		/// material named "nullMat".
		/// </summary>
		public void writeDefaultMaterials()
		{
			MaterialClasses.DiffuseMaterial defaultDiffuseMat = new Torratro.Revit.IndigoExporter.MaterialClasses.DiffuseMaterial("default");
			defaultDiffuseMat.albedo = new MaterialClasses.ConstantWavelengthDependent(new MaterialClasses.SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
			mTextWriter.Write(defaultDiffuseMat.XML());

			MaterialClasses.NullMaterial nullMat = new MaterialClasses.NullMaterial("nullMat");
			mTextWriter.Write(nullMat.XML());
		}

		/// <summary>
		/// The path text is written exactly as given.
		/// </summary>
		public void writeInclude(string include)
		{
			mTextWriter.WriteLine("\t<include>");
			mTextWriter.WriteLine("\t\t<pathname>" + include + "</pathname>");
			mTextWriter.WriteLine("\t</include>");
		}
	}
}
