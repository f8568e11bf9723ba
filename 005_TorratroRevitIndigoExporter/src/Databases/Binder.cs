/*
 * Resolves each type name read from a binary stream to a loaded type and rejects every type
 * outside a fixed set. The set is this assembly's types, core-library types and
 * System.Drawing.Bitmap, with array element types and generic arguments held to the same rule and
 * delegates always refused.
 */
using System;

namespace Torratro.Revit.IndigoExporter.Databases
{
	public sealed class Binder : System.Runtime.Serialization.SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type typeToDeserialize = null;
			// Only the simple assembly name before the first comma is compared, so a stored name
			// whose version or culture parts differ still matches.
			string assm = assemblyName.Split(',')[0];

			System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (System.Reflection.Assembly an in assemblies)
			{
				if ( assm == an.FullName.Split(',')[0] )
				{
					typeToDeserialize = an.GetType(typeName);
					break;
				}
			}

			// Only the exporter's own types, the core framework types they are built from and the
			// materials' preview bitmaps are accepted.
			if (typeToDeserialize == null || !IsPermittedType(typeToDeserialize))
				throw new System.Runtime.Serialization.SerializationException("Unexpected type in stored data: " + typeName);

			return typeToDeserialize;
		}

		private static bool IsPermittedType(System.Type type)
		{
			if (type.IsArray)
				return IsPermittedType(type.GetElementType());

			System.Reflection.Assembly asm = type.Assembly;
			if (asm != typeof(Binder).Assembly && asm != typeof(object).Assembly && type != typeof(System.Drawing.Bitmap))
				return false;

			if (typeof(Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
				return false;

			if (type.IsGenericType)
			{
				// List<string> passes because both the list type and string come from the core
				// library; a list of a type from any other assembly is refused.
				foreach (System.Type arg in type.GetGenericArguments())
				{
					if (!IsPermittedType(arg))
						return false;
				}
			}

			return true;
		}
	}
}
