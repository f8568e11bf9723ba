/*
 * Builds plugin paths from the folder of the executing assembly: the base folder, a RevigoFiles
 * resources subfolder, and an x64 or x86 subfolder chosen by process bitness. It also empties a
 * directory by deleting and recreating it, retrying the delete a bounded number of times before
 * giving up with an exception.
 */
using System;
using System.IO;
using System.Reflection;
namespace Torratro.Revit.IndigoExporter.Utils
{
    /// <summary>
    /// Utility class for handling the file system
    /// </summary>
    internal class DirectoryUtils
    {

        /// <summary>
        /// Gets the base dir of the revigo library.
        /// </summary>
        /// <returns></returns>
        public static string GetRevigoBaseDirectory()
        {
            // Location is the full path of the loaded DLL, so GetDirectoryName strips the file
            // name and leaves its folder.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Gets the directory containing Indigo resources (e.g. mesh_visualisation.igs, icons)
        /// </summary>
        public static string GetRevigoResourcesDirectory()
        {
            return DirectoryUtils.GetRevigoBaseDirectory() + @"\RevigoFiles";
        }

        /// <summary>
        /// Deletes a  directory and creates it again, if possible.
        /// Note: This method should not be used to create a directory
        /// if it is not already present.
        /// </summary>
        /// <param name="directory"></param>
        public static void DeleteDirectoryAndCreate(string directory)
        {
            //Revit is sometimes locking the file - so we give it 5 tries 
            int maxTryCount = 5;
            int tryCount = 0;
            if (Directory.Exists(directory))
            {
                // Each pass tries one recursive delete and counts it whether or not it threw, so
                // at most five attempts are made, and the loop ends early once the directory is
                // gone.
                while (Directory.Exists(directory) && tryCount < maxTryCount)
                {
                    try
                    {
                        // Exceptions are swallowed so that a locked file leads to another attempt
                        // instead of aborting.
                        Directory.Delete(directory, true);
                    }
                    catch (Exception)
                    {
                        //Do nothing here, because failing has been taken care of later
                    }
                    tryCount++;
                } //while
            }//if

            // Reached both when the directory never existed and after the retries; if it still
            // exists here, every attempt failed.
            if (Directory.Exists(directory))
            {
                throw new Exception("Failed to delete directory: " + directory + ".\n");
            }

            // Creates the directory afresh, also when it did not exist before.
            Directory.CreateDirectory(directory);
        }
    
        internal static string GetRevigoNativeAssemblyLocation()
        {
            // Chooses x64 only when GetSystemBitness returns 64; any other value, such as 32,
            // falls to x86.
            if (SystemUtils.GetSystemBitness() == 64)
            {
                return DirectoryUtils.GetRevigoBaseDirectory() + @"\x64";
            }
            else
            {
                return DirectoryUtils.GetRevigoBaseDirectory() + @"\x86";
            }
        }
    }
}
