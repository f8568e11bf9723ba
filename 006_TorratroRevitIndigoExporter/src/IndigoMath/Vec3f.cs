/*
 * Holds a mutable triple of floats, built from three values, one repeated value or a Revit XYZ
 * narrowed to float; ToString gives invariant text such as '0.5 2 1'. Stored in the settings and
 * material databases, so it is serializable.
 */
using System;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.IndigoMath
{
	[Serializable()]
	public class Vec3f
	{
		public float x, y, z;

		public Vec3f(float x_, float y_, float z_)
		{
			x = x_; y = y_; z = z_;
		}

		public Vec3f(float v)
		{
			x = v; y = v; z = v;
		}

		public Vec3f(Autodesk.Revit.DB.XYZ v)
		{
			x = (float)v.X;
			y = (float)v.Y;
			z = (float)v.Z;
		}

		public static Vec3f operator *(Vec3f lhs, float rhs)
		{
			return new Vec3f(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs);
		}

		public override String ToString()
		{
			return x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture) + " " + z.ToString(CultureInfo.InvariantCulture);
		}
	}
}
