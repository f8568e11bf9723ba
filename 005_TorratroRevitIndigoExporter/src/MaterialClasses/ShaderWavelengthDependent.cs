/*
 * Marks a wavelength-dependent parameter as computed by shader source text, with an attached list
 * of textures that starts empty.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.Utility;

using Torratro.Revit.IndigoExporter.Exceptions;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.IndigoMath;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class ShaderWavelengthDependent : WavelengthDependent
	{
		public String shader;
		public List<IndigoTexture> textures;

		public ShaderWavelengthDependent(String shader)
		{
			this.shader = shader;
			this.textures = new List<IndigoTexture>();
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.ShaderParameter;
		}

		/// <summary>
		/// The textures are written first, then the source inside CDATA, so characters such as &lt;
		/// in the shader need no escaping; the result is a shader element nested in an outer shader
		/// element.
		/// </summary>
		public string XML()
		{
			string xml = "<shader>\n";
			foreach (IndigoTexture t in textures)
			{
				xml += t.XML();
			}
			
			xml += "<shader><![CDATA[" + shader + "]]></shader>"+"\n";
			xml += "</shader>\n";
			return xml;
		}
	}
}
