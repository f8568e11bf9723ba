using System;
using System.Runtime.Serialization;

namespace Torratro.Revit.IndigoExporter.Utils
{
	/// <summary>
	/// Reads one named value from serialised settings; a value that an older version did not
	/// store leaves the caller's current value.
	/// </summary>
	static class SerialisationUtils
	{
		public static object deserializeObject(SerializationInfo info, string name, Type type, object default_val)
		{
			try
			{
				return info.GetValue(name, type);
			}
			catch (SerializationException)
			{
				return default_val;
			}
		}

		public static bool deserializeBool(SerializationInfo info, string name, bool default_val) { return (bool)deserializeObject(info, name, typeof(bool), default_val); }
		public static float deserializeFloat(SerializationInfo info, string name, float default_val) { return (float)deserializeObject(info, name, typeof(float), default_val); }
		public static int deserializeInt32(SerializationInfo info, string name, int default_val) { return (int)deserializeObject(info, name, typeof(int), default_val); }
		public static string deserializeString(SerializationInfo info, string name, string default_val) { return (string)deserializeObject(info, name, typeof(string), default_val); }

		/// <summary>The text with the XML special characters escaped, for an element's content.</summary>
		public static string serialiseStringXml(string s) { return System.Security.SecurityElement.Escape(s); }
	}
}
