/*
 * Turns a material file path into a path to an .igm file. An .igm path comes back unchanged. Any
 * other path is read as a zip package, unpacked into a per-package folder under the plug-in's
 * materials directory, and the first .igm at the top of that folder is returned. An earlier unpack
 * is reused when its folder already holds an .igm. findRootMaterial reads such a file to pick a
 * material name.
 */
using System;

using System.Xml;
using System.IO;
using Ionic.Zip;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	/// <summary>
	/// Extracts a .pigm PACKAGE 
	/// </summary>
	public class IndigoMaterialUnpacker
	{
		public static string getMaterialDownloadFolder()
		{
			return Path.Combine(
				RevigoConstants.App_Dir, 
				"materials");
		}

		//////////////////////////////////////////////////
		/// '@brief We are an .igm passed, just return the path.
		/// '@details If we are passed a .pigm path, unpack it and return willy nilly
		/// the path containing the unpacked material.
		/// '@param materialPath The path of the .igm or .pigm file.
		//////////////////////////////////////////////////
		public static string getUnpackedIGMPathForMatFile( string materialPath )
		{
			if(Path.GetExtension(materialPath).ToLower() == ".igm")
			{
				// Return the path as-is
				return materialPath;
			}

			// The package goes to '<materials>/<name>_unpack', so '.../Wood.pigm' unpacks into
			// 'Wood_unpack', and packages with the same file name share one folder.
			try
			{
				// Generate a path for this file with "pigm" replaced with "unpack"
				string unpackedPath = Path.Combine(
					IndigoMaterialUnpacker.getMaterialDownloadFolder(), 
					Path.GetFileNameWithoutExtension(materialPath) + "_unpack");

				// Check to see if we've previously cached this item
				if(Directory.Exists(unpackedPath))
				{
					DirectoryInfo dinfo = new DirectoryInfo(unpackedPath);
					// Only top-level files are examined; an .igm inside a subfolder is not found.
					foreach(FileInfo file in dinfo.GetFiles())
					{
						if(file.Extension == ".igm")
						{
							// Return the IGM inside.
							string igmPath = System.IO.Path.Combine(unpackedPath, file.Name);
							return igmPath;
						}
					}
				}

				// If we get here, we must not have cached it. Create cache directories
				if(!Directory.Exists(unpackedPath))
				{
					// A folder that exists but holds no .igm is kept and extracted into again.
					Directory.CreateDirectory(unpackedPath);
				}

				// Cache directories exist.
				using (ZipFile zip = ZipFile.Read(materialPath))
				{
					// Every entry has to land inside the unpack folder.
					string baseDir = Path.GetFullPath(unpackedPath);
					// The trailing separator stops a sibling such as 'Wood_unpack2' from passing
					// as inside 'Wood_unpack'.
					string basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
					// Every entry is resolved and checked before ExtractAll runs, so a single
					// entry such as '../x.igm' rejects the whole package before anything is
					// written.
					foreach (ZipEntry entry in zip)
					{
						string target = Path.GetFullPath(Path.Combine(baseDir, entry.FileName));
						// An entry that resolves to the unpack folder itself is also accepted.
						if (!target.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)
							&& !string.Equals(target, baseDir, StringComparison.OrdinalIgnoreCase))
						{
							throw new Exception("Entry '" + entry.FileName + "' lies outside the unpack folder.");
						}
					}

					zip.ExtractAll(unpackedPath);
				}

				// Now find the subdirectory and open the xml file
				DirectoryInfo unpackedDirectory = new DirectoryInfo(unpackedPath);
				foreach(FileInfo file in unpackedDirectory.GetFiles())
				{
					if(file.Extension == ".igm")
					{
						// Return the IGM inside.
						string igmPath = System.IO.Path.Combine(unpackedPath, file.Name);
						return igmPath;
					}
				}

				// Only fails if the IGM can't be found... which should never happen.
				throw new Exception("While unpacking PIGM '" + materialPath + "': Failed to find IGM in PIGM" );
			}
			catch(System.Exception e)
			{
				// Every failure, including the not-found case above, is rethrown with the package
				// path added to the message.
				throw new Exception("While unpacking PIGM '" + materialPath + "': " + e.Message);
			}
		}

		//////////////////////////////////////////////////////////////////
		///Returns the tag value of the root material within an IGM file.
		///Rectifies the problem where we want to auto-fill the 'unpacked material' 
		///string but Indigo's material could contain multiple materials in the root tag.
		/// '@param igmPath  The Material File to find the root material in.
		/// '@returns An empty string if this file in unparseable or some other error.
		//////////////////////////////////////////////////////////////////
		public static string findRootMaterial(string igmPath)
		{
			try
			{
				XmlTextReader r = new XmlTextReader(igmPath);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched.
				r.XmlResolver = null;
				r.ReadToDescendant( "material" );
				// A file with no material element gives an empty string.
				if(r.Name != "material")
				{
					return "";
				}

				string tmpMat = "";

				XmlReader reader;
				do
				{
					reader = r.ReadSubtree();
					reader.Read();
					// Steps inside the material element, so ReadToNextSibling searches its direct
					// children for 'name'.
					reader.ReadStartElement();
					if(reader.ReadToNextSibling( "name" ))
					{
						tmpMat = reader.ReadElementContentAsString();
					}
				} while(r.ReadToFollowing( "material" ) );

				// tmpMat is overwritten on each pass, so materials named 'A' then 'B' give 'B'.
				return tmpMat;
			}
			catch(System.Exception e)
			{
				// Parse errors are shown in a message box, and the empty string below is returned.
				RevigoUtils.ErrorMessage(e.Message, "");
			}
			return "";
		}
	}
}
