/*
 * A 2x2 float matrix used to scale texture UV coordinates. It defaults to identity and offers
 * matrix-vector and matrix-matrix products. It prints as four numbers in culture-invariant text
 * for the scene file.
 */
namespace Torratro.Revit.IndigoExporter.IndigoMath 
{	

	public class Matrix2f
	{
		//
		//A column vector form of a 2x2 matrix
		//
		public float m00, m01, 
		  		m10, m11;
	
	
		public Matrix2f()
		{
			m00 = 1.0f;
			m01 = 0;
			m10 = 0;
			m11 = 1.0f;
		}
	
		public Matrix2f(float m00_, float m01_, float m10_, float m11_)
	
		{
			m00 = m00_;
			m01 = m01_;
			m10 = m10_;
			m11 = m11_;
		}
	
		/* Matrix-vector left product*/
		public static Vec2f operator*(Matrix2f m, Vec2f v)
		{
			// m01 multiplies v.y, so m00 and m01 form the first row: diag(2,3) times (1,1) gives
			// (2,3).
			return new Vec2f(m.m00 * v.x + m.m01 * v.y, m.m10 * v.x + m.m11 * v.y);
		}
	
		public static Matrix2f operator*(Matrix2f c1, Matrix2f c2)
		{
			// This is the ordinary product c1*c2, so (c1*c2)*v equals c1*(c2*v), and swapping the
			// operands generally changes the result.
			return new Matrix2f(
		  		c1.m00 * c2.m00 + c1.m01 * c2.m10, c1.m00 * c2.m01 + c1.m01 * c2.m11,
		  		c1.m10 * c2.m00 + c1.m11 * c2.m10, c1.m10 * c2.m01 + c1.m11 * c2.m11
		  		);
		}

		public override string ToString() 
		{
			// Invariant culture keeps '.' as the decimal mark whatever the thread culture is;
			// values are printed in the order m00 m01 m10 m11, separated by spaces.
			return m00.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + m01.ToString(System.Globalization.CultureInfo.InvariantCulture) + " "
		  		+ m10.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + m11.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	};
}
