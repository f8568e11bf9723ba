/*
 * Builds a flat quad mesh in the z = 0 plane with one material, writes it to
 * mesh_dir\mesh_name.igmesh and returns it, consuming one UID from the shared counter.
 */
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.NewExport;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.Utils
{
    class MeshUtils
    {
		internal static IndigoMesh CreatePlaneMesh(string mesh_dir, string mesh_name, float width, float length, SceneNodeUID material_uid, ref UIDCounter uid_counter)
		{
			IndigoMesh plane_mesh = new IndigoMesh(mesh_dir + @"\" + mesh_name + ".igmesh", mesh_name);
			plane_mesh.UniqueID = uid_counter.GetCurrentUIDAndIncrementCounter();

			plane_mesh.addUsedMaterial(material_uid);

			// The values act as half-extents: width 1 and length 2 give a plane 4 along x and 2
			// along y.
			plane_mesh.vert_positions.Add(new Vec3f(-length, -width, 0));
			plane_mesh.vert_positions.Add(new Vec3f(-length, width, 0));
			plane_mesh.vert_positions.Add(new Vec3f(length, width, 0));
			plane_mesh.vert_positions.Add(new Vec3f(length, -width, 0));
 
			plane_mesh.uv_pairs.Add(new Vec2f(0, 0));
			plane_mesh.uv_pairs.Add(new Vec2f(0, 1));
			plane_mesh.uv_pairs.Add(new Vec2f(1, 1));
			plane_mesh.uv_pairs.Add(new Vec2f(1, 0));

			plane_mesh.triangles.Add(new Triangle(0, 1, 2, 0, 1, 2, 0));
			// The two triangles split the quad along the diagonal from corner 0 to corner 2.
			plane_mesh.triangles.Add(new Triangle(0, 2, 3, 0, 2, 3, 0));

			plane_mesh.writeToFile();
			return plane_mesh;
		}
	}
}
