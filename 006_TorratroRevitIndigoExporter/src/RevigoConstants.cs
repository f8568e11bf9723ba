/*
 * Holds unit conversion factors, parameter names, and folder and file paths built from environment
 * variables; each path property is rebuilt on every read rather than cached.
 */
using System;

using System.IO;

namespace Torratro.Revit.IndigoExporter
{
	static class RevigoConstants
	{
		/// <summary>
		/// Multiply feet or inches by these to get meters: 10 feet becomes 3.048.
		/// </summary>
		public static double FeetToMeters = 0.3048;
		public static double InchesToMeters = 0.0254;

		public const string ParamSettingsName = "RevigoSettings";
		public const string ParamSettingsVersionName = "RevigoSettingsVersion";

		public const string ParamMaterialsName = "RevigoMaterials";
		public const string ParamMaterialsVersionName = "RevigoMaterialsVersion";

		public const string ParamGroupName = "RevigoParameters";

		public static string Temp_Dir
		{
			get
			{
				// Returns null when TEMP is unset, and string concatenation then leaves the
				// derived paths as just their suffixes, such as \IndigoForRevit.
				return Environment.GetEnvironmentVariable("TEMP");
			}
		}

		public static string Export_Temp_Dir
		{
			get
			{
				return Temp_Dir + @"\IndigoForRevit";
			}
		}

		// "C:\Users\XYZ\AppData\Roaming\Indigo for Revit"
		public static string App_Dir
		{
			get
			{
				return Environment.GetEnvironmentVariable("APPDATA") + @"\Indigo for Revit";
			}
		}

		// "C:\ProgramData\Autodesk\RVT 2013\IES"
		public static string Default_IES_Dir
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Autodesk\RVT 2013\IES";
			}
		}


		/// <summary>
		/// Path to shared parameters
		/// </summary>
		public static string Shared_Param_File_Path
		{
			get 
			{
				return Temp_Dir + @"\SharedParams.txt";
			}
		}
	}
}
