/*
 * Collects the parameters of a single scene camera and serializes them as a camera element through
 * the shared XML writer, one child per property at indent level 2. Callers fill the public
 * properties, optionally using the static helpers to derive the lens-to-sensor distance from a
 * field of view and the aperture radius from an f-stop, then call writeXMLElement.
 */
using System;
using System.IO;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>
	/// Camera is currently in sensor space, right-handed coords with x = right, y = up, z = behind (like OpenGL)
	/// </summary>
	class IndigoCamera : IHasSceneNodeUID
	{
		public enum CameraType
		{
			Perspective = 0,
			Orthographic = 1
		};

		public Vec3f pos { get; set; }
		public Vec3f forwards { get; set; }
		public Vec3f up { get; set; }

		public double aperture_radius { get; set; }
		public double focus_distance { get; set; }
		public double sensor_width { get; set; }
		public double lens_sensor_dist { get; set; }
		public double exposure_duration { get; set; }
		public double lens_shift_up_distance { get; set; }
		public double lens_shift_right_distance { get; set; }

		public CameraType cameraType { get; set; }
		public bool autofocus { get; set; }

		/// <summary>
		/// Only the UID is set here; the other properties keep their defaults, so cameraType starts
		/// as Perspective (value 0), autofocus as false and every distance as 0 until assigned.
		/// </summary>
		public IndigoCamera()
		{
			UniqueID = new SceneNodeUID();
		}

		/// <summary>
		/// compute the distance from the lens to the sensor given the horizontal sensor field of view (in radians)
		/// See http://en.wikipedia.org/wiki/Field_of_view_in_film_and_video_cameras
		/// </summary>
		public static double ComputeLensSensorDistFromFOV(double fov, double sensor_width)
		{
			// Example: a 90 degree field of view (pi/2) gives tan(pi/4) = 1, so a 0.036 sensor
			// width yields 0.036 / 2 = 0.018.
			return sensor_width / (2.0 * Math.Tan(fov / 2.0));
		}

		/// <summary>
		/// lens radius as function of lens focal length and F-stop (F-stop is focal_length / diameter, so lens radiius = focal_length / (2 * f_stop))
		/// </summary>
		public static double ComputeLensRadius(double f_stop, double focal_length)
		{
			// Example: focal length 0.05 at f/2.5 gives 0.05 / 5 = 0.01.
			return focal_length / (2.0 * f_stop);
		}


		private double ComputeFocalLength(double lens_sensor_dist, double focus_distance)
		{
			// Thin-lens relation: focus_distance 10 and lens_sensor_dist 0.05 give 1 / (0.1 + 20),
			// about 0.04975.
			return 1.0 / (1.0 / focus_distance + 1 / lens_sensor_dist);
		}

		public void writeXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "camera", 1);

			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);

			// Any value other than Perspective is written as orthographic.
			if (cameraType == CameraType.Perspective)
				IndigoXMLwriter.writeString(tw, "camera_type", "thin-lens-perspective", 2);
			else
				IndigoXMLwriter.writeString(tw, "camera_type", "orthographic", 2);

			IndigoXMLwriter.writeVec3f(tw, "pos", pos, 2);
			IndigoXMLwriter.writeVec3f(tw, "forwards", forwards, 2);
			IndigoXMLwriter.writeVec3f(tw, "up", up, 2);
			IndigoXMLwriter.writeScalar(tw, "aperture_radius", aperture_radius, 2); // Lens radius
			IndigoXMLwriter.writeScalar(tw, "focus_distance", focus_distance, 2);
			IndigoXMLwriter.writeScalar(tw, "sensor_width", sensor_width, 2);
			IndigoXMLwriter.writeScalar(tw, "lens_sensor_dist", lens_sensor_dist, 2);
			IndigoXMLwriter.writeScalar(tw, "exposure_duration", exposure_duration, 2);
			IndigoXMLwriter.writeScalar(tw, "lens_shift_up_distance", lens_shift_up_distance, 2);
			IndigoXMLwriter.writeScalar(tw, "lens_shift_right_distance", lens_shift_right_distance, 2);
			IndigoXMLwriter.writeBoolean(tw, "autofocus", autofocus, 2);

			IndigoXMLwriter.writeCloseElement(tw, "camera", 1);
			tw.WriteLine();
		}

		#region IHasSceneNodeUID Members

		public SceneNodeUID UniqueID { get; set; }

		#endregion
	}
}
