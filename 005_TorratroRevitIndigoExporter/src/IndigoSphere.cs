/*
 * Describes a sphere primitive by its center, radius and material uid, and writes it as a sphere
 * element. Each instance gets a fresh scene uid, which the written element does not include.
 */
namespace Torratro.Revit.IndigoExporter
{
	class IndigoSphere : NewExport.IHasSceneNodeUID
	{
		public double radius;
		public Vec3f center;
		public Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID materialUID;

		public IndigoSphere(Autodesk.Revit.DB.Transform transform, double radius_, Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID materialUID_)
		{
			UniqueID = new Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID();

			// Only the transform's origin is used, converted from feet to meters and narrowed to
			// float. Rotation and scale are ignored, and the radius is stored as given without
			// conversion.
			center = new Vec3f((float)(transform.Origin.X * RevigoConstants.FeetToMeters), (float)(transform.Origin.Y * RevigoConstants.FeetToMeters), (float)(transform.Origin.Z * RevigoConstants.FeetToMeters));
			radius = radius_;
			materialUID = materialUID_;
		}

		public IndigoSphere(Vec3f center_, double radius_, Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID materialUID_)
		{
			UniqueID = new Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID();

			// Here the center is taken as given, with no unit conversion.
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

		public Torratro.Revit.IndigoExporter.NewExport.SceneNodeUID UniqueID { set; get; }
	}
}
