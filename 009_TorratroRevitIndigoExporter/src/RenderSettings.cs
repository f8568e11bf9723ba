/*
 * Value types that describe renderer and tonemapping options, each writing its own XML element to
 * a TextWriter. The Tonemapping interface has linear, Reinhard and camera implementations, and
 * each one reports a fixed type label. Numbers are formatted with ToString, so the thread culture
 * decides the decimal separator. RGBdata pairs a colour vector with a gamma value and has no
 * writer.
 */
using System;
using System.IO;
using Autodesk.Revit;
using Autodesk.Revit.DB;



namespace Torratro.Revit.IndigoExporter
{
	public struct Rendersettings
	{
		public bool mlt, bidir, hybrid;
		public int resX, resY;
		public bool archGlassAccel, vignetting;
		/// <summary>
		/// Diffraction is always off and the splat filter is always fastbox. Booleans are
		/// lowercased because bool.ToString gives "True" or "False".
		/// </summary>
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<renderer_settings>");
			tw.WriteLine("\t\t<post_process_diffraction>false</post_process_diffraction>");
			tw.WriteLine("\t\t<aperture_diffraction>false</aperture_diffraction>");
			// The resolution values are written as-is without range checks.
			tw.WriteLine("\t\t<width>" + resX.ToString() + "</width>");
			tw.WriteLine("\t\t<height>" + resY.ToString() + "</height>");
			tw.WriteLine("\t\t<metropolis>" + mlt.ToString().ToLower() + "</metropolis>");
			tw.WriteLine("\t\t<bidirectional>" + bidir.ToString().ToLower() + "</bidirectional>");
			tw.WriteLine("\t\t<splat_filter><fastbox/></splat_filter>");
			tw.WriteLine("\t\t<glass_acceleration>" + archGlassAccel.ToString().ToLower() + "</glass_acceleration>");
			tw.WriteLine("\t\t<vignetting>" + vignetting.ToString().ToLower() + "</vignetting>");
			tw.WriteLine("\t</renderer_settings>");
		}
	}

	/// <summary>
	/// GetTMType returns a fixed label for the implementation; writeXMLElement writes a complete
	/// tonemapping element.
	/// </summary>
	interface Tonemapping
	{
		string GetTMType();
		void writeXMLElement(TextWriter tw);
	}

	/// <summary>
	/// Linear tonemapping uses a single scale factor.
	/// </summary>
	struct LinearTonemapping : Tonemapping
	{
		public float scale;
		public LinearTonemapping(float _scale)
		{
			scale = _scale;
		}
		public string GetTMType()
		{
			return "Linear";
		}
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<tonemapping>");
			tw.WriteLine("\t\t<linear>");
			tw.WriteLine("\t\t\t<scale>" + scale.ToString() + "</scale>");
			tw.WriteLine("\t\t</linear>");
			tw.WriteLine("\t</tonemapping>");
		}
	}

	/// <summary>
	/// Reinhard tonemapping writes its pre-scale, post-scale and burn values in that order.
	/// </summary>
	public struct ReinhardTonemapping : Tonemapping
	{
		public float pre, post, burn;
		public ReinhardTonemapping(float _pre, float _post, float _burn)
		{
			pre = _pre;
			post = _post;
			burn = _burn;
		}
		public string GetTMType()
		{
			return "Reinhard";
		}
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<tonemapping>");
			tw.WriteLine("\t\t<reinhard>");
			tw.WriteLine("\t\t\t<pre_scale>" + pre.ToString() + "</pre_scale>");
			tw.WriteLine("\t\t\t<post_scale>" + post.ToString() + "</post_scale>");
			tw.WriteLine("\t\t\t<burn>" + burn.ToString() + "</burn>");
			tw.WriteLine("\t\t</reinhard>");
			tw.WriteLine("\t</tonemapping>");
		}
	}

	/// <summary>
	/// Camera tonemapping writes an EV adjustment, a film ISO and a response function path, with
	/// the path written exactly as given.
	/// </summary>
	struct CameraTonemapping : Tonemapping
	{
		public float iso, ev;
		public string response;

		public CameraTonemapping(float _iso, float _ev, string _response)
		{
			iso = _iso;
			ev = _ev;
			response = _response;
		}
		public string GetTMType()
		{
			return "Camera";
		}
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<tonemapping>");
			tw.WriteLine("\t\t<camera>");
			tw.WriteLine("\t\t\t<ev_adjust>" + ev.ToString() + "</ev_adjust>");
			tw.WriteLine("\t\t\t<film_iso>" + iso.ToString() + "</film_iso>");
			tw.WriteLine("\t\t\t<response_function_path>" + response + "</response_function_path>");
			tw.WriteLine("\t\t</camera>");
			tw.WriteLine("\t</tonemapping>");
		}
	}

	/// <summary>
	/// A colour vector paired with the gamma it is expressed in.
	/// </summary>
	public struct RGBdata
	{
		public Vector color;
		public float gamma;

		public RGBdata(Vector _color, float _gamma)
		{
			color = _color;
			gamma = _gamma;
		}
	}
}
