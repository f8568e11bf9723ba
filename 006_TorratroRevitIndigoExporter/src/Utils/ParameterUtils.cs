/*
 * Reads a built-in parameter from an element as a double, a string or a colour, and returns the
 * caller's default whenever the parameter is missing or stored as a different type.
 */
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter.Utils
{
	class ParameterUtils
	{
		internal static double GetDoubleParameter(Element e, BuiltInParameter id, double default_val = 1.0)
		{
			Parameter par = e.get_Parameter(id);
			// A parameter stored as an integer is not converted; the default is returned instead.
			if(par != null && par.StorageType == StorageType.Double)
			{
				return par.AsDouble();
			}
			else
			{
				return default_val;
			}
		}

		internal static string GetStringParameter(Element e, BuiltInParameter id, string default_val="")
		{
			Parameter par = e.get_Parameter(id);
			if(par != null && par.StorageType == StorageType.String)
			{
				return par.AsString();
			}
			else
			{
				return default_val;
			}
		}

		// Colors in Revit are packed into a single integer as 0x00BBGGRR
		internal static Torratro.Revit.IndigoExporter.IndigoMath.Vec3f GetPackedColourParameter(Element e, BuiltInParameter id, Torratro.Revit.IndigoExporter.IndigoMath.Vec3f default_val)
		{
			Parameter par = e.get_Parameter(id);
			if(par != null && par.StorageType == StorageType.Integer)
			{
				// Example: 0x00336699 gives red 0x99 = 153, green 0x66 = 102 and blue 0x33 = 51,
				// so the vector is (0.6, 0.4, 0.2).
				int c = par.AsInteger();
				int red = (c & 0x000000FF) >> 0;
				int green = (c & 0x0000FF00) >> 8;
				int blue = (c & 0x00FF0000) >> 16;

				return new Torratro.Revit.IndigoExporter.IndigoMath.Vec3f(red / 255.0F, green / 255.0F, blue / 255.0F);
			}
			else
			{
				return default_val;
			}
		}
	}
}
