/*
 * Marks a wavelength-independent parameter as computed by shader source text, with a list of
 * textures that starts empty and is filled by the caller.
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
	public class ShaderWavelengthIndependent : WavelengthIndependent
	{
		public String shader;
		public List<IndigoTexture> textures;

		public ShaderWavelengthIndependent(String shader)
		{
			this.shader = shader;
			this.textures = new List<IndigoTexture>();
		}

		public MaterialParameterType GetParamType()
		{
			return MaterialParameterType.ShaderParameter;
		}

		/// <summary>
		/// The textures come before the CDATA-wrapped shader source, inside an outer shader
		/// element.
		/// </summary>
		public string XML()
		{
			string xml = "<shader>\n";
			foreach (IndigoTexture t in textures)
			{
				xml += t.XML();
			}

			xml += "<shader><![CDATA[" + shader + "]]></shader>" + "\n";
			xml += "</shader>\n";
			return xml;
		}
	}
}
