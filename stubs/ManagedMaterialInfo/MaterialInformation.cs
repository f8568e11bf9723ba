// Stand-in for ManagedMaterialInfo, the reader of Autodesk material library files (.adsklib) that
// the material converters ask for the textures of a library's materials. Those libraries and their
// format are not on this machine, so every library comes back unread (null), which the converters
// take as "no textures known".
using System.Collections.Generic;

namespace ManagedMaterialInfo
{
	public class TextureInformation
	{
		public string path;
		public double realWorldScaleX_cm;
		public double realWorldScaleY_cm;
	}

	public class MaterialInformation
	{
		public TextureInformation diffuse;
		public TextureInformation bump;
	}

	public class MaterialInformationParserInterface
	{
		/// <summary>Materials of the library file by name; null when the library cannot be read.</summary>
		public Dictionary<string, MaterialInformation> getMaterialInformation(string libraryPath)
		{
			return null;
		}
	}
}
