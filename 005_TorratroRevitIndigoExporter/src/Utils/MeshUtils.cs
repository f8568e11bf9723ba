/*
 * Builds a flat rectangular mesh, registers its one material, assigns it the next uid from the
 * shared counter, and writes its mesh file before returning it.
 */
using Ionic.Zip;

using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.Commands;

namespace Torratro.Revit.IndigoExporter.Utils
{
	/// <summary>
	/// Used for creating simple meshes.
	/// </summary>
	class MeshUtils
	{
		internal static IndigoMesh CreatePlaneMesh(string mesh_dir, string mesh_name, float width, float length, SceneNodeUID material_uid, ref UIDCounter uid_counter)
		{
			IndigoMesh mesh = new IndigoMesh(mesh_dir + "\\" + mesh_name + ".igmesh", mesh_name);
			mesh.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();
			mesh.addUsedMaterial(material_uid);


			// Corners lie at z = 0, from -length to length in x and from -width to width in y, so
			// both values are half-extents. For example, width 1 and length 2 give a 4 by 2 plane.
			mesh.vert_positions.Add(new Vec3f(-length, -width, 0));
			mesh.vert_positions.Add(new Vec3f(-length, width, 0));
			mesh.vert_positions.Add(new Vec3f(length, width, 0));
			mesh.vert_positions.Add(new Vec3f(length, -width, 0));

			//texture coords.  Will be ignored if the material does not use them.
			mesh.uv_pairs.Add(new Vec2f(0, 0));
			mesh.uv_pairs.Add(new Vec2f(0, 1));
			mesh.uv_pairs.Add(new Vec2f(1, 1));
			mesh.uv_pairs.Add(new Vec2f(1, 0));

			// The index triples (0,1,2) and (0,2,3) split the quad along the diagonal from corner
			// 0 to corner 2.
			mesh.triangles.Add(new Triangle(0, 1, 2, 0, 1, 2, 0));
			mesh.triangles.Add(new Triangle(0, 2, 3, 0, 2, 3, 0));

			mesh.writeToFile();

			return mesh;
		}
	}
}
