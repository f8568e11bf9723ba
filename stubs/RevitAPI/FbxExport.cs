// Stand-in for the Revit API (RevitAPI.dll): Revit's FBX export, reduced to what the install's
// ImportScene reads. It writes the exported view's camera and each element visible in that view
// (its name, position and triangles) in FBX's ASCII form; lengths stay in feet, which the file's
// UnitScaleFactor (centimetres per unit) says.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
	public partial class Document
	{
		/// <summary>
		/// The options argument is ignored in this stub, unlike Revit, whose FBX export applies the
		/// FBXExportOptions settings such as levels of detail.
		/// </summary>
		public bool Export(string folder, string name, ViewSet views, FBXExportOptions options)
		{
			var view = (View3D)views[0];
			Func<XYZ, string> xyz = p => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", p.X, p.Y, p.Z);
			var fbx = new StringBuilder("; FBX 7.4.0 project file\nFBXHeaderExtension:  {\n\tFBXVersion: 7400\n}\n");
			fbx.Append("GlobalSettings:  {\n\tProperties70:  {\n\t\tP: \"UnitScaleFactor\", \"double\", \"Number\", \"\",30.48\n\t}\n}\nObjects:  {\n");
			fbx.Append("\tNodeAttribute: 1, \"NodeAttribute::" + view.Name + "\", \"Camera\" {\n\t\tProperties70:  {\n");
			fbx.Append("\t\t\tP: \"Position\", \"Vector\", \"\", \"A\"," + xyz(view.EyePosition) + "\n");
			fbx.Append("\t\t\tP: \"UpVector\", \"Vector\", \"\", \"A\"," + xyz(view.UpDirection) + "\n");
			fbx.Append("\t\t\tP: \"InterestPosition\", \"Vector\", \"\", \"A\"," + xyz(view.EyePosition - view.ViewDirection) + "\n");
			fbx.Append("\t\t\tP: \"CameraProjectionType\", \"enum\", \"\", \"\"," + (view.IsPerspective ? 0 : 1) + "\n\t\t}\n\t}\n");
			var connections = new StringBuilder("Connections:  {\n\tC: \"OO\",1,2\n\tC: \"OO\",2,0\n");
			fbx.Append("\tModel: 2, \"Model::" + view.Name + "\", \"Camera\" {\n\t}\n");
			long id = 2;
			foreach (Element element in new FilteredElementCollector(this, view.Id).Where(e => e.solid != null && e.solid.Faces.Count > 0))
			{
				XYZ[] vertices = element.solid.Faces.Cast<Face>().SelectMany(f => f.mesh.triangles).SelectMany(t => t).ToArray();
				fbx.Append("\tGeometry: " + ++id + ", \"Geometry::" + element.Name + "\", \"Mesh\" {\n\t\tVertices: *" + vertices.Length * 3 + " {\n\t\t\ta: " + string.Join(",", vertices.Select(xyz)) + "\n\t\t}\n");
				fbx.Append("\t\tPolygonVertexIndex: *" + vertices.Length + " {\n\t\t\ta: " + string.Join(",", Enumerable.Range(0, vertices.Length).Select(i => i % 3 == 2 ? -i - 1 : i)) + "\n\t\t}\n\t}\n");
				fbx.Append("\tModel: " + ++id + ", \"Model::" + element.Name + "\", \"Mesh\" {\n\t\tProperties70:  {\n\t\t\tP: \"Lcl Translation\", \"Lcl Translation\", \"\", \"A\"," + xyz(element.placement == null ? new XYZ(0, 0, 0) : element.placement.Origin) + "\n\t\t}\n\t}\n");
				connections.Append("\tC: \"OO\"," + (id - 1) + "," + id + "\n\tC: \"OO\"," + id + ",0\n");
			}
			File.WriteAllText(Path.Combine(folder, name), fbx.Append("}\n").Append(connections).Append("}\n").ToString());
			return true;
		}
	}
}
