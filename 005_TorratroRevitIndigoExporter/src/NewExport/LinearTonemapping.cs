/*
 * Holds one scale factor for the linear tonemapper and writes it as a tonemapping element: the
 * uid, then a linear block containing the scale.
 */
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
	/// Describes the Linear Tonemapper
	/// </summary>
	class LinearTonemapping : Tonemapping, IHasSceneNodeUID
	{
		public float scale;

		public LinearTonemapping(float _scale, SceneNodeUID uid)
		{
			UniqueID = uid;
			scale = _scale;
		}

		public string GetTMType()
		{
			return "Linear";
		}

		/// <summary>
		/// Writes straight to the writer with tab indentation. The scale uses invariant culture, so
		/// the decimal separator is always a point.
		/// </summary>
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("	<tonemapping>");
			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
			tw.WriteLine("		<linear>");
			tw.WriteLine("			<scale>" + scale.ToString(CultureInfo.InvariantCulture) + "</scale>");
			tw.WriteLine("		</linear>");
			tw.WriteLine("	</tonemapping>");
		}

		public SceneNodeUID UniqueID { get; set; }
	}
}
