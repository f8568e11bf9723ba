/*
 * Finds folders relative to the location of the running assembly and recreates a directory as
 * empty: it tries a recursive delete up to five times, throws if the directory still exists, then
 * creates it again.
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

		public static String GetRevigoResourcesDirectory()
		{
			return GetRevigoBaseDirectory() + "\\RevigoFiles";
		}

		public static void DeleteDirectoryAndCreate(String directory)
		{
			int num_tries = 5;
			int tries = 0;
			if(Directory.Exists(directory))
			{
				// Repeats the delete until the directory is gone, because a single call may leave
				// it in place.
				for(;tries<num_tries;tries++)
				{
					Directory.Delete(directory, true);
					if(!Directory.Exists(directory))
						break;
				}
			}

			if(Directory.Exists(directory))
				throw new Exception("Failed to delete directory: " + directory + ".\n");

			Directory.CreateDirectory(directory);
		}
	}
}
