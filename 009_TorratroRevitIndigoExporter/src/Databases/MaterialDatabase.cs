/*
 * Keeps a dictionary of RevigoMaterial objects keyed by name and stores them in the document
 * parameter "RevigoMaterials". SerializeMaterialDatabase gathers the materials into a private
 * wrapper list, writes the list with BinaryFormatter and saves it as Base64 text through
 * RevigoUtils. DeserializeMaterialDatabase reads that text back through the same Binder the
 * settings code uses, which limits the types that may be created, and adds each material to the
 * dictionary. The dictionary is filled only by deserializing, and the Database property exposes it
 * to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.MaterialClasses;

using Ionic;

namespace Torratro.Revit.IndigoExporter.Databases
{
    public class MaterialDatabase
    {
        /// <summary>
        /// A wrapper marked Serializable so the formatter writes a single object graph. The element
        /// type is Object, so each loaded element is cast to RevigoMaterial when it is read back.
        /// </summary>
        [Serializable]
        private class SerializableList
        {
            public SerializableList()
            {
                this.ObjectList = new List<Object>();
            }

            public List<Object> ObjectList { get; set; }
        }

        /// <summary>
        /// Keyed by RevigoMaterial.GetName(), so each name holds at most one material.
        /// </summary>
        private Dictionary<string, RevigoMaterial> material_database;

        //--------------------------------------------------------------------
        // Constructor
        public MaterialDatabase() {
            material_database = new Dictionary<string, RevigoMaterial>();
        }

        /// <summary>
        /// Returns false when the parameter is empty or when decoding or deserializing throws, and
        /// true otherwise, even if some entries were skipped. Materials are added to whatever the
        /// dictionary already holds; it is not cleared first.
        /// </summary>
        public bool DeserializeMaterialDatabase(ExternalCommandData commandData)
        {
            string error = "";
            string serializedMatInfo = RevigoUtils.getPerDocParameter("RevigoMaterials", commandData, ref error);
            if (serializedMatInfo.Length == 0)
                return false;

            SerializableList obj = null;
            try
            {
                MemoryStream stream = new MemoryStream(Convert.FromBase64String(serializedMatInfo));
                stream.Position = 0;
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Context = new StreamingContext(StreamingContextStates.Clone); // Deserialisation operation is being executed in a cloned context.
                formatter.Binder = new Binder();// Sets the SerializationBinder to use with the deserializing/ This handles breaking changes in the class hierarchy.
                obj = (SerializableList)formatter.Deserialize(stream);
                
                stream.Close();
            }
            catch (Exception)
            {
                return false;
            }

            // A duplicate name makes Add throw, and the empty catch drops it, so the first
            // material read with a given name is the one kept.
            foreach (RevigoMaterial rm in obj.ObjectList)
            {
                try
                {
                    material_database.Add(rm.GetName(), rm);
                }
                catch (Exception)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Only items with a non-null revigoMat are stored, so an empty list or all-null items
        /// still writes an empty wrapper list.
        /// </summary>
        public void SerializeMaterialDatabase(List<RevigoMaterialItem> materials, ExternalCommandData commandData)
        {
            String revpath = RevigoUtils.GetRevigoPath();

            SerializableList mats = new SerializableList();
            foreach (RevigoMaterialItem rm in materials)
            {
                if (rm.revigoMat != null)
                    mats.ObjectList.Add(rm.revigoMat);
            }
            
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();
            
            formatter.Serialize(stream, mats);
            // Rewinds the stream so the Read below copies from the first serialized byte instead
            // of from the end.
            stream.Position = 0;

            // Copy last file to byte array.
            long read_len = stream.Length;
            // The length is narrowed to int to size the buffer, and the whole stream is copied in
            // one Read.
            int read_len_as_int = (int)read_len;
            byte[] bytes = new byte[read_len_as_int];
            stream.Read(bytes, 0, read_len_as_int);

            String encoded = Convert.ToBase64String(bytes);
            stream.Close();

            string error = "";
            RevigoUtils.setPerDocParameter("RevigoMaterials", encoded, commandData, ref error);
        }

        //--------------------------------------------------------------------
        // Return the material database.
        public Dictionary<string, RevigoMaterial> Database
        {
            // Returns the live dictionary, not a copy, so changes callers make appear in later
            // lookups.
            get { return this.material_database; }
        }
    }
}
