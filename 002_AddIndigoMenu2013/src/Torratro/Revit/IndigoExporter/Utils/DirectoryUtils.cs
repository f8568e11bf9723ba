/*
 * Finds the directory of the running assembly and its resources subfolder. It also empties a
 * directory by deleting it, with retries, and then creating it again.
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
			return GetRevigoBaseDirectory() + "\\RevigoFiles";
		}

		//----------------------------------------------------------------------

		public static void	DeleteDirectoryAndCreate(string directory)
		{
			// Each failed delete is ignored and retried. The loop stops once the directory is gone
			// or after five attempts.
			int	cMaxNumTries = 5;
			int	retry = 0;

			if	( Directory.Exists(directory) )
			{
				while	( Directory.Exists(directory) && retry < cMaxNumTries )
				{
					try
					{
						Directory.Delete(directory, true);
					}
					catch (Exception)
					{
						// Dont bother we will try it again just now..
					}

					++retry;
				}

			}

			// If all five attempts fail, this throws instead of reusing the old contents.
			if	( Directory.Exists(directory) )
			{
				throw new Exception("Failed to delete directory: " + directory + ".\n");
			}
            
            Directory.CreateDirectory(directory);
		}
	}
}
