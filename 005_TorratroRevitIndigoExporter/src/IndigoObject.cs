/*
 * Pairs an exported mesh with a Revit transform and writes them as one Indigo model element that
 * refers to the mesh by name. The rotation matrix is written row by row from the basis vectors'
 * components, so each basis vector becomes a column. The origin is multiplied by the
 * feet-to-metres constant, while the rotation stays unscaled and the scale is fixed at 1.0.
 */
using System.IO;

using RevigoMeshExport;

namespace Torratro.Revit.IndigoExporter
{
    class IndigoObject
    {
        public RevigoMeshExport.ManagedIndigoMesh mesh;
        public Autodesk.Revit.DB.Transform transform;

        public IndigoObject(RevigoMeshExport.ManagedIndigoMesh mesh_, Autodesk.Revit.DB.Transform transform_)
        {
            mesh = mesh_;
            transform = transform_;
        }

        public void writeObjectXMLElement(TextWriter tw)
        {
            tw.WriteLine("\t<model>");

            // write matrix
            tw.WriteLine("\t\t<rotation><matrix>" +
                transform.BasisX.X.ToString() + " " + transform.BasisY.X.ToString() + " " + transform.BasisZ.X.ToString() + " " +
                transform.BasisX.Y.ToString() + " " + transform.BasisY.Y.ToString() + " " + transform.BasisZ.Y.ToString() + " " +
                transform.BasisX.Z.ToString() + " " + transform.BasisY.Z.ToString() + " " + transform.BasisZ.Z.ToString() +
                "</matrix></rotation>");

            // write translation
            tw.WriteLine("\t\t<pos>" +
                (transform.Origin.X * RevigoConstants.FeetToMeters).ToString() + " " +
                (transform.Origin.Y * RevigoConstants.FeetToMeters).ToString() + " " +
                (transform.Origin.Z * RevigoConstants.FeetToMeters).ToString() +
                "</pos>");

            // write scale
            tw.WriteLine("\t\t<scale>1.0</scale>");

            // write mesh id
            tw.WriteLine("\t\t<mesh_name>" + mesh.mName + "</mesh_name>");

            // end element
            tw.WriteLine("\t</model>");
        }
    }
}
