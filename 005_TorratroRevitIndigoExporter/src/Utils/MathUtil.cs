using System;

namespace Torratro.Revit.IndigoExporter.Utils
{
	static class MathUtil
	{
		/// <summary>Tolerance for comparing single-precision values.</summary>
		public const float FloatEpsilon = 1e-5f;

		/// <summary>
		/// True when a and b differ by at most epsilon, scaled by their size when that is above 1.
		/// </summary>
		public static bool nearlyEqual(float a, float b, float epsilon)
		{
			return Math.Abs(a - b) <= epsilon * Math.Max(1f, Math.Max(Math.Abs(a), Math.Abs(b)));
		}

		/// <summary>a at t = 0, b at t = 1.</summary>
		public static double Lerp(double a, double b, double t)
		{
			return a + (b - a) * t;
		}

		public static double RadToDeg(double radians)
		{
			return radians * 180.0 / Math.PI;
		}

		public static double DegToRad(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}
	}
}
