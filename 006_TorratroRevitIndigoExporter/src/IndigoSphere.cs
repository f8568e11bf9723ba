/*
 * Describes a sphere primitive with a center, radius and material reference, and writes them as a
 * sphere element. Each constructor assigns a fresh UID.
 */
using Torratro.Revit.IndigoExporter.IndigoMath;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter
{
	class IndigoSphere : NewExport.IHasSceneNodeUID
	{
		public double radius;
		public Vec3f center;
		public NewExport.SceneNodeUID materialUID;

		public IndigoSphere(Transform transform, double radius_, NewExport.SceneNodeUID materialUID_)
		{
			UniqueID = new NewExport.SceneNodeUID();
			// Only the transform's origin is used, converted from feet to meters; an origin of
			// (10, 0, 0) becomes (3.048, 0, 0). The radius is stored as passed.
			center = new Vec3f((float)(transform.Origin.X * RevigoConstants.FeetToMeters), (float)(transform.Origin.Y * RevigoConstants.FeetToMeters), (float)(transform.Origin.Z * RevigoConstants.FeetToMeters));
			radius = radius_;
			materialUID = materialUID_;
		}


		public IndigoSphere(Vec3f center_, double radius_, NewExport.SceneNodeUID materialUID_)
		{
			UniqueID = new NewExport.SceneNodeUID();
			// The center is stored as given, with no feet-to-meters conversion.
			center = center_;
			radius = radius_;
			materialUID = materialUID_;
		}


		public void writeXMLElement(System.IO.TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw, "sphere", 1);
			IndigoXMLwriter.writeScalar(tw, "radius", radius, 2);
			IndigoXMLwriter.writeVec3f(tw, "center", center, 2);
			IndigoXMLwriter.writeString(tw, "material_uid", materialUID.ToString(), 2);
			IndigoXMLwriter.writeCloseElement(tw, "sphere", 1);
		}

		#region IHasSceneNodeUID Members

		public NewExport.SceneNodeUID UniqueID { get; set; }

		#endregion
	}
}
