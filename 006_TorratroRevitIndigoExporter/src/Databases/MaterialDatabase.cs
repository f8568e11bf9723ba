/*
 * Keeps materials keyed by name and stores them in the document as base64 text of a
 * binary-serialised list. Saving takes the material items, skips any without a material and writes
 * the list. Loading decodes the list through the settings binder and adds each material to the
 * dictionary, which Database exposes directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.Databases {
    /// <summary>
    /// Methods for storing materials by name.
    /// Materials are stored between executions of the plugin
    /// as a serialised blob in the document.
    /// </summary>
    public class MaterialDatabase {
        private Dictionary<string, RevigoMaterial> material_database;
        public MaterialDatabase() {
            material_database = new Dictionary<string, RevigoMaterial>();
        }
        /// <summary>
        /// Returns false when no blob is stored or it cannot be decoded, and then the dictionary is
        /// left unchanged. Entries are added to whatever the dictionary already holds. A duplicate
        /// name makes Add throw, and that exception is swallowed, so the first material with a
        /// given name wins.
        /// </summary>
        public bool DeserializeMaterialDatabase(ExternalCommandData commandData) {
            string errorMsg = "";
            String serializationBlob = RevigoUtils.getPerDocParameter("RevigoMaterials", commandData, ref errorMsg);
            if (serializationBlob.Length == 0) return false;
            SerializableList materialList = null;

            try {
                MemoryStream mems = new MemoryStream(Convert.FromBase64String(serializationBlob));
                mems.Position = 0;
                BinaryFormatter bf = new BinaryFormatter();
                bf.Context = new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone);
                bf.Binder = new Binder();
                materialList = ((SerializableList)bf.Deserialize(mems));
                mems.Close();
            }catch(Exception e) {
                return false;
            }


            foreach (RevigoMaterial item in materialList.ObjectList) {
                try {
                    material_database.Add(item.GetName(), item);
                } catch (Exception e) { }
            }
            return true;
        }

        public void SerializeMaterialDatabase(List<RevigoMaterialItem> materials, ExternalCommandData commandData) {
            // Written under the RevigoMaterials key only, with no version entry.
            SerializableList list = new SerializableList();
            
            foreach (RevigoMaterialItem item in materials) {
                if (item.revigoMat != null) {
                    list.ObjectList.Add(item.revigoMat);
                }
            }

            MemoryStream mems = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(mems, list);

            mems.Position = 0;
            int length = (int)mems.Length;
            byte[] serialblob = new byte[length];
            mems.Read(serialblob, 0, length);

            string base64string = Convert.ToBase64String(serialblob);

            mems.Close();
            string msg = "";
            RevigoUtils.setPerDocParameter("RevigoMaterials", base64string, commandData, ref msg);
        }

        #region SerializableList class definition
        /// <summary>
        /// The materials are wrapped in a class of this assembly holding a List&lt;object&gt;, and
        /// the binder permits both. Stored blobs load only while this shape stays the same.
        /// </summary>
        [Serializable]
        private class SerializableList {
            public SerializableList() {
                ObjectList = new List<object>();
            }
            public List<object> ObjectList { get; set; }
        }
        #endregion SerializableList class definition

        /// <summary>
        /// Returns the dictionary itself, so changes made by callers affect this database.
        /// </summary>
        public Dictionary<string, RevigoMaterial> Database {
            get { return material_database; }
        }
    }
}
