/*
 * Saves and loads render settings in two document parameters: "RevigoSettings" holds a
 * Base64-encoded BinaryFormatter object, and "RevigoSettingsVersion" tags its layout. On load an
 * empty tag means V1 data, which is upgraded to V2; the tag "2" means V2 is read directly; any
 * other tag gives null. Saving always writes V2 data and the tag "2". Both this class and
 * MaterialDatabase deserialize through Binder, which finds types only among loaded assemblies and
 * throws for any type outside the add-in's own assembly, the core library and Bitmap.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace Torratro.Revit.IndigoExporter.Databases
{
    public class SettingsDatabase
    {
        /// <summary>
        /// Returns null when Base64 decoding or deserializing throws, including a Binder rejection.
        /// The as cast also gives null when the stored object is not a T.
        /// </summary>
        static private T DeserializeAnyVersion<T>(string version, string serializedSettings) where T : class
        {
            T set = null;

            try
            {
                MemoryStream stream = new MemoryStream(Convert.FromBase64String(serializedSettings));
                stream.Position = 0;
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Context = new StreamingContext(StreamingContextStates.Clone); // Deserialisation operation is being executed in a cloned context.
                formatter.Binder = new Binder();// Sets the SerializationBinder to use with the deserializing/ This handles breaking changes in the class hierarchy.
                set = formatter.Deserialize(stream) as T;

                stream.Close();
            }
            catch (Exception)
            {
                return null;
            }

            return set;
        }


        static public RevigoRenderSettingsV2 DeserializeSettingsDatabase(ExternalCommandData commandData)
        {
            string error = "";
            string serializedSetInfo = RevigoUtils.getPerDocParameter("RevigoSettings", commandData, ref error);
            string serializedSetVersion = RevigoUtils.getPerDocParameter("RevigoSettingsVersion", commandData, ref error);

            RevigoRenderSettingsV2 settingsv2 = null;
            // With no version tag the data is treated as V1. If the settings text is also empty,
            // it decodes to zero bytes, Deserialize throws, DeserializeAnyVersion returns null,
            // and the V2 constructor then supplies defaults. In that case a document with no
            // stored settings still gets a usable object.
            if (serializedSetVersion.Length == 0)
            {
                // Settings are old (V1) type.
                RevigoRenderSettings settingsV1 = DeserializeAnyVersion<RevigoRenderSettings>(serializedSetVersion, serializedSetInfo);
                settingsv2 = new RevigoRenderSettingsV2(settingsV1);
            }
            else if (serializedSetVersion == "2")
            {
                settingsv2 = DeserializeAnyVersion<RevigoRenderSettingsV2>(serializedSetVersion, serializedSetInfo);
            }

            return settingsv2;
        }

        /// <summary>
        /// Writes the data first and then the tag "2", so the next load takes the V2 branch.
        /// Writing one without the other would make the load pick the wrong class.
        /// </summary>
        static public void SerializeSettingsDatabase(RevigoRenderSettingsV2 set, ExternalCommandData commandData)
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter formatter = new BinaryFormatter();

            formatter.Serialize(stream, set);
            stream.Position = 0;

            // Copy last file to byte array.
            long read_len = stream.Length;
            int read_len_as_int = (int)read_len;
            byte[] bytes = new byte[read_len_as_int];
            stream.Read(bytes, 0, read_len_as_int);

            String encoded = Convert.ToBase64String(bytes);
            stream.Close();

            // Write to revit database.
            string error = "";
            RevigoUtils.setPerDocParameter("RevigoSettings", encoded, commandData, ref error);
            RevigoUtils.setPerDocParameter("RevigoSettingsVersion", "2", commandData, ref error);
        }
    }

    /// <summary>
    /// Resolves each type name in the stored stream and throws SerializationException for any type
    /// it cannot find or does not permit, which makes the whole deserialize call fail.
    /// </summary>
    public sealed class Binder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            String currentAssembly = assemblyName.Split(',')[0];

            // Get the list of loaded assemblies.
            System.Reflection.Assembly[] assemblies =
                AppDomain.CurrentDomain.GetAssemblies();

            // The first loaded assembly whose simple name matches is used. If none matches, or
            // that assembly lacks the type, typeToDeserialize stays null and the check below
            // throws.
            foreach (System.Reflection.Assembly assembly in assemblies)
            {
                if (currentAssembly == assembly.FullName.Split(',')[0])
                {
                    typeToDeserialize = assembly.GetType(typeName);
                    break;
                }
            }

            // Only the add-in's own types, the core framework types they are built from and the
            // materials' preview bitmaps are accepted.
            if (typeToDeserialize == null || !IsPermittedType(typeToDeserialize))
                throw new SerializationException("Unexpected type in stored data: " + typeName);

            return typeToDeserialize;
        }

        /// <summary>
        /// Arrays are judged by their element type and generic types by each type argument,
        /// recursively. For example, List&lt;Object&gt; passes because List and Object both come
        /// from the core library. A Dictionary&lt;string, RevigoMaterial&gt; passes as well,
        /// assuming RevigoMaterial is defined in the add-in's own assembly.
        /// </summary>
        private static bool IsPermittedType(Type type)
        {
            if (type.IsArray)
                return IsPermittedType(type.GetElementType());

            System.Reflection.Assembly asm = type.Assembly;
            // Bitmap is allowed as that exact type only; other types from its assembly fail this
            // test.
            if (asm != typeof(Binder).Assembly && asm != typeof(object).Assembly && type != typeof(System.Drawing.Bitmap))
                return false;

            // Delegates are refused even from the permitted assemblies.
            // DelegateSerializationHolder lives in the core library, so it is caught by its name.
            if (typeof(Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
                return false;

            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsPermittedType(arg))
                        return false;
                }
            }

            return true;
        }
    }
}
