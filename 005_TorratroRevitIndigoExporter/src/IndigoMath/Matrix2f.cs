/*
 * A 2×2 float matrix, where field mXY is row X and column Y, that defaults to identity. It
 * supports matrix-vector and matrix-matrix products and formats itself as culture-invariant text
 * for scene output.
 */
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.IndigoMath
{
	public class Matrix2f
	{
		public Matrix2f()
		{
			m00 = 1.0f; m01 = 0.0f;
			m10 = 0.0f; m11 = 1.0f;
		}
		public Matrix2f(float m00_, float m01_, float m10_, float m11_)
		{
			m00 = m00_; m01 = m01_;
			m10 = m10_; m11 = m11_;
		}

		public static Vec2f operator *(Matrix2f m, Vec2f v)
		{
			// Example: the matrix (2, 0, 0, 3) times the vector (1, 1) gives (2, 3).
			return new Vec2f(m.m00 * v.x + m.m01 * v.y, m.m10 * v.x + m.m11 * v.y);
		}

		public static Matrix2f operator *(Matrix2f c1, Matrix2f c2)
		{
			return new Matrix2f(c1.m00 * c2.m00 + c1.m01 * c2.m10, c1.m00 * c2.m01 + c1.m01 * c2.m11,
								c1.m10 * c2.m00 + c1.m11 * c2.m10, c1.m10 * c2.m01 + c1.m11 * c2.m11);
		}

		public override string ToString()
		{
			// Values are written in row order m00 m01 m10 m11 with '.' as decimal separator
			// whatever the thread culture.
			return (m00.ToString(CultureInfo.InvariantCulture) + " " + m01.ToString(CultureInfo.InvariantCulture)
				+ " " + m10.ToString(CultureInfo.InvariantCulture) + " " + m11.ToString(CultureInfo.InvariantCulture));
		}

		public float m00, m01, m10, m11;
	}
}
