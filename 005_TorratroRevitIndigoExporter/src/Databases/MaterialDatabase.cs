/*
 * Keeps the exporter's materials in a dictionary keyed by material name and stores them in the
 * Revit document as one base64 string under the per-document parameter "RevigoMaterials". Saving
 * wraps each item's non-null revigoMat in a SerializableList and binary-serializes it. Loading
 * decodes that string through the restricting Binder and adds the materials to the dictionary,
 * which Database exposes directly.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Security.Cryptography;
using Ionic.Zip;

using Autodesk.Revit.UI;

using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.Databases
{
	public class MaterialDatabase
	{
		/// <summary>
		/// Wrapper serialized as a single object, so the whole set of materials round-trips in one
		/// stream.
		/// </summary>
		[Serializable()]
		private class SerializableList
		{
			public SerializableList() { ObjectList = new List<object>(); }
			public List<object> ObjectList { get; set; }
		}

		public MaterialDatabase() { material_database = new Dictionary<string, RevigoMaterial>(); }
		public bool DeserializeMaterialDatabase(ExternalCommandData commandData)
		{
			string trans = "";
			string base64 = RevigoUtils.getPerDocParameter("RevigoMaterials", commandData, ref trans);

			// An empty parameter means nothing has been saved yet, so it returns false and leaves
			// the dictionary untouched.
			if (base64.Length == 0)	return false;

			// either attempt to deserialise the material database
			// or return false
			SerializableList list = null;
			try
			{
				// convert base64 to memory stream
				MemoryStream strm = new MemoryStream(Convert.FromBase64String(base64));
				strm.Position = 0;

				// deserialize database
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				formatter.Context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone);
				formatter.Binder = new Binder();
				list = (SerializableList)formatter.Deserialize(strm);
				strm.Close();
			}
			catch (Exception ex)
			{
				// Any failure in base64 decoding or deserialization, including a type the Binder
				// rejects, returns false before anything is added.
				return false;
			}

			// Add throws when a name is already present, and the empty catch drops that entry, so
			// the first material with a given name is kept and later ones are ignored.
			foreach (RevigoMaterial mat in list.ObjectList)
			{
				// avoid duplicates [in-case serialised database is corrupt]
				try
				{
					material_database.Add(mat.GetName(), mat);
				}
				catch (Exception ex)
				{
				}
			}

			return true;
		}
		public void SerializeMaterialDatabase(List<RevigoMaterialItem> materials, ExternalCommandData commandData)
		{
			MaterialDatabase.SerializableList list = new SerializableList();
			foreach (RevigoMaterialItem mat in materials)
			{
				// Items without a RevigoMaterial attached are left out of the saved list.
				if (mat.revigoMat != null)
					list.ObjectList.Add(mat.revigoMat);
			}

			MemoryStream strm = new MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Serialize(strm, list);

			// convert to base64
			strm.Position = 0;
			long numBytes = strm.Length;
			// The whole serialized stream is copied into one buffer from position 0 before being
			// turned into base64.
			int byteLength = (int)numBytes;
			byte[] buffer = new byte[byteLength]; 
			strm.Read(buffer, 0, byteLength);

			// Convert it to Base64 String and save it.
			string inBase64 = Convert.ToBase64String(buffer);
			strm.Close();

			string trans = "";
			RevigoUtils.setPerDocParameter("RevigoMaterials", inBase64, commandData, ref trans);
		}

		private Dictionary<string, RevigoMaterial> material_database;

		public Dictionary<string, RevigoMaterial> Database
		{
			get { return material_database; }
		}
	}
}
