/*
 * Groups an appearance asset, a material name, a Revit colour and a SceneNodeUID into one object
 * whose public fields any holder may read or overwrite.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;
using Torratro.Revit.IndigoExporter.Config.Xml;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>
	/// All data that the material converter and its helpers need to convert
	/// a Revit material to an Indigo material.
	/// </summary>
	class MaterialConverterContext
	{
		public Asset mat_appearance;
		public String material_name;
		public Autodesk.Revit.DB.Color base_colour;
		public SceneNodeUID null_mat_uid;
	};
}
