/*
 * Holds the camera settings for a rendered view and writes them as a camera element with a fresh
 * scene uid. Static helpers derive lens values from the field of view, f-stop and focus distance.
 * Values are written exactly as set, with no unit conversion.
 */
using System;
using System.Linq;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	class IndigoCamera : IHasSceneNodeUID
	{
		public Vec3f pos { set; get; }
		public Vec3f forwards { set; get; }
		public Vec3f up { set; get; }
		public bool is_perspective { set; get; }
		public double aperture_radius { set; get; }
		public double focus_distance { set; get; }
		public double sensor_width { set; get; }
		public double lens_sensor_dist { set; get; }
		public double exposure_duration { set; get; }
		public double lens_shift_up_distance { set; get; }
		public double lens_shift_right_distance { set; get; }
		public bool autofocus { set; get; }

		public IndigoCamera()
		{ UniqueID = new SceneNodeUID(); }

		/// <summary>
		/// Returns the parameter's value only when the parameter exists and stores a double;
		/// otherwise it returns default_val, which is 1.0 unless given. The value stays in the
		/// application's internal units.
		/// </summary>
		static double GetDoubleParameter(Autodesk.Revit.DB.Element e, Autodesk.Revit.DB.BuiltInParameter id, double default_val = 1.0)
		{
			Autodesk.Revit.DB.Parameter param = e.get_Parameter(id);
			if (param != null && param.StorageType == Autodesk.Revit.DB.StorageType.Double)
			{
				return param.AsDouble();
			}
			else
			{
				return default_val;
			}
		}


		// Calculate the distance from lens to sensor for the current camera configuration (FOV, sensor width).
		public static double ComputeLensSensorDistFromFOV(double fov, double sensor_width)
		{
			// Pinhole relation with fov in radians. For example, fov = π/2 and sensor_width 0.036
			// give 0.036 / (2·tan(π/4)) = 0.018.
			return sensor_width / (2.0 * Math.Tan(fov / 2.0));
		}

		// Get the effective lens radius, which is half the focal length divided by the f-stop.
		public static double ComputeLensRadius(double f_stop, double focal_length)
		{
			// For example, a focal length of 0.05 at f/2.8 gives 0.05 / 5.6 ≈ 0.0089.
			return focal_length / (2.0 * f_stop);
		}

		// Compute the current focal length given the current lens sensor distance and focus distance.
		double ComputeFocalLength(double lens_sensor_dist, double focus_distance)
		{
			// Thin-lens equation solved for the focal length. For example, focus 2 and lens-sensor
			// distance 0.05 give 1 / (0.5 + 20) ≈ 0.0488.
			return 1 / (1 / focus_distance + 1 / lens_sensor_dist);
		}


		public void writeXMLElement(System.IO.TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "camera", 1);

			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);

			// The camera element sits at indent 1 and its children at indent 2. is_perspective
			// chooses between the two camera_type strings.
			if (is_perspective)
				IndigoXMLwriter.writeString(tw, "camera_type", "thin-lens-perspective", 2);
			else
				IndigoXMLwriter.writeString(tw, "camera_type", "orthographic", 2);

			IndigoXMLwriter.writeVec3f(tw, "pos", pos, 2);
			IndigoXMLwriter.writeVec3f(tw, "forwards", forwards, 2);
			IndigoXMLwriter.writeVec3f(tw, "up", up, 2);

			IndigoXMLwriter.writeScalar(tw, "aperture_radius", aperture_radius, 2);
			IndigoXMLwriter.writeScalar(tw, "focus_distance", focus_distance, 2);
			IndigoXMLwriter.writeScalar(tw, "sensor_width", sensor_width, 2);
			IndigoXMLwriter.writeScalar(tw, "lens_sensor_dist", lens_sensor_dist, 2);
			IndigoXMLwriter.writeScalar(tw, "exposure_duration", exposure_duration, 2);

			IndigoXMLwriter.writeScalar(tw, "lens_shift_up_distance", lens_shift_up_distance, 2);
			IndigoXMLwriter.writeScalar(tw, "lens_shift_right_distance", lens_shift_right_distance, 2);

			IndigoXMLwriter.writeBoolean(tw, "autofocus", autofocus, 2);

			IndigoXMLwriter.writeCloseElement(tw, "camera", 1);
			// A blank line separates the camera element from whatever is written next.
			tw.WriteLine();
		}

		public SceneNodeUID UniqueID { set; get; }
	}
}
