/*
 * Builds default colour value arrays for Revit: two grey variants with 0.8 per component, one of
 * them with a fourth component of 0, and a white variant with 1 per component. Each call
 * constructs a new DoubleArray, so no two calls return the same instance.
 */
using System.Linq;

namespace Torratro.Revit.IndigoExporter.Utils
{
	class ConversionUtils
	{
		internal static Autodesk.Revit.DB.DoubleArray DefaultDoubleArray4dColor()
		{
			Autodesk.Revit.DB.DoubleArray revitDoubleArray = new Autodesk.Revit.DB.DoubleArray();
			double d = 0.8;
			// Append takes its argument by ref, which needs an assignable variable, so each value
			// is first stored in a local instead of being passed as a literal.
			revitDoubleArray.Append(ref(d));
			double d2 = 0.8;
			revitDoubleArray.Append(ref(d2));
			double d3 = 0.8;
			revitDoubleArray.Append(ref(d3));
			double d4 = 0;
			revitDoubleArray.Append(ref(d4));
			return revitDoubleArray;
		}

		internal static Autodesk.Revit.DB.DoubleArray DefaultDoubleArray3dColor()
		{
			Autodesk.Revit.DB.DoubleArray revitDoubleArray = new Autodesk.Revit.DB.DoubleArray();
			double d = 0.8;
			revitDoubleArray.Append(ref(d));
			double d2 = 0.8;
			revitDoubleArray.Append(ref(d2));
			double d3 = 0.8;
			revitDoubleArray.Append(ref(d3));
			return revitDoubleArray;
		}

		internal static Autodesk.Revit.DB.DoubleArray DefaultDoubleArray3dColorPureWhite()
		{
			Autodesk.Revit.DB.DoubleArray revitDoubleArray = new Autodesk.Revit.DB.DoubleArray();
			double d = 1;
			revitDoubleArray.Append(ref(d));
			double d2 = 1;
			revitDoubleArray.Append(ref(d2));
			double d3 = 1;
			revitDoubleArray.Append(ref(d3));
			return revitDoubleArray;
		}
	}
}
