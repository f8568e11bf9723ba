/*
 * Gathers descriptive scene metadata and writes it as a metadata element. The constructor fills
 * the exporter name, the operating system caption and the creation time, while author, description
 * and exporter_specific stay null unless the caller assigns them before writeXMLElement.
 */
using System;
using System.IO;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	class IndigoMetaData : IHasSceneNodeUID
	{
		public string exporter;
		public string author;
		public string description;
		public string created_date;
		public string platform;
		public string exporter_specific;

		public IndigoMetaData(SceneNodeUID uid)
		{
			UniqueID = uid;
			exporter = "Indigo for Revit " + RevigoUtils.IndigoForRevitVersion;
			platform = GetOSFriendlyName();
			// Uses local time in the current culture's short formats, time first and then date.
			created_date = DateTime.Now.ToShortTimeString() + " " + DateTime.Now.ToShortDateString();
		}


		// http://stackoverflow.com/questions/1066062/getting-full-os-name-and-bittness
		internal static string GetOSFriendlyName()
		{
			string result = string.Empty;
			System.Management.ManagementObjectSearcher searcher = 
				new System.Management.ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
			// WMI query; only the first result's Caption is taken, and an empty result set leaves
			// the empty string.
			foreach (System.Management.ManagementObject os in searcher.Get())
			{
				result = os["Caption"].ToString();
				break;
			}
			return result;
		}



		public void writeXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "metadata", 1);

			IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
			IndigoXMLwriter.writeString(tw, "exporter", exporter, 2);
			IndigoXMLwriter.writeString(tw, "author", author, 2);
			IndigoXMLwriter.writeString(tw, "description", description, 2);
			IndigoXMLwriter.writeString(tw, "created_date", created_date, 2);
			IndigoXMLwriter.writeString(tw, "platform", platform, 2);
			IndigoXMLwriter.writeString(tw, "exporter_specific", exporter_specific, 2);

			IndigoXMLwriter.writeCloseElement(tw, "metadata", 1);
			// The blank line separates this element from the next one in the scene file.
			tw.WriteLine("");
		}

		#region IHasSceneNodeUID Members

		public SceneNodeUID UniqueID { get; set; }

		#endregion
	}
}
