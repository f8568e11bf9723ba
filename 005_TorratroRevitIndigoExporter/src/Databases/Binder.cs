using System;

namespace Torratro.Revit.IndigoExporter.Databases
{
	public sealed class Binder : System.Runtime.Serialization.SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type typeToDeserialize = null;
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

			return typeToDeserialize;
		}
	}
}
