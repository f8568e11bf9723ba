/*
 * Writes the scene file's XML as tab-indented lines on a TextWriter the caller supplies. Static
 * helpers take the writer and an indentation depth. Each typed helper turns its value into text
 * and passes it to writeString, which writes the whole element on one line. Instances wrap one
 * writer for the larger pieces: the skylight element, a camera built from a Revit 3D view and
 * render settings, and two fixed materials. Opening and closing tags are separate calls, so
 * callers must pair them and keep their indentation matching.
 */
using System;
using System.IO;
using System.Globalization;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Databases;


namespace Torratro.Revit.IndigoExporter
{
	internal class IndigoXMLwriter
	{
		public static void writeComment(TextWriter tw, string comment, int indentations = 0)
		{
			tw.WriteLine(new String('\t', indentations) + "<!-- " + comment + " -->");
		}

		public static void writeXmlDeclaration(TextWriter tw)
		{
			tw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
		}

		public static void writeOpenElement(TextWriter tw, String element_name, int indentations = 0)
		{
			// The element stays open until a matching writeCloseElement call with the same name;
			// nothing here tracks nesting.
			tw.WriteLine(new String('\t', indentations) + "<" + element_name + ">");
		}

		public static void writeCloseElement(TextWriter tw, String element_name, int indentations = 0)
		{
			tw.WriteLine(new String('\t', indentations) + "</" + element_name + ">");
		}

		public static void writeBoolean(TextWriter tw, String element_name, bool value, int indentations = 0)
		{
			// bool.ToString gives "True" or "False"; lowering it yields the "true" or "false"
			// spelling that goes into the element.
			writeString(tw, element_name, value.ToString().ToLower(), indentations);
		}

		public static void writeVec3f(TextWriter tw, String element_name, Vec3f value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(), indentations);
		}

