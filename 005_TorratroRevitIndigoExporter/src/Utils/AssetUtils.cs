/*
 * Reads typed values from a Revit appearance-asset property collection by name. Each getter
 * returns the caller's default if the collection is null, the name is missing, or the stored
 * property type differs from the one asked for. The array and string getters also return the
 * default when the stored value is null. Two recursive methods write every property's name, type
 * and, for some types, its value to a text writer as an indented tree.
 */
using System;
using System.IO;
using System.Globalization;

using Autodesk.Revit.DB;
using Autodesk.Revit.Utility;

namespace Torratro.Revit.IndigoExporter.Utils
{
	class AssetUtils
	{
		/// <summary>
		/// Only an APT_DoubleArray4d property counts; for example, a 3d colour property read
		/// through this method returns the default and is not converted.
		/// </summary>
		public static DoubleArray getDoubleArray4dAssetByName(AssetProperties asset, String name, DoubleArray default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_DoubleArray4d)
			{
				AssetPropertyDoubleArray4d valprop = (AssetPropertyDoubleArray4d)prop;
				if(valprop.Value != null)
					return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// Only an APT_DoubleArray3d property is accepted; any other stored type gives the default.
		/// </summary>
		public static DoubleArray getDoubleArray3dAssetByName(AssetProperties asset, String name, DoubleArray default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_DoubleArray3d)
			{
				AssetPropertyDoubleArray3d valprop = (AssetPropertyDoubleArray3d)prop;
				if(valprop.Value != null)
					return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// A property stored as an integer or enum is not read as a boolean; it gives the default.
		/// </summary>
		public static bool getBooleanAssetByName(AssetProperties asset, String name, bool default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_Boolean)
			{
				AssetPropertyBoolean valprop = (AssetPropertyBoolean)prop;
				return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// Matches only APT_Integer; a double or enum value with the same name yields the default.
		/// </summary>
		public static int getIntAssetByName(AssetProperties asset, String name, int default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_Integer)
			{
				AssetPropertyInteger valprop = (AssetPropertyInteger)prop;
				return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// Returns the raw integer of the enumerated value; the caller must know what each number
		/// means for that property.
		/// </summary>
		public static int getEnumAssetByName(AssetProperties asset, String name, int default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_Enumerated)
			{
				AssetPropertyEnum valprop = (AssetPropertyEnum)prop;
				return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// A string property whose value is null also falls back to the default.
		/// </summary>
		public static String getStringAssetByName(AssetProperties asset, String name, String default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_String)
			{
				AssetPropertyString valprop = (AssetPropertyString)prop;
				if(valprop.Value != null)
					return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// The unit is written to unit_type only when a distance property is found, so otherwise
		/// the caller's value is left unchanged and should be set beforehand.
		/// </summary>
		public static double getDistanceAssetByName(AssetProperties asset, String name, double default_val, ref DisplayUnitType unit_type)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_Distance)
			{
				AssetPropertyDistance valprop = (AssetPropertyDistance)prop;
				unit_type = valprop.DisplayUnitType;
				return valprop.Value;
			}

			return default_val;
		}

		/// <summary>
		/// Accepts either a double or a float property; a float is widened to double.
		/// </summary>
		public static double getScalarAssetByName(AssetProperties asset, String name, double default_val)
		{
			if(asset == null)
				return default_val;

			AssetProperty prop = asset[name];
			if(prop == null)
				return default_val;

			if(prop.Type == AssetPropertyType.APT_Double)
			{
				AssetPropertyDouble valprop = (AssetPropertyDouble)prop;
				return valprop.Value;
			}
			else if(prop.Type == AssetPropertyType.APT_Float)
			{
				AssetPropertyFloat valprop = (AssetPropertyFloat)prop;
				return valprop.Value;
			}

			return default_val;
		}


		/// <summary>
		/// Each child is printed one tab deeper than the tabs passed in; a nested asset adds one
		/// more tab on its way back here, so nested children end up two tabs deeper than their
		/// parent's lines.
		/// </summary>
		public static void traverseAssetProperties(AssetProperties asset, TextWriter file, String tabs)
		{
			if(asset == null)
				return;

			for(int i=0; i<asset.Size; i++)
			{
				AssetProperty ap = asset[i];
				traverseAssetProperty(ap, file, tabs + "\t");
			}
		}

		public static void traverseAssetProperty(AssetProperty ap, TextWriter file, String tabs)
		{
			if(ap == null)
				return;

			file.WriteLine(tabs + "AssetProperty.Name: " + ap.Name);
			file.WriteLine(tabs + "AssetProperty.Type: " + ap.Type);
			// Types with no case, or with an empty case, still get their name and type lines but
			// no value line.
			switch(ap.Type)
			{
				// Both the plain asset and the root appearance type are cast to a property
				// collection and walked recursively.
				case AssetPropertyType.APT_Asset:
					AssetProperties nodeprops = (AssetProperties)ap;
					traverseAssetProperties(nodeprops, file, tabs + "\t");

					break;
				case AssetPropertyType.APT_APPEARANCE: //the base 'Appearance' asset thing
					AssetProperties assetprops2 = (AssetProperties)ap;
					traverseAssetProperties(assetprops2, file, tabs + "\t");
					break;
				case AssetPropertyType.APT_String:
					AssetPropertyString val1 = (AssetPropertyString)ap;
					file.WriteLine(tabs + "AssetPropertyString.Value: " + val1.Value);
					break;
				case AssetPropertyType.APT_Boolean:
					AssetPropertyBoolean val2 = (AssetPropertyBoolean)ap;
					file.WriteLine(tabs + "AssetPropertyBoolean.Value: " + val2.Value);
					break;
				case AssetPropertyType.APT_Enumerated:
					AssetPropertyEnum val3 = (AssetPropertyEnum)ap;
					file.WriteLine(tabs + "AssetPropertyEnum.Value: " + val3.Value);
					break;
				case AssetPropertyType.APT_Integer:
					break;
				case AssetPropertyType.APT_Float:
					AssetPropertyFloat val4 = (AssetPropertyFloat)ap;
					file.WriteLine(tabs + "AssetPropertyFloat.Value: " + val4.Value.ToString(CultureInfo.InvariantCulture));
					break;
				case AssetPropertyType.APT_Double:
					break;
				case AssetPropertyType.APT_DoubleArray2d:
					break;
				case AssetPropertyType.APT_DoubleArray3d:
					AssetPropertyDoubleArray3d val5 = (AssetPropertyDoubleArray3d)ap;
					// Components are printed only when the array has exactly three entries; any
					// other size prints the size instead.
					if(val5.Value.Size == 3)
						file.WriteLine(tabs + "AssetPropertyDoubleArray3d.Value: " + val5.Value[0] + ", " + val5.Value[1] + ", " + val5.Value[2]);
					else
						file.WriteLine(tabs + "AssetPropertyDoubleArray3d.Value: Invalid size(" + val5.Value.Size + ")");
					break;
				case AssetPropertyType.APT_DoubleArray4d:
					break;
				case AssetPropertyType.APT_Double44:
					break;
			}

			// A blank line separates the entries in the output.
			file.WriteLine();
		}
	}
}
