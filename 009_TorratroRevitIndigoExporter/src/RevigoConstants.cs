/*
 * Holds the names of the parameters stored in the document, folder paths built from the TEMP and
 * APPDATA environment variables, and the feet-to-meters factor that scales exported geometry. It
 * also holds IndigoSphere, which keeps a center, radius and material name and writes them as a
 * sphere element to the scene XML.
 */
using System;
using System.IO;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;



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
        /// The environment variables are read on every access rather than cached.
        /// </summary>
        public static string Temp_Dir { get { return Environment.GetEnvironmentVariable("TEMP"); } }

        public static string App_Dir { get { return Environment.GetEnvironmentVariable("APPDATA") + "\\Indigo for Revit"; } }

        public static string Shared_Param_File_Path { get { return RevigoConstants.Temp_Dir + "\\SharedParams.txt"; } }

        /// <summary>
        /// Scales Revit lengths given in feet, for example 10 ft × 0.3048 = 3.048 m.
        /// </summary>
        public static double FeetToMeters = 0.3048;  
    }

    

    class IndigoSphere
    {
        public double radius;
        public Vec3f center;
        public string material;

        /// <summary>
        /// The center is the transform's origin cast to float. No feet-to-meters scaling is applied
        /// here, so the caller supplies coordinates in the units it wants written.
        /// </summary>
        public IndigoSphere( Transform transform, double radius_, string material_)
        {
            this.center = new Vec3f((float)transform.Origin.X, (float)transform.Origin.Y, (float)transform.Origin.Z);
            this.radius = radius_;
            this.material = material_;
                        
        }
        
        public IndigoSphere( Vec3f center_, double radius_, string material_)
        {
            this.center = center_;
            this.radius = radius_;
            this.material = material_;
                        
        }
        
        public void writeXMLElement(TextWriter tw)
        {
			tw.WriteLine("\t<sphere>");
            // The center is written as x, y and z separated by spaces.
            tw.WriteLine("\t\t<center>" + center.x.ToString() + " " + center.y.ToString() + " " + center.z.ToString() + "</center>");
            tw.WriteLine("\t\t<radius> " + radius.ToString() + " </radius>");
            tw.WriteLine("\t\t<material_name>" + material + "</material_name>");
            tw.WriteLine("\t</sphere>");
        }
    }
}
