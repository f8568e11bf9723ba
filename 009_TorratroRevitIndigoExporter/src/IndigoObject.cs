/*
 * Pairs a mesh with its Revit transform and writes one Indigo model element that places the mesh
 * by name.
 */
using System.IO;
using Autodesk.Revit.DB;
using RevigoMeshExport;
using Autodesk.Revit;

namespace Torratro.Revit.IndigoExporter
{
	class IndigoObject
	{
		public ManagedIndigoMesh mesh;
		public Transform transform;

		public IndigoObject(ManagedIndigoMesh mesh_ , Transform transform_)
		{
			mesh = mesh_;
			transform = transform_;
		}

		public void writeObjectXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<model>");
			// Basis vectors are the transform's columns, so each written row takes one component
			// from each of BasisX, BasisY and BasisZ. Only the origin is converted from feet to
			// meters.
			tw.WriteLine("\t\t<rotation><matrix>" + transform.BasisX.X + " " + transform.BasisY.X + " " + transform.BasisZ.X +
							" " + transform.BasisX.Y + " " + transform.BasisY.Y + " " + transform.BasisZ.Y +
							" " + transform.BasisX.Z + " " + transform.BasisY.Z + " " + transform.BasisZ.Z + "</matrix></rotation>");
			tw.WriteLine("\t\t<pos>" + transform.Origin.X * RevigoConstants.FeetToMeters + " " + transform.Origin.Y * RevigoConstants.FeetToMeters + " " + transform.Origin.Z * RevigoConstants.FeetToMeters    + "</pos>");
			tw.WriteLine("\t\t<scale>1.0</scale>");
			tw.WriteLine("\t\t<mesh_name>" + mesh.mName + "</mesh_name>");
			tw.WriteLine("\t</model>");
		}
	}
}
