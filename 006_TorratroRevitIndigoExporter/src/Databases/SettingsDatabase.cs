/*
 * Stores render settings in the document as base64 text of a binary serialisation, together with a
 * version string. Settings are read back in either the older format or the current one. Reading
 * goes through a binder that resolves stored type names and throws for types outside a fixed set.
 * Any failure while reading gives null instead of an exception. The material database uses the
 * same binder.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.UI;
using System.Runtime.Serialization;
using System.Reflection;
using Torratro.Revit.IndigoExporter.Utils; 

namespace Torratro.Revit.IndigoExporter.Databases {
    /// <summary>
    /// Methods for storing the render settings in the document
    /// as a serialised blob.
    /// </summary>
    public class SettingsDatabase {
        /// <summary>
        /// Decodes the base64 text and deserialises it as T. A malformed string, a type the binder
        /// rejects or an object of another type all end in the catch and return null.
        /// </summary>
        private static T DeserializeAnyVersion<T>(string version, string serializedSettings) where T : class {
            T retval = null;
            try {
                MemoryStream mems = new MemoryStream(Convert.FromBase64String(serializedSettings));
                mems.Position = 0;

                BinaryFormatter bf = new BinaryFormatter();
                bf.Context = new StreamingContext(StreamingContextStates.Clone);
                bf.Binder = new Binder();

                retval = (T)bf.Deserialize(mems);

                mems.Close();
            } catch (Exception) {
                return default(T);
            }

            return retval;
        }

        /// <summary>
        /// Deserialises RevigoRenderSettings from the document, supporting older serialisation formats
        /// </summary>
        /// <param name="commandData"></param>
        /// <returns></returns>
        public static RevigoRenderSettingsV2 DeserializeSettingsDatabase(ExternalCommandData commandData) {
            string errorMsg = "";
            string serializedSettings = RevigoUtils.getPerDocParameter("RevigoSettings", commandData, ref errorMsg);
            string versionstr = RevigoUtils.getPerDocParameter("RevigoSettingsVersion", commandData, ref errorMsg);

            RevigoRenderSettingsV2 retSettings = null;

            // Deserialize the render settings . Try and pull back v1 of the serialised data first
            // Backwards compatibility
            // if no version string, if it IS v2, it should say so
            if (versionstr.Length == 0) {
                // An empty version string marks v1 data. The result is still a V2 object, holding
                // all defaults when the v1 read failed, because the V2 constructor accepts null.
                RevigoRenderSettings settingsV1 = DeserializeAnyVersion<RevigoRenderSettings>(versionstr, serializedSettings);
                retSettings = new RevigoRenderSettingsV2(settingsV1);
            }
            // else, if this is v2, set version properly
            else if (versionstr == "2") {
                // A failed v2 read gives null, and so does any version other than empty or "2".
                retSettings = DeserializeAnyVersion<RevigoRenderSettingsV2>(versionstr, serializedSettings);
            }

            return retSettings;
        }

        /// <summary>
        /// Version-independent serialisation method: Serialises the RevigoRenderSettingsV2 to the Revit document
        /// </summary>
        /// <param name="set"></param>
        /// <param name="commandData"></param>
        public static void SerializeSettingsDatabase(RevigoRenderSettingsV2 set, ExternalCommandData commandData) {
            // Always writes V2 data. The version marker "2" is written after the settings, so the
            // next read takes the V2 path.
            MemoryStream mems = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(mems, set);

            // Rewinds the stream so Read copies the serialised bytes from the start into
            // serialblob.
            mems.Position = 0;
            int length = (int)mems.Length;
            byte[] serialblob = new byte[length];
            mems.Read(serialblob, 0, length);

            string base64string = Convert.ToBase64String(serialblob);

            mems.Close();

            string msg = "";
            RevigoUtils.setPerDocParameter("RevigoSettings", base64string, commandData, ref msg);
            RevigoUtils.setPerDocParameter("RevigoSettingsVersion", "2", commandData, ref msg);
        }
    }

    /// <summary>
    /// Maps each stored type name to a type and throws SerializationException for any type that
    /// IsPermittedType refuses. Both readers catch that exception and report failure.
    /// </summary>
    public sealed class Binder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            Type typeToDeserialize = null;

            // For each assemblyName/typeName that you want to deserialize to
            // a different type, set typeToDeserialize to the desired type.
            String exeAssembly = Assembly.GetExecutingAssembly().FullName;
            // Looks in this assembly first and ignores the assembly name recorded in the stream,
            // so the recorded assembly version does not have to match.
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, exeAssembly));
            // A Vec3f stored without the IndigoMath namespace is mapped to the IndigoMath type.
            if ((typeToDeserialize == null) &&
                (typeName == "Torratro.Revit.IndigoExporter.Vec3f")) {
                typeToDeserialize = Type.GetType("Torratro.Revit.IndigoExporter.IndigoMath.Vec3f");
            }

            // Framework types (collections holding the settings and materials)
            if (typeToDeserialize == null) {
                // Only the core library is searched here, so types from other framework assemblies
                // stay unresolved and are refused, but for the materials' preview bitmaps.
                typeToDeserialize = typeof(object).Assembly.GetType(typeName, false);
                if (typeName == typeof(System.Drawing.Bitmap).FullName)
                    typeToDeserialize = typeof(System.Drawing.Bitmap);
            }

            if (typeToDeserialize == null || !IsPermittedType(typeToDeserialize)) {
                throw new SerializationException("Unexpected type in stored data: " + typeName);
            }

            return typeToDeserialize;
        }

        /// <summary>
        /// Arrays pass when their element type passes. Generics pass when every type argument
        /// passes and the generic type comes from this assembly or from System.Collections.Generic
        /// in the core library. Other types pass when declared in this assembly or when primitive,
        /// object, string, decimal, DateTime or a material's preview Bitmap. For example, List&lt;string&gt; passes, while
        /// List&lt;Uri&gt; fails because Uri is none of these.
        /// </summary>
        private static bool IsPermittedType(Type type) {
            if (type.IsArray) {
                return IsPermittedType(type.GetElementType());
            }
            if (type.IsGenericType) {
                foreach (Type arg in type.GetGenericArguments()) {
                    if (!IsPermittedType(arg)) return false;
                }
                return type.Assembly == typeof(Binder).Assembly ||
                       (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic");
            }
            if (type.Assembly == typeof(Binder).Assembly) {
                return true;
            }
            return type.IsPrimitive ||
                   type == typeof(object) ||
                   type == typeof(string) ||
                   type == typeof(decimal) ||
                   type == typeof(DateTime) ||
                   type == typeof(System.Drawing.Bitmap);
        }
    }
}
