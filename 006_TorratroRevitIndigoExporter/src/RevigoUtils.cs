/*
 * Collects static helpers that the rest of the plug-in calls. They cover locating the renderer's
 * install directory and checking its version in the registry, formatting geometry and parameters
 * for debugging, and message-box wrappers that share one caption. A group of them stores named
 * text values per project. setPerDocParameter chains GetSharedParamsFile,
 * GetOrCreateSharedParamsGroup and GetOrCreateSharedParamsDefinition, binds the result to the
 * Project Information category and writes the value, and getPerDocParameter reads it back from the
 * same element. The remaining helpers derive view aspect ratio, render resolution, north angle and
 * file names.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torratro.Revit.IndigoExporter
{
	static class RevigoUtils
	{
		/// <summary>
		/// Title shared by the message-box helpers below; ErrorMessage also falls back to it when
		/// given an empty title.
		/// </summary>
		public const string Caption = "Indigo for Revit";

		// UtilBase.cs is a file (has no namespace) that comes with 
		// the Revit sdk. It frustrates my desire to HandleUIEvents 
		// as a member of Revigo.Master so I'll make it global here
		// instead. Whater, let it be a static class to make it clear
		// that it really isn't doing anything.
		internal static void HandleUIEvents()
		{
			// Processes pending Windows Forms messages, so the UI can repaint and respond while a
			// long loop that calls this is running.
			Application.DoEvents();
		}


		//---------------------------------------------------------------
		// Utility function to remove trailing slash
		// This is needed because appending '\\' to
		// a path ending in '"' doesn't really work.
		//---------------------------------------------------------------
		public static string RemoveTrailingSlashFromPath( string path )
		{
			string tempPath = path;
			// Example: 'C:\a\\' loses both trailing backslashes and becomes 'C:\a'; an empty
			// string fails EndsWith at once and is returned unchanged.
			while ( tempPath.EndsWith("\\") && tempPath.Length>0)
			{
				// Strip off trailing slashes
				tempPath = tempPath.Substring(0, tempPath.Length-1); 
			}
			return tempPath;
		}

		/// <summary>The RevigoFiles folder of the install, ending in a backslash.</summary>
		public static string GetRevigoFilesPath()
		{
			return Torratro.Revit.IndigoExporter.Utils.DirectoryUtils.GetRevigoResourcesDirectory() + "\\";
		}

		public static string GetIndigoPath()
		{
			// The current-user key is listed first, so a per-user install directory wins over a
			// machine-wide one; OpenSubKey yields null for an absent key, which the loop skips.
			RegistryKey[] keys = new RegistryKey[]
				{
					Registry.CurrentUser.OpenSubKey( @"Software\TaltaRo\Indigo Renderer" ),
					Registry.LocalMachine.OpenSubKey( @"Software\TaltaRo\Indigo Renderer" )
				};

			foreach ( RegistryKey key in keys )
				if ( key != null )
				{
					// A missing value reads as an empty string, which Directory.Exists rejects, so
					// the loop moves on to the next key.
					string str = key.GetValue( "InstallDirectory", "" ).ToString();
					if ( System.IO.Directory.Exists( str ) )
						return str;
				}
			// Reached when neither key names an existing directory.
			throw new Exception("The Indigo installation directory was not found.");
		}

		//---------------------------------------------------------------
		/// '@returns The installed version of Indigo for Revit.
		//---------------------------------------------------------------
		internal static string IndigoForRevitVersion
		{
			get
			{
				Assembly _assembly = Assembly.GetExecutingAssembly();
				// Reads the file version resource of this plug-in's own assembly file.
				FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo( _assembly.Location );

				return System.String.Format("{0}.{1}.{2}", fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, fileVersionInfo.ProductBuildPart);
			}
		}


		//---------------------------------------------------------------
		/// '@fn CheckIndigoVersion
		/// '@brief Checks for the installed version of Indigo.
		/// '@details The install-version should be no older than
		/// 'major.minor. If this condition is not met, an exception
		/// 'is thrown indicating that the problem is the wrong
		/// 'version of Indigo.
		//---------------------------------------------------------------
		public static void CheckIndigoVersion(int major, int minor)
		{
			RegistryKey[] keys = new RegistryKey[]
				{
					Registry.CurrentUser.OpenSubKey( @"Software\TaltaRo\Indigo Renderer" ),
					Registry.LocalMachine.OpenSubKey( @"Software\TaltaRo\Indigo Renderer" )
						
				};
		  
			// find installed version
			foreach ( RegistryKey key in keys )
			{
				if ( key != null )
				{
					// A missing value reads as an empty string, and a version with no dot splits
					// into a single part; both are skipped so the next key is tried.
					string installedVersion = key.GetValue( "InstalledVersion", "" ).ToString();
					String[] verData = installedVersion.Split('.');
					// Only the first key holding a version with at least two parts decides the
					// outcome. Example: required 3.4 against installed '3.2.10' passes the major
					// test (3 = 3) but fails the minor one (4 > 2).
					if(verData.Length >= 2)
					{
						// Non-numeric parts make Convert.ToInt32 throw FormatException, which
						// propagates to the caller.
						if(major > Convert.ToInt32(verData[0]))
						{
							throw new Exception("Major version too low. Please Install at least Indigo " + major + "." + minor + ".");
						}
						// A higher installed major, such as '4.0' against a required 3.4, skips
						// the minor test entirely and returns.
						if(major == Convert.ToInt32(verData[0]))
						{
							if(minor > Convert.ToInt32(verData[1]))
							{
						   		throw new Exception("Minor version too low. Please Install at least Indigo " + major + "." + minor + ".");
							}
						}
						return;
					}
				}
			}

			// Reached when neither key exists or no key holds a version with at least two parts.
			throw new Exception( "No installation of Indigo found. Please make sure you have the latest version of Indigo Renderer installed." );
		}

		//------------------------------------------------
		/// '@returns member variables as a readable string.
		//------------------------------------------------
		public static string transformToString(Autodesk.Revit.DB.Transform t)
		{
			// Writes the origin and then the three basis vectors, each as a parenthesised
			// space-separated triple, using default double formatting.
			return "(" + t.Origin.X    + " " + t.Origin.Y    + " "  + t.Origin.Z + ") (" + 
						t.BasisX.X + " " + t.BasisX.Y + " "  + t.BasisX.Z + ") (" + 
						t.BasisY.X + " " + t.BasisY.Y + " "  + t.BasisY.Z + ") (" + 
						t.BasisZ.X + " " + t.BasisZ.Y + " "  + t.BasisZ.Z + ")"; 
		}
		
		//-------------------------------------------------
		/// '@returns member variables as a readable string
		//-------------------------------------------------
		public static string locationPointToString(Autodesk.Revit.DB.LocationPoint l)
		{
			return "(" + l.Point.X + " " + l.Point.Y + " " + l.Point.Z + ") (" + l.Rotation + ")";
			
		}

		///--------------------------------------------------------------
		/// Get all 3DView elements from the document.
		/// '@param The revit document that owns the 3d views.
		/// '@returns A set of View3Ds for this document.
		///--------------------------------------------------------------
		public static Autodesk.Revit.DB.ViewSet GetAllViewsRenderableViews(Autodesk.Revit.DB.Document doc)
		{
			// Returns an empty set when the document has no 3D views.
			ViewSet vs = new ViewSet();
			FilteredElementCollector    fec = new FilteredElementCollector( doc );
			FilteredElementIterator     fit  = fec.OfClass( typeof( View3D ) ).GetElementIterator();

			while(fit.MoveNext())
			{
				View3D v = fit.Current as View3D;
				// Templates are skipped, so only actual 3D views end up in the set.
				if(v != null && v.IsTemplate == false)
				{
					vs.Insert(v);
				}
			}
			
			return vs;
		}

		//--------------------------------------------------------------
		/// '@param cat       The category to compare to bcat
		/// '@param bcat      The builtin category derived from RevitAPI.dll
		/// '@returns         True if cat == bcat
		//--------------------------------------------------------------
		public static bool IsCategoryOfBuiltInType(Category cat, BuiltInCategory bcat)
		{
			if(cat == null)
			{
				return false;
			}
			
			// A built-in category is matched by comparing the category's element id number with
			// the integer value of the BuiltInCategory enum.
			int cat_id = cat.Id.IntegerValue;
			if(cat_id == (int)bcat)
			{
				return true;
			}

			return false;
		}

		//-----------------------------------------------------------------------------
		/// '@brief Show a message box containing all parameters contained in psi.
		/// '@param psit The ParameterSetIterator to print out into a messagebox.
		//-----------------------------------------------------------------------------
		public static void showAllParameters( ParameterSetIterator psit )
		{
			// Parameters without a definition are listed by id only; a null from AsString adds
			// nothing to the concatenated text.
			string output = "";
			while ( psit.MoveNext() )
			{
				Parameter p = psit.Current as Parameter;
				if( p.Definition != null )
				{
					output = output + p.Definition.Name + ":\n";
				}
				output = output + "Id: " + p.Id + "\n";
				output = output + "Storage Type: " + p.StorageType.ToString() + "\n";
				output = output + p.AsString() + "\n";
		}
			System.Windows.Forms.MessageBox.Show(output);
		}

		//-----------------------------------------------------------------------------
		/// '@brief Show a message box containing all parameters of an element.
		/// '@param e The element whose parameters are shown in a messagebox.
		//-----------------------------------------------------------------------------
		public static void showAllParametersInElement( Element e)
		{
			if(e == null)
			{
				return;
			}

			// Produces the same text as showAllParameters, built from the element's own parameter
			// set.
			ParameterSetIterator psit = e.Parameters.ForwardIterator();
			string output = "";
			while ( psit.MoveNext() )
			{
				Parameter p = psit.Current as Parameter;
				if( p.Definition != null )
				{
					output = output + p.Definition.Name + ":\n";
				}
				output = output + "Id: " + p.Id + "\n";
				output = output + "Storage Type: " + p.StorageType.ToString() + "\n";
				output = output + p.AsString() + "\n";
			}
			System.Windows.Forms.MessageBox.Show(output);
		}

		//-----------------------------------------------------------------------------
		/// '@brief Write all parameters of an element to a text writer.
		/// '@param e The element whose parameters are written.
		/// '@param tw The text writer to write to.
		//-----------------------------------------------------------------------------
		public static void PrintAllParametersInElement(Element e, TextWriter tw)
		{
			if(tw == null || e == null)
			{
				return;
			}
			// Each parameter block holds the name when defined, the id, the storage type and the
			// string value, followed by a blank line.
			tw.WriteLine("Parameters for Element '" + e.Name + "' of Type '" + e.GetType().Name + "'");
			tw.WriteLine("=============================================================");
			tw.WriteLine();

			ParameterSetIterator psit = e.Parameters.ForwardIterator();
			while ( psit.MoveNext() )
			{
				Parameter p = psit.Current as Parameter;
				if( p.Definition != null )
				{
					tw.WriteLine(p.Definition.Name + ":");
				}
				tw.WriteLine("Id: " + p.Id);
				tw.WriteLine("Storage Type: " + p.StorageType.ToString());
				tw.WriteLine(p.AsString());
				tw.WriteLine();
			}
		}

		//-----------------------------------------------------------------------------
		/// '@brief Write all parameters of a family manager to a text writer.
		/// '@param e The family manager whose parameters are written.
		/// '@param tw The text writer to write to.
		//-----------------------------------------------------------------------------
		public static void PrintAllParametersInFamilyManager(FamilyManager e, TextWriter tw)
		{
			if(tw == null || e == null)
			{
				return;
			}
			tw.WriteLine("Parameters for Family Manager");
			tw.WriteLine("=============================================================");
			tw.WriteLine();

			// Family parameters are written without a value line: only name, id and storage type.
			FamilyParameterSetIterator psit = e.Parameters.ForwardIterator();
			while ( psit.MoveNext() )
			{
				FamilyParameter p = psit.Current as FamilyParameter;
				if( p.Definition != null )
				{
					tw.WriteLine(p.Definition.Name + ":");
				}
				tw.WriteLine("Id: " + p.Id);
				tw.WriteLine("Storage Type: " + p.StorageType.ToString());
				tw.WriteLine();
			}
		}

		public static bool HasParameter(Element e, BuiltInParameter paramId)
		{
			if(e == null)
				return false;

			// Checks presence only, so a parameter that exists but has no value still counts.
			Parameter p = e.get_Parameter(paramId);
			if(p != null)
				return true;
			return false;
		}


		//-----------------------------------------------------------------------------
		/// '@brief Set a parameter that is common in all documents in their 'project info'
		/// '@param paramName The parameter .
		//-----------------------------------------------------------------------------
		public static bool setPerDocParameter(string paramName, string value, ExternalCommandData command, ref String message)
		{
			Autodesk.Revit.ApplicationServices.Application app = command.Application.Application;
			Autodesk.Revit.DB.Document doc = command.Application.ActiveUIDocument.Document;

			// Only project documents have project information, so family documents are refused
			// with a message.
			if (doc.IsFamilyDocument)
			{
				message = "This command can only be used in a project, not in a family file.";
				return false;
			}

			// The next three steps must run in this order: the file, then the 'RevigoParameters'
			// group, then a text definition with the given name, each created if absent; any null
			// result stops with a message.
			DefinitionFile file = GetSharedParamsFile(app);
			if (file == null)
			{
				message = "Error getting the shared params file.";
				return false;
			}

			DefinitionGroup group = GetOrCreateSharedParamsGroup(file, "RevigoParameters");
			if (group == null)
			{
				message = "Error getting the shared params group.";
				return false;
			}

			// visible is false, so the definition is created as a hidden parameter.
			Definition definition = GetOrCreateSharedParamsDefinition(group, ParameterType.Text, paramName, false);

			if (definition == null)
			{
				message = "Error creating invisible per-doc parameter.";
				return false;
			}

			Autodesk.Revit.DB.Binding binding;
			try
			{
				binding = null;
				// An existing binding is reused; otherwise an instance binding to the Project
				// Information category is created and inserted, so repeated calls do not bind
				// twice.
				if(doc.ParameterBindings.Contains(definition)) 
					binding = doc.ParameterBindings[definition];

				if (binding == null)
				{
					Autodesk.Revit.DB.CategorySet catSetAll = app.Create.NewCategorySet();
					catSetAll.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));
					binding = app.Create.NewInstanceBinding(catSetAll);
					doc.ParameterBindings.Insert(definition, binding);
				}
			}
			catch(System.Exception ex)
			{
				message = "Error binding shared parameter: " + ex.Message;
				return false;
			}

			// Set the parameter into the ProjectInformation in this project.
			Element projectInfo = doc.ProjectInformation;
			if(projectInfo == null) 
			{ 
				message = "No project info elem found. Aborting command..."; 
				return false; 
			}
			
			// Looks the parameter up by name on the project-information element; the value is
			// written only when that lookup succeeds, and true is returned either way.
			Parameter p = projectInfo.get_Parameter( paramName );
			if(p != null)
			{
				p.Set(value);
			}
				
			return true;
		}

		//-----------------------------------------------------------------------------
		/// '@brief Get a parameter that is common in all documents in their 'project info'
		/// '@returns An empty string if this parameter is not set, OR if the command fails.
		//-----------------------------------------------------------------------------
		public static string getPerDocParameter(string paramName, ExternalCommandData command, ref String message)
		{
			Autodesk.Revit.ApplicationServices.Application app = command.Application.Application;
			Autodesk.Revit.DB.Document doc = command.Application.ActiveUIDocument.Document;

			if (doc.IsFamilyDocument)
			{
				message = "This command can only be used in a project, not in a family file.";
				return "";
			}

			// Get the parameter from the ProjectInformation in this project.
			Element projectInfo = doc.ProjectInformation;
			if(projectInfo == null) 
			{ 
				message = "No project info elem found. Aborting command..."; 
				return "";
			}
			
			try
			{
				Parameter p = projectInfo.get_Parameter( paramName );
				// A missing parameter leaves p null, and the resulting exception is caught below
				// like the no-value case, so both return an empty string with message set.
				if(!p.HasValue)
				{
					throw new System.Exception("Parameter has no value");
				}
			
				string ret = p.AsString();
				return ret;
			}
			catch(Exception ex)
			{
				message = "Failed: " + ex.Message;
				return "";
			}
		}

		public static string RealString(double a)
		{
			// Gives up to two decimals with trailing zeros dropped, so 3.14159 gives '3.14' and
			// 2.0 gives '2'; the decimal separator follows the current culture.
			return a.ToString("0.##");
		}
		public static string PointString(XYZ p)
		{
			// Example: (1, 2.5, 0.333) gives '(1,2.5,0.33)'.
			return "(" + RealString(p.X) + "," + RealString(p.Y) + "," + RealString(p.Z) + ")";
		}

		public static string ElementDescription(Element e)
		{
			// Uses the category name when there is one and otherwise the .NET type name; a wall
			// element named 'Basic' gives "Walls 'Basic'".
			string desc = null==e.Category ? e.GetType().Name : e.Category.Name;

			if(e.Name != null)
				desc += " '" + e.Name + "'";

			return desc;
		}

		public static void InfoMsg(string msg)
		{
			Debug.WriteLine(msg);
      		MessageBox.Show( msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
		}
		public static void ErrorMessage(string error, string title)
		{
			// Default title to name of plugin
			if (title == "")
			{
				title = Caption;
			}

			MessageBox.Show(error + "\n\nIf this problem persists, please contact support@vendor.example for assistance."
						, title, 
						MessageBoxButtons.OK,
						MessageBoxIcon.Error );
		}
		public static bool QuestionMsg(string msg)
		{
			Debug.WriteLine(msg);
	  		// True only when the user picks Yes.
	  		bool ret = (DialogResult.Yes 
				== MessageBox.Show( msg, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question));
			Debug.WriteLine(ret ? "Yes" : "No");

			return ret;
		}
		public static DialogResult QuestionCancelMsg(string msg)
		{
			Debug.WriteLine(msg);
	  		DialogResult r = MessageBox.Show( msg, Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			// Logs which button closed the dialog, then hands the raw result back so the caller
			// can tell Yes, No and Cancel apart.
			Debug.WriteLine(r.ToString());

			return r;
		}

		public static XYZ Midpoint(XYZ p, XYZ q)
		{
			// Example: p = (0,0,0) and q = (2,4,6) give (1,2,3).
			return p + 0.5 * (q - p);
		}

		/// <summary>
		/// Return the shared params file for the provided application.
		/// </summary>
		public static DefinitionFile GetSharedParamsFile(Autodesk.Revit.ApplicationServices.Application app)
		{
			string sharedParamsFileName;
			try
			{
				// Reading the filename can throw; that is reported and null is returned, so
				// setPerDocParameter stops with its own message.
				sharedParamsFileName = app.SharedParametersFilename;
			}
			catch(Exception e)
			{
				ErrorMessage("No shared params file set:" + e.Message, "");
				return null;
			}

			// With no usable file configured, an empty file is created at the fixed path,
			// truncating any file already there, and Revit is pointed at it before opening.
			if(sharedParamsFileName.Length == 0 || false == System.IO.File.Exists(sharedParamsFileName))
			{
				string tmpFileName = RevigoConstants.Shared_Param_File_Path;
				
				// Create the file
				System.IO.StreamWriter tmpFileStream = new System.IO.StreamWriter( tmpFileName );
				tmpFileStream.Close();		
			
				// Do this FIRST then give it a file name.
				app.SharedParametersFilename = tmpFileName;
				sharedParamsFileName = app.SharedParametersFilename;
			}
			
			try
			{
				// Open failures are reported in a message box and turned into null instead of
				// being thrown.
				return app.OpenSharedParameterFile();
			}
			catch(Exception e)
			{
				ErrorMessage("Cannnot open shared params file:" + e.Message, "");
				return null;
			}
		}

		/// <summary>
		/// Get the group from the provided file with the provided name.
		/// If the group does not exist, it will be created.
		/// </summary>
		public static DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName)
		{
			// Indexing by name gives null for a missing group, which triggers creation; a failed
			// creation also yields null.
			DefinitionGroup group = sharedParametersFile.Groups[groupName];
			if (group == null)
			{
				try
				{
					group = sharedParametersFile.Groups.Create(groupName);
				}
				catch (Exception)
				{
					group = null;
				}
			}
			return group;
		}

		/// <summary>
		/// Get the shared parameter definition for the given name within the provided group.
		/// If the definition does not exist, it will be created.
		/// </summary>
		public static Definition GetOrCreateSharedParamsDefinition(DefinitionGroup defGroup, 
				ParameterType defType, 
				string defName, 
				bool visible)
		{
			Definition definition = defGroup.Definitions[defName];
			if (definition == null)
			{
				try
				{
					// A new definition takes the requested type and visibility; an existing one is
					// returned as found, even if its type differs.
					definition = defGroup.Definitions.Create(defName, defType, visible);
				}
				catch (Exception)
				{
					definition = null;
				}
			}

			return definition;
		}

		// Get the Shared parameter GUID for the given group and definition name.
		public static System.Guid SharedParamGUID(Autodesk.Revit.ApplicationServices.Application app, string defGroup, string defName)
		{
			// Guid.Empty is the result when the file, group or definition cannot be found or the
			// definition is not external, because every exception is swallowed.
			System.Guid guid = System.Guid.Empty;
			try
			{
				DefinitionFile file = app.OpenSharedParameterFile();

				DefinitionGroup group = file.Groups[defGroup];
				Definition definition = group.Definitions[defName];
				ExternalDefinition exdef = definition as ExternalDefinition;
				
				guid = exdef.GUID;
			}
			catch(System.Exception)
			{
			}
			return guid;
		}

		//-------------------------------------------------
		// Get the 'UV' aspect ratio of a 3D view.
		//-------------------------------------------------
		internal static double GetAspectRatioForView(View3D v)
		{
			BoundingBoxUV bb = v.Outline;
			// Width over height of the view outline; a zero height gives an infinite ratio, and
			// the derived height below then becomes 0.
			double vuWidth = bb.Max.U - bb.Min.U;
			double vuHeight= bb.Max.V - bb.Min.V;
			double vuRatio = vuWidth / vuHeight;
			 
			return vuRatio;		
		}

		//-------------------------------------------------
		// Get the Screen Resolution for this view.
		//-------------------------------------------------
		internal static UV GetSceenResolutionForView(View3D v)
		{
			BoundingBoxUV bb = v.Outline;

			double viewAspect = GetAspectRatioForView(v);

			// Fix the width at 1024 and derive the height from the aspect ratio.
			double sx;
			double sy;
			// Example: an outline twice as wide as it is tall gives ratio 2 and a resolution of
			// 1024 by 512.
			sx = 1024;
			sy = sx / viewAspect;
			return new UV(sx, sy);
		}

		//-------------------------------------------------
		// Get the angle from project north to true north.
		//-------------------------------------------------
		internal static double GetAngleFromProjectNorthToTrueNorth(Autodesk.Revit.DB.Document document)
		{
			ProjectLocation pl = document.ActiveProjectLocation;
			

			if(pl != null)
			{
				XYZ inputPoint = new XYZ(0,0,0);
				// The position is evaluated at the project origin, and pos.Angle is returned as
				// Revit reports it.
				ProjectPosition pos = pl.get_ProjectPosition(inputPoint);

				return pos.Angle;
			}
			// Documents without an active project location report no rotation.
			return 0;
		}
		
		//------------------------------------------------------
		// Make the file name valid
		//------------------------------------------------------
		internal static string MakeValidFileName(string fn)
		{
			// Each invalid character becomes '_' and then the original string's hash is appended,
			// so 'a/b' and 'a:b' both clean to 'a_b' but get different suffixes unless their
			// hashes collide.
			char[] invalidStuff = System.IO.Path.GetInvalidFileNameChars();
			string cleanName = fn;
			foreach (char c in invalidStuff)
				cleanName = cleanName.Replace( c.ToString(), "_" );

			return cleanName + "_" + fn.GetHashCode();
		}
	}
}
