/*
 * Holds the three Reinhard tonemapper settings and writes them as a tonemapping element: the uid,
 * then a reinhard block with pre_scale, post_scale and burn.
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
	/// Describes the Reinhard tonemapper
	/// </summary>
	class ReinhardTonemapping : Tonemapping, IHasSceneNodeUID
	{
		public float pre;
		public float post;
		public float burn;

		public ReinhardTonemapping(float _pre, float _post, float _burn, SceneNodeUID uid) 
		{
			UniqueID = uid;
			pre = _pre;
			post = _post;
			burn = _burn;
		}

		public string GetTMType()
		{
			return "Reinhard";
		}

		/// <summary>
		/// Fields are written in a fixed order, each formatted in invariant culture so that a
		/// comma-decimal locale cannot change the number text.
		/// </summary>
		public void writeXMLElement(TextWriter tw)
		{
			tw.WriteLine("	<tonemapping>");
			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
			tw.WriteLine("		<reinhard>");
			tw.WriteLine("			<pre_scale>" + pre.ToString(CultureInfo.InvariantCulture) + "</pre_scale>");
			tw.WriteLine("			<post_scale>" + post.ToString(CultureInfo.InvariantCulture) + "</post_scale>");
			tw.WriteLine("			<burn>" + burn.ToString(CultureInfo.InvariantCulture) + "</burn>");
			tw.WriteLine("		</reinhard>");
			tw.WriteLine("	</tonemapping>");
		}

		public SceneNodeUID UniqueID { get; set; }
	}
}
