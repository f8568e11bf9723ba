/*
 * Holds a mutable pair of floats, built from two values, one repeated value or a Revit UV narrowed
 * to float; ToString gives invariant text such as '0.5 2'.
 */
using System;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.IndigoMath
{
	public class Vec2f
	{
		public float x, y;

		public Vec2f(float x_, float y_)
		{
			x = x_; y = y_;
		}

		public Vec2f(float v)
		{
			x = v; y = v;
		}

		public Vec2f(Autodesk.Revit.DB.UV uv)
		{
			x = (float)uv.U;
			y = (float)uv.V;
		}

		public override String ToString()
		{
			return x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture);
		}
	}
}
