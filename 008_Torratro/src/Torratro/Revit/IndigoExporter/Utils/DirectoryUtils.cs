/*
 * Derives the add-in's folders from the location of the executing assembly, and recreates an empty
 * directory. The resources and native-library folders are subfolders of that base folder; the
 * native one is picked by process bitness from SystemUtils. DeleteDirectoryAndCreate retries a
 * recursive delete, throws if the folder remains, and otherwise creates it empty.
 */
using System;
using System.IO;
using System.Reflection;

namespace Torratro.Revit.IndigoExporter.Utils
{
    class DirectoryUtils
    {
        public static string GetRevigoBaseDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string GetRevigoResourcesDirectory()
        {
            return GetRevigoBaseDirectory() + @"\RevigoFiles";
        }

        public static void DeleteDirectoryAndCreate(string directory)
        {
            int numAttempts = 5;
            int numTries = 0;

            //Delete output directory if it exists already
            while (Directory.Exists(directory) && numTries < numAttempts)
            {
                try
                {
                    //Delete the directory
                    Directory.Delete(directory, true);
                }
                catch (Exception)
                {
                }
                // Counts every attempt, successful or not, so a directory still present after five
                // tries ends the loop; one that goes after the third try stops the loop at three.
                numTries++;
            }
            // Throw exception if we still haven't deleted the directory for some reason.
            if (Directory.Exists(directory))
            {
                throw new Exception("Failed to delete directory: " + directory + ".\n");
            }

            //Create clean directory
            Directory.CreateDirectory(directory);
        }

        internal static string GetRevigoNativeAssemblyLocation()
        {
            // A 64-bit process loads from the x64 subfolder; any other result, such as 32, uses
            // x86.
            if (SystemUtils.GetSystemBitness() == 64)            
                return GetRevigoBaseDirectory() + @"\x64";
            else
                return GetRevigoBaseDirectory() + @"\x86";
        }
    }
}