		internal static void writeVector(TextWriter tw, string element_name, Vector value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(), indentations);
		}

		public static void writeInt(TextWriter tw, String element_name, int value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(CultureInfo.InvariantCulture), indentations);
		}

		/// <summary>
		/// InvariantCulture keeps the text independent of the user's locale, so 1234.5 is written
		/// with a '.' decimal point rather than as "1234,5".
		/// </summary>
		public static void writeScalar(TextWriter tw, string element_name, float value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(CultureInfo.InvariantCulture), indentations);
		}
		
		public static void writeScalar(TextWriter tw, string element_name, double value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(CultureInfo.InvariantCulture), indentations);
		}

		public static void writeString(TextWriter tw, String element_name, String value, int indentations = 0)
		{
			// Every typed writer ends here: the value text sits between the open and close tags on
			// one line, e.g. writeInt(tw, "count", 5, 1) produces a tab followed by
			// <count>5</count>.
			tw.WriteLine(new String('\t', indentations) + "<" + element_name + ">" + value + "</" + element_name + ">");
		}
		
		/// <summary>
		/// Set once by the constructor; the instance methods write to it but never close it, so the
		/// caller that opened it also closes it.
		/// </summary>
		private TextWriter mTextWriter;
		
		public IndigoXMLwriter(TextWriter tw)
		{
			mTextWriter = tw;
		}
		
		/// <summary>
		/// Writes the skylight block one level deep with its children two levels deep; the sun
		/// direction components are joined by single spaces and the model name is fixed.
		/// </summary>
		public void writeSunElement(Vector sundir, float turbidity)
		{
			writeOpenElement(mTextWriter, "skylight", 1);
			mTextWriter.WriteLine("\t\t<sundir>" + sundir.X.ToString() + " " + sundir.Y.ToString() + " " + sundir.Z.ToString() + "</sundir>");
			mTextWriter.WriteLine("\t\t<turbidity>" + turbidity.ToString() + "</turbidity>");
			mTextWriter.WriteLine("\t\t<model>captured-simulation</model>");
			writeCloseElement(mTextWriter, "skylight", 1);
		}
		
		/// <summary>
		/// Builds a camera element from the view's orientation and the render settings, takes the
		/// next id from the shared counter, and writes it. The eye position is converted from feet
		/// to meters, while the forward and up directions are copied unchanged.
		/// </summary>
		public void writeSceneCamera(Autodesk.Revit.DB.View3D view, RevigoRenderSettingsV2 settings, ref UIDCounter uidCounter)
		{
			IndigoCamera cam = new IndigoCamera();
			cam.UniqueID = uidCounter.GetCurrentUIDAndIncrementCounter();
			cam.cameraType = view.IsPerspective ? IndigoCamera.CameraType.Perspective : IndigoCamera.CameraType.Orthographic;
			Autodesk.Revit.DB.ViewOrientation3D orient = view.GetOrientation();
			cam.pos = new Vec3f(orient.EyePosition * RevigoConstants.FeetToMeters);
			cam.forwards = new Vec3f(orient.ForwardDirection);
			cam.up = new Vec3f(orient.UpDirection);
			// Shutter speed is read as the reciprocal of seconds: a value of 125 gives an exposure
			// of 0.008 s.
			cam.exposure_duration = 1f / settings.shutterSpeed;
			
			//------------------------------------------------------------------------
			//calculate lens_sensor_distance
			//------------------------------------------------------------------------
			// Note: In Revit the cameras sensor width is 1-1 with the FOV, so we can use this to calculate the lens_sensor_distance.
			// sensor_width = 36mm
			
			const float sensor_width = 36;
			// fov == 2 * atan((0.5 * sensor_width) / lens_sensor_dist)
			// Therefore:
			const float fov_rad = 50.0f / 180.0f * (float)Math.PI;
			// With the fixed 50 degree field of view, tan(25°) is about 0.466, so 36 / 0.933 gives
			// a lens-sensor distance of about 38.6 mm; it stays in millimetres for the aperture
			// step and is stored in meters on the next line.
			float lens_sensor_dist = sensor_width / (float)(2.0 * Math.Tan(fov_rad / 2.0));
			cam.lens_sensor_dist = lens_sensor_dist * 0.001;
			
			//------------------------------------------------------------------------
			//calculate aperture_radius
			//------------------------------------------------------------------------
			float fnumber = settings.fNumber; //good value to start with
			// The lens distance is divided by twice the f-number, which gives the aperture radius
			// in millimetres; for f/8 that is 38.6 / 16, about 2.41 mm, stored as 0.00241 m.
			float aperture_diameter = lens_sensor_dist / (fnumber * 2.0f);
			cam.aperture_radius = aperture_diameter * 0.001; //convert to meters
			
			Autodesk.Revit.DB.BoundingBoxUV outline = ((Autodesk.Revit.DB.View)view).Outline; //outline is bounding box of camera's rectangular view.  In feet.
			// Without an outline the camera keeps the sensor width, lens shift and position it
			// already has from the lines above.
			if(outline != null)
			{
				if(view.IsPerspective)
				{
					cam.sensor_width = sensor_width * 0.001;
					
					// This is the width of the outline in viewport space
					double outlineWidth = outline.Max.U - outline.Min.U;
					
					// The outline is the actual part of the view that we want seen when rendered.  The sensor width describes the
					// entire view that the camera can see.  We just want the amount that the camera would see if the outline was 
					// in its entirety, so we need to scale our calculated sensor_width, so that it covers the whole outline.
					// The whole part of the calculated sensor width should be covered by the outline, so we can use that to scale.
					double sensorOutlineScale = sensor_width / outlineWidth;
					
					// Scale both the min and max.  This converts them from viewport space to camera view space.  In camera view space
					// the entire viewable area is the sensor width.  Therefore we can use this to make the lens_shift_right_distance and
					// lens_shift_up_distance relative to the sensor width.
					Autodesk.Revit.DB.UV scaled_min = outline.Min * sensorOutlineScale;
					// Example: an outline from U = -0.5 to 1.5 is 2 units wide, so the scale is 36
					// / 2 = 18, the scaled range is -9 to 27, its centre is 9, and the lens shifts
					// right by 0.009 m.
					Autodesk.Revit.DB.UV scaled_max = outline.Max * sensorOutlineScale;
					
					// gets the center of the scaled outline.
					Autodesk.Revit.DB.UV scaled_outline_center = new Autodesk.Revit.DB.UV((scaled_min.U + scaled_max.U) / 2.0, (scaled_min.V + scaled_max.V) / 2.0);
					
					// moves lens (center of projection), so that object center (where rotation is) is centered on image.
					cam.lens_shift_right_distance = scaled_outline_center.U * 0.001;
					cam.lens_shift_up_distance = scaled_outline_center.V * 0.001;
				}
				else
				{
					// Orthographic views use the view's Scale ratio instead of a lens, so outline
					// units times Scale times FeetToMeters give real-world size; an outline 0.5
					// units wide at Scale 100 spans 50 × FeetToMeters meters, which becomes the
					// sensor width.
					double view_scale = ((Autodesk.Revit.DB.View)view).Scale * RevigoConstants.FeetToMeters;
					
					// width of outline in meters (at view scale)
					double outline_width = (outline.Max.U - outline.Min.U) * view_scale;
					
					// we want to set the sensor width so it matches the size of the view in meters.
					cam.sensor_width = outline_width;
					
					// min and max in scaled space
					Autodesk.Revit.DB.UV scaled_min = outline.Min * view_scale;
					Autodesk.Revit.DB.UV scaled_max = outline.Max * view_scale;
					
					// gets the center of the scaled outline.  This works because we are in scaled space.
					Autodesk.Revit.DB.UV scaled_outline_center = new Autodesk.Revit.DB.UV((scaled_min.U + scaled_max.U) / 2.0, (scaled_min.V + scaled_max.V) / 2.0);
					
					// moves the camera so that the outline center is centered on image.
					
					double lens_shift_right_amount = scaled_outline_center.U;
					double lens_shift_up_amount = scaled_outline_center.V;
					
					// Forward crossed with up gives the camera's sideways axis, so the outline
					// centre's U and V offsets move the eye along the image's horizontal and
					// vertical directions.
					Autodesk.Revit.DB.XYZ lens_shift_right = orient.ForwardDirection.CrossProduct(orient.UpDirection) * lens_shift_right_amount;
					Autodesk.Revit.DB.XYZ lens_shift_up = orient.UpDirection * lens_shift_up_amount;
					
					// Replaces the position set earlier, because an orthographic camera is
					// recentred by moving it rather than by shifting a lens.
					cam.pos = new Vec3f(orient.EyePosition * RevigoConstants.FeetToMeters + lens_shift_up + lens_shift_right);
				}
			}
			
			// Set the focus distance to the default.
			cam.focus_distance = 20.0;
			
			cam.writeXMLElement(mTextWriter);
		}

        /// <summary>
        /// Writes two materials that do not depend on the model: a diffuse material named "default"
        /// with 0.8 grey albedo, and a null material named "nullMat".
        /// </summary>
        public void writeDefaultMaterials()
		{
			Torratro.Revit.IndigoExporter.MaterialClasses.DiffuseMaterial defaultMaterial = new Torratro.Revit.IndigoExporter.MaterialClasses.DiffuseMaterial("default");
			defaultMaterial.albedo = new Torratro.Revit.IndigoExporter.MaterialClasses.ConstantWavelengthDependent(new Torratro.Revit.IndigoExporter.MaterialClasses.SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
			mTextWriter.Write(defaultMaterial.XML());

			Torratro.Revit.IndigoExporter.MaterialClasses.NullMaterial nullMaterial = new Torratro.Revit.IndigoExporter.MaterialClasses.NullMaterial("nullMat");
			mTextWriter.Write(nullMaterial.XML());
		}

		public static void writeInclude(TextWriter tw, string include)
		{
			// Produces an include element one level deep whose pathname child holds the given text
			// verbatim.
			writeOpenElement(tw, "include", 1);
			writeString(tw, "pathname", include, 2);
			writeCloseElement(tw, "include", 1);
		}
	}
}
