/*
 * Holds the settings of the camera-style tonemapper and writes them as a tonemapping element: the
 * uid, then a camera block with the exposure adjustment, film speed and response-function path.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Utility;

using Torratro.Revit.IndigoExporter.Utils;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>
	/// Describes a camera (film) tonemapper emulator
	/// </summary>
	class CameraTonemapping : Tonemapping, IHasSceneNodeUID
	{
		public float iso;
		public float ev;
		public String response;

		public CameraTonemapping(float _iso, float _ev, String _response, SceneNodeUID uid) 
		{
			UniqueID = uid;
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
			tw.WriteLine("	<tonemapping>");
			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
			tw.WriteLine("		<camera>");
			tw.WriteLine("			<ev_adjust>" + ev.ToString(CultureInfo.InvariantCulture) + "</ev_adjust>");
			tw.WriteLine("			<film_iso>" + iso.ToString(CultureInfo.InvariantCulture)  + "</film_iso>");
			// The path string is escaped for XML, while the two numbers are formatted in invariant
			// culture.
			tw.WriteLine("			<response_function_path>" + SerialisationUtils.serialiseStringXml(response) + "</response_function_path>");
			tw.WriteLine("		</camera>");
			tw.WriteLine("	</tonemapping>");
		}

		public SceneNodeUID UniqueID { get; set; }
	}
}
