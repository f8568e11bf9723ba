/*
 * Writes Indigo scene XML as plain text lines to a TextWriter. The static helpers each emit one
 * line indented with one tab per level, and the typed helpers all pass through writeString, so a
 * value element is always open tag, text and close tag on a single line. An instance wraps a
 * writer supplied by the caller and adds larger blocks: the skylight, a camera derived from a
 * View3D and the render settings, and the default materials. Callers must pair writeOpenElement
 * and writeCloseElement themselves, because nothing tracks nesting.
 */
using System;
using System.IO;
using System.Globalization;
using Autodesk.Revit;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;

using Torratro.Revit.IndigoExporter;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter
{
	//Indigo xml writer class
	class IndigoXMLwriter
	{
		/// <summary>
		/// Supplied by the caller; this class only writes to it and never flushes or closes it.
		/// </summary>
		private TextWriter mTextWriter;
		
		
		/// <summary>
		/// Example: comment "lights" with indentations 2 gives two tabs followed by &lt;!-- lights
		/// --&gt;.
		/// </summary>
		public static void writeComment(TextWriter tw, String comment, int indentations = 0)
		{
			tw.WriteLine(new String('\t', indentations) + "<!-- " + comment + " -->");
		}
		
		public static void writeXmlDeclaration(TextWriter tw)
		{
			tw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
		}
		
		public static void writeOpenElement(TextWriter tw, string element_name, int indentations = 0)
		{
			tw.WriteLine(new String('\t', indentations) + "<" + element_name + ">");
		}

		public static void writeCloseElement(TextWriter tw, string element_name, int indentations = 0)
		{
			tw.WriteLine(new String('\t', indentations) + "</" + element_name + ">");
		}
		
		public static void writeBoolean(TextWriter tw, string element_name, bool value, int indentations = 0)
		{
			// bool.ToString yields "True" or "False", and lowercasing turns these into the XML
			// forms "true" and "false".
			writeString(tw, element_name, value.ToString().ToLower(), indentations);
		}

		//Functions to write our classes in proper indigo XML format
		public static void writeVec3f(TextWriter tw, string element_name, Vec3f value, int indentations = 0)
		{
			 writeString(tw, element_name, value.ToString(), indentations);
		}
		
		internal static void writeVector(TextWriter tw, string element_name, Vector value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(), indentations);
		}
		
		//Generic write functions
		public static void writeInt(TextWriter tw, string element_name, int value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), indentations);
		}
		
		public static void writeScalar(TextWriter tw, string element_name, float value, int indentations = 0)
		{
			// Invariant culture keeps the decimal point whatever the user's locale, so 0.5 is
			// written as "0.5" and not "0,5".
			writeString(tw, element_name, value.ToString(System.Globalization.CultureInfo.InvariantCulture), indentations);
		}
		
		public static void writeScalar(TextWriter tw, string element_name, double value, int indentations = 0)
		{
			writeString(tw, element_name, value.ToString(CultureInfo.InvariantCulture), indentations);
		}
		
		public static void writeString(TextWriter tw, string element_name, String value, int indentations = 0)
		{
			// Example: writeString(tw, "model", "basic", 1) writes a tab and then
			// <model>basic</model>.
			tw.WriteLine(new String('\t', indentations) + "<" + element_name + ">" + value + "</" + element_name + ">");
		}

		
		
		public IndigoXMLwriter(TextWriter tw)
		{
			this.mTextWriter	= tw;
		}
		
		public void writeSunElement(Vector sundir, float turbidity)
		{
			// Sun direction and turbidity are written as literal lines at two tabs inside the
			// skylight block at indent 1, and the model is fixed to captured-simulation.
			writeOpenElement(this.mTextWriter, "skylight", 1);
			//write sun direction
			this.mTextWriter.WriteLine("\t\t<sundir>" + sundir.X.ToString() + " " + sundir.Y.ToString() + " " + sundir.Z.ToString() + "</sundir>");

			this.mTextWriter.WriteLine("\t\t<turbidity>" + turbidity.ToString() + "</turbidity>");
			this.mTextWriter.WriteLine("\t\t<model>captured-simulation</model>");	
			writeCloseElement(this.mTextWriter, "skylight", 1);
		}
		
		//Write the scene camera for the given view
		public void writeSceneCamera(View3D view, RevigoRenderSettingsV2 settings) 
		{
			writeOpenElement(this.mTextWriter, "camera", 1);
			
			// Only camera_type and the sensor and lens-shift block differ between perspective and
			// orthographic views; every other element is written for both.
			if ( view.IsPerspective )
				this.mTextWriter.WriteLine("\t\t<camera_type>thin-lens-perspective</camera_type>");
			else
				this.mTextWriter.WriteLine("\t\t<camera_type>orthographic</camera_type>");

			// Revit positions are in feet, so each coordinate is scaled by FeetToMeters.
			XYZ eye_pos = (XYZ)view.EyePosition;
			
			this.mTextWriter.WriteLine("\t\t<pos>" + (eye_pos.X * RevigoConstants.FeetToMeters).ToString() + " " + (eye_pos.Y * RevigoConstants.FeetToMeters).ToString() + " " + (eye_pos.Z * RevigoConstants.FeetToMeters).ToString() + "</pos>");
			this.mTextWriter.WriteLine("\t\t<up>" + view.UpDirection.X.ToString() + " " + view.UpDirection.Y.ToString() + " " + view.UpDirection.Z.ToString() + "</up>");
			// Revit's ViewDirection points from the scene toward the viewer, so it is negated to
			// give the direction the camera looks.
			this.mTextWriter.WriteLine("\t\t<forwards>" + (-view.ViewDirection.X).ToString() + " " + (-view.ViewDirection.Y).ToString() + " " + (-view.ViewDirection.Z).ToString() + "</forwards>");
			// Both values are cast to float so the ratio keeps its fraction; 1920 by 1080 gives
			// about 1.7778.
			this.mTextWriter.WriteLine("\t\t<aspect_ratio>" + ((float)settings.width/(float)settings.height).ToString() + "</aspect_ratio>");
			this.mTextWriter.WriteLine("\t\t<exposure_duration>" + (1 / settings.shutterSpeed).ToString() + "</exposure_duration>");
			this.mTextWriter.WriteLine("\t\t<white_balance>" + settings.whitePoint + "</white_balance>");
			
			
			// 50 degrees field of view
			float render_cam_field_of_view = 0.87266463f;
			
			// 36 mm sensor width
			float render_cam_sensor_width = 36f;
			
			// Lens-to-sensor distance from the 50 degree field of view: 36 / (2 × tan 25°) ≈ 36 /
			// 0.9326 ≈ 38.6 mm.
			float render_cam_lens_dist			= render_cam_sensor_width / (float)(2.0 * Math.Tan(render_cam_field_of_view/2.0));
			float render_cam_aperture			= settings.fNumber;
			// Aperture radius is the lens distance over twice the f-number; at f/8 that is 38.6 /
			// 16 ≈ 2.41 mm.
			float render_cam_aperture_radius	= render_cam_lens_dist / (render_cam_aperture * 2.0f);
			
			// camera sensor/lens properties
			this.mTextWriter.WriteLine("\t\t<lens_sensor_dist>" + (render_cam_lens_dist * 0.001).ToString() + "</lens_sensor_dist>");
			// Both lengths are computed in millimetres and written in metres through × 0.001,
			// giving about 0.0386 and 0.00241.
			this.mTextWriter.WriteLine("\t\t<aperture_radius>" + (render_cam_aperture_radius * 0.001).ToString() + "</aperture_radius>");
			
			// only for Ortho and Perspective:
			BoundingBoxUV bounding_rect = view.Outline;
			// When the view has no outline, no sensor width and no lens shift are written.
			if(bounding_rect != null)
			{
				if(view.IsPerspective)
				{
					this.mTextWriter.WriteLine("\t\t<sensor_width>" + (render_cam_sensor_width * 0.001).ToString() + "</sensor_width>");
					
					double render_cam_Xvsize = (bounding_rect.Max.U - bounding_rect.Min.U);
					// Scales outline units so that the outline width maps exactly onto the 36 mm
					// sensor width.
					double render_cam_conversionScale = render_cam_sensor_width / render_cam_Xvsize;
					
					UV rect_min = bounding_rect.Min * render_cam_conversionScale;
					UV rect_max = bounding_rect.Max * render_cam_conversionScale;
					
					// The centre of the scaled outline is the lens shift, so an outline centred on
					// the view axis gives zero. Example: U from -0.5 to 1.5 scales by 18 to -9
					// through 27, whose centre 9 mm is written as 0.009.
					UV lens_offset = new UV((rect_min.U + rect_max.U)/2.0, (rect_min.V + rect_max.V)/2.0);

					this.mTextWriter.WriteLine("\t\t<lens_shift_right_distance>" + (lens_offset.U * 0.001).ToString() + "</lens_shift_right_distance>");
					this.mTextWriter.WriteLine("\t\t<lens_shift_up_distance>" + (lens_offset.V * 0.001).ToString() + "</lens_shift_up_distance>");
				}
				else //	Orthographic
				{
					// Orthographic sensor width is the outline width times the view scale,
					// converted from feet to metres.
					double sensorWidth = (bounding_rect.Max.U - bounding_rect.Min.U) * view.Scale * RevigoConstants.FeetToMeters;
					this.mTextWriter.WriteLine("\t\t<sensor_width>" + sensorWidth.ToString() + "</sensor_width>");
				}
			}
			
			// just need to add this regardless of camera_type
			this.mTextWriter.WriteLine("\t\t<focus_distance>20.000000</focus_distance>");
			
			
			//Write camera aperture shape
			this.mTextWriter.WriteLine("\t\t<aperture_shape>");
			this.mTextWriter.WriteLine("\t\t\t<circular />");
			this.mTextWriter.WriteLine("\t\t</aperture_shape>");
			
			//Enable autofocus
			this.mTextWriter.WriteLine("\t\t<autofocus />");
			
			//Close camera element
			writeCloseElement(this.mTextWriter, "camera", 1);
		}
		
		
		//We need this as "default" material
		public void writeDefaultMaterials()
		{
			//Default diffuse material
			DiffuseMaterial mat = new DiffuseMaterial("default");
			// Constant 0.8 grey albedo applied to every wavelength.
			mat.albedo = new ConstantWavelengthDependent(new SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));
			mTextWriter.Write(mat.XML());
			//Write a null material for meshes that have no material
			NullMaterial nullMat = new NullMaterial("nullMat");
			mTextWriter.Write(nullMat.XML());
		}
		
		/// <summary>
		/// Writes &lt;include&gt; at indent 1 with its &lt;pathname&gt; at indent 2, the form
		/// writeScene uses for each part file.
		/// </summary>
		public static void writeInclude(TextWriter tw, string include)
		{
			writeOpenElement(tw, "include", 1);
			writeString(tw, "pathname", include, 2);
			writeCloseElement(tw, "include", 1);
		}
	}
}
