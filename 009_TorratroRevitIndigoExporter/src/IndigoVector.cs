/*
 * Holds three double components and formats them as a space-separated string for an XML value.
 */
using Autodesk.Revit;
using Autodesk.Revit.DB;


namespace Torratro.Revit.IndigoExporter
{
	class IndigoVector : object
	{
		public double x, y, z;

		public IndigoVector(double x_, double y_, double z_)
		{
			x = x_;
			y = y_;
			z = z_;
		}

		public string ToXmlAttribute()
		{
			return x.ToString() + " " + y.ToString() + " " + z.ToString();
		}
	}
}
