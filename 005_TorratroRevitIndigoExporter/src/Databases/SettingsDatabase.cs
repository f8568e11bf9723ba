/*
 * Loads and saves the render settings as a base64 binary-serialized string in the per-document
 * parameter "RevigoSettings", with a companion "RevigoSettingsVersion" parameter naming the
 * layout. Saving always writes a RevigoRenderSettingsV2 with version "2". Loading chooses the
 * class to deserialize from the version and upgrades V1 data to V2.
 */
using System;


using System.IO;
using System.Security.Cryptography;

using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ionic.Zip;

using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.Databases
{
	public class SettingsDatabase
	{
		/// <summary>
		/// Any base64 or deserialization failure, including a type rejected by the Binder, returns
		/// null. A stream holding some other class also gives null through the as cast.
		/// </summary>
		static private T DeserializeAnyVersion<T>(string version, string serializedSettings) where T : class
		{
			T settings = null;

			try
			{
				// convert base64 to memory stream
				MemoryStream strm = new MemoryStream(Convert.FromBase64String(serializedSettings));
				strm.Position = 0;

				// deserialize database
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone);
				formatter.Binder = new Binder();
				settings = formatter.Deserialize(strm) as T;
				strm.Close();
			}
			catch (Exception ex)
			{
				return null;
			}

			return settings;
		}
		static public RevigoRenderSettingsV2 DeserializeSettingsDatabase(ExternalCommandData commandData)
		{
			string trans = "";
			string base64 = RevigoUtils.getPerDocParameter("RevigoSettings", commandData, ref trans);
			string version = RevigoUtils.getPerDocParameter("RevigoSettingsVersion", commandData, ref trans);

			RevigoRenderSettingsV2 settings;
			// An empty version marks data saved in the V1 layout, which is read as V1 and copied
			// into a new V2. If that read fails, the V2 constructor gets null and returns
			// defaults, so this branch always yields an object. A failed V2 read or any other
			// version string returns null to the caller.
			if (version.Length == 0)
				settings = new RevigoRenderSettingsV2(DeserializeAnyVersion<RevigoRenderSettings>(version, base64));
			else if ( version == "2" )
				settings = DeserializeAnyVersion<RevigoRenderSettingsV2>(version, base64);
			else
				settings = null;

			return settings;
		}
		static public void SerializeSettingsDatabase(RevigoRenderSettingsV2 set, ExternalCommandData commandData)
		{
			MemoryStream strm = new MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Serialize(strm, set);

			strm.Position = 0;
			long numBytes = strm.Length;
			int byteLength = (int)numBytes;
			byte[] buffer = new byte[byteLength]; 
			strm.Read(buffer, 0, byteLength);

			string inBase64 = Convert.ToBase64String(buffer);
			strm.Close();

			string trans = "";
			RevigoUtils.setPerDocParameter("RevigoSettings", inBase64, commandData, ref trans);
			// Version "2" is written alongside the data so that the next load takes the V2 branch.
			RevigoUtils.setPerDocParameter("RevigoSettingsVersion", "2", commandData, ref trans);
		}
	}
}
