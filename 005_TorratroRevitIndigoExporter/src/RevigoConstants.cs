/*
 * Holds the names used for stored settings and material parameters, the unit factors, and the
 * folder paths. The path properties read environment variables or special folders on every access,
 * so they follow the current environment.
 */
using System;

namespace Torratro.Revit.IndigoExporter
{
	static class RevigoConstants
	{
		public const string ParamSettingsName = "RevigoSettings";
		public const string ParamSettingsVersionName = "RevigoSettingsVersion";
		public const string ParamMaterialsName = "RevigoMaterials";
		public const string ParamMaterialsVersionName = "RevigoMaterialsVersion";
		public const string ParamGroupName = "RevigoParameters";
		/// <summary>
		/// Exact foot-to-meter factor applied to exported coordinates, which arrive in feet.
		/// </summary>
		public static double FeetToMeters = 0.3048;
		public static double InchesToMeters = 0.0254;

		public static string Temp_Dir
		{
			get
			{
				return Environment.GetEnvironmentVariable("TEMP");
			}
		}

		public static string Export_Temp_Dir
		{
			get
			{
				// If TEMP is unset, Temp_Dir is null, and concatenation treats null as empty,
				// giving just "\IndigoForRevit".
				return Temp_Dir + "\\IndigoForRevit";
			}
		}

		public static string App_Dir
		{
			get
			{
				return Environment.GetEnvironmentVariable("APPDATA") + "\\Indigo for Revit";
			}
		}

		public static string Default_IES_Dir
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Autodesk\\RAC 2012\\IES";
			}
		}

		public static string Shared_Param_File_Path
		{
			get
			{
				return Temp_Dir + "\\SharedParams.txt";
			}
		}
	}
}
