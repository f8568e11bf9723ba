/*
 * Builds a new Revit DoubleArray colour for materials that lack one. The colour is either 0.8
 * grey, with or without a fourth component, or 1.0 white.
 */
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.Utils
{
	class ConversionUtils
	{
		internal static DoubleArray DefaultDoubleArray4dColor()
			{
				DoubleArray c = new DoubleArray();
			// 80% reflective grey opaque appearance
				double r = 0.8;
				double g = 0.8;
				double b = 0.8;
				// The fourth component goes in after red, green and blue, so the array reads 0.8,
				// 0.8, 0.8, 0.0.
				double a = 0.0;

				c.Append( ref r);
				c.Append( ref g);
				c.Append( ref b);
				c.Append( ref a);

				return c;
			}
		
		internal static DoubleArray DefaultDoubleArray3dColor()
			{
				DoubleArray c = new DoubleArray();
				// 80% reflective grey opaque appearance
				double r = 0.8;
				double g = 0.8;
				double b = 0.8;

				c.Append( ref r);
				c.Append( ref g);
				c.Append( ref b);

				return c;
			}

		internal static DoubleArray DefaultDoubleArray3dColorPureWhite()
		{
			DoubleArray c = new DoubleArray();

			// Full value on each channel gives 1, 1, 1, with no fourth component.
			double r = 1;
			double g = 1;
			double b = 1;

			c.Append(ref r);
			c.Append(ref g);
			c.Append(ref b);

			return c;
		}
	}
}
