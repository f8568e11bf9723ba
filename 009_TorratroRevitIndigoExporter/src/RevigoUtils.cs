/*
 * Static helpers shared by the exporter: message boxes, registry lookups for install folders and
 * the renderer version, listing and sizing of 3D views, parameter dumps for debugging, and storage
 * of text values in shared parameters. setPerDocParameter and getPerDocParameter form a pair. The
 * setter gets or creates the shared-parameter file, group, definition and instance binding, then
 * writes the value through the project-information element, and the getter reads the same
 * parameter back by name. The registry helpers throw plain Exceptions when a folder or version is
 * missing.
 */
namespace Torratro.Revit.IndigoExporter
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.IO;
	using Autodesk.Revit;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.DB;
	using Forms = System.Windows.Forms;
	using Microsoft.Win32;

	/// <summary>
	/// Various helper functions
	/// </summary>
	static class RevigoUtils
	{
        #region Public Constants
        public const string Caption = "Indigo for Revit";
        #endregion

        #region Handle UI Events
		/// <summary>
		/// Allow the user interface to respond to interactions like
		/// clicking the Cancel button during export.
		/// </summary>
		internal static void HandleUIEvents()
		{
			// Processes pending window messages so that clicks such as Cancel are handled in the
			// middle of a long loop.
			System.Windows.Forms.Application.DoEvents();
		}
        #endregion

        #region Removing trailing slash

        /// <summary>
        /// Removes every trailing backslash, so "C:\out\\" becomes "C:\out". An empty string is
        /// returned unchanged because EndsWith is false for it.
        /// </summary>
        public static string RemoveTrailingSlashFromPath(string path)
        {
            string p = path;
            while (p.EndsWith("\\") && p.Length > 0)
            {
                p = p.Substring(0, p.Length - 1);
            }

            return p;
        }

        #endregion

        public static string GetRevigoFilesPath()
        {
            // Relies on GetRevigoPath's result already ending in a backslash.
            return GetRevigoPath() + "RevigoFiles\\";
        }

        public static string GetRevigoPath()
        {
            // Reads InstallDirectory under the current user's hive; a missing key or value leaves
            // the path empty.
            RegistryKey revigoRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Torratro Technologies\Revigo");
            string installDir = "";
            if (revigoRegKey != null)
            {
                installDir = revigoRegKey.GetValue("InstallDirectory", "").ToString();
                revigoRegKey.Close();
            }

            // A backslash is appended to the value; a missing value, which leaves a lone backslash,
            // is refused.
            installDir += "\\";

            if (installDir == "\\" || !Directory.Exists(installDir))
                throw new Exception("The Revigo installation directory was not found.");

            return installDir;
        }

        public static string GetIndigoPath()
        {
            // Unlike GetRevigoPath, no separator is appended and the value is returned exactly as
            // stored. An empty value fails the Directory.Exists check.
            RegistryKey revigoRegKey = Registry.CurrentUser.OpenSubKey(@"Software\TaltaRo\Indigo Renderer");
            string installDir = "";
            if (revigoRegKey != null)
            {
                installDir = revigoRegKey.GetValue("InstallDirectory", "").ToString();
                revigoRegKey.Close();
            }

            if (!Directory.Exists(installDir))
                throw new Exception("The Indigo installation directory was not found.");

            return installDir;
        }

        /// <summary>
        /// Splits the stored version on dots and compares it numerically. For installed 3.2.1,
        /// requiring 3.4 throws the minor-version error, while requiring 2.9 passes because major 2
        /// &lt; 3 skips the minor test. A part that is not numeric makes Convert.ToInt32 throw.
        /// </summary>
        public static void CheckIndigoVersion(int major, int minor)
        {
            RegistryKey revigoRegKey = Registry.CurrentUser.OpenSubKey(@"Software\TaltaRo\Indigo Renderer");
            string installedVersion = "";
            if (revigoRegKey != null)
            {
                installedVersion = revigoRegKey.GetValue("InstalledVersion", "").ToString();
            }
            else
            {
                throw new Exception("No installation of Indigo found. Plaese make sure you have the latest version of Indigo installed.");
            }

            string[] v = installedVersion.Split('.');
            if(v.Length < 2)
                throw new Exception("Cannot figure out the version of Indigo.");
            if(major > Convert.ToInt32(v[0]))
                throw new Exception("Major version too low. Please Install at least Indigo " + major + "." + minor + ".");
            if(major == Convert.ToInt32(v[0]) && minor > Convert.ToInt32(v[1]))
                throw new Exception("Minor version too low. Please Install at least Indigo " + major + "." + minor + ".");

        }

        public static string transformToString(Transform t)
        {
            // Writes the origin and then the X, Y and Z basis vectors, each in its own
            // parentheses, with values as Revit gives them.
            return "(" + t.Origin.X + " " + t.Origin.Y + " " + t.Origin.Z + ") (" 
                + t.BasisX.X + " " + t.BasisX.Y + " " + t.BasisX.Z + ") (" 
                + t.BasisY.X + " " + t.BasisY.Y + " " + t.BasisY.Z + ") (" 
                + t.BasisZ.X + " " + t.BasisZ.Y + " " + t.BasisZ.Z + ")"; 
        }

        public static string locationPointToString(LocationPoint l)
        {
            return "(" + l.Point.X + " " + l.Point.Y + " " + l.Point.Z + ") (" 
                + l.Rotation + ")";
        }


        /// <summary>
        /// Returns every View3D in the document except view templates.
        /// </summary>
        public static ViewSet GetAllViewsRenderableViews(Document doc)
        {
            ViewSet views = new ViewSet();
            FilteredElementCollector viewCollector = new FilteredElementCollector(doc);
            ICollection<Element> viewElementCollector = viewCollector.OfClass(typeof(View3D)).ToElements();

            foreach (View3D view in viewElementCollector)
            {
                if (view.IsTemplate == false)
                {
                    views.Insert(view);
                }
            }
            return views;
        }

        
        /// <summary>
        /// Compares the category's integer id with the built-in enum value; a null category gives
        /// false.
        /// </summary>
        public static bool IsCategoryOfBuiltInType(Category cat, BuiltInCategory bcat)
        {
            if(cat == null) return false;
            int catId = cat.Id.IntegerValue;
            if(catId == (int)bcat)
                return true;
            return false;
        }
        #region Debug Helper Functions

        /// <summary>
        /// Builds all parameters into one string, showing the name when a definition exists plus
        /// the id, storage type and string value, and displays it in a single message box.
        /// </summary>
        public static void showAllParameters(ParameterSetIterator psit)
        {
            //Parameter Print
            string str = "";
            while (psit.MoveNext())
            {
                Parameter p = (Parameter)psit.Current;
                if (p.Definition != null)
                {
                    str += p.Definition.Name + ":\n";
                }
                str += "Id: " + p.Id + "\n";
                str += "Storage Type: " + p.StorageType.ToString() + "\n";
                str += p.AsString() + "\n";
            }
            MessageBox.Show(str);
        }

        public static void showAllParametersInElement(Element e)
        {
            if (e == null) return;
            ParameterSetIterator psit = e.Parameters.ForwardIterator();
            //Parameter Print
            string str = "";
            while (psit.MoveNext())
            {
                Parameter p = (Parameter)psit.Current;
                if (p.Definition != null)
                {
                    str += p.Definition.Name + ":\n";
                }
                str += "Id: " + p.Id + "\n";
                str += "Storage Type: " + p.StorageType.ToString() + "\n";
                str += p.AsString() + "\n";
            }
            MessageBox.Show(str);
        }

        /// <summary>
        /// Writes the same per-parameter lines as showAllParametersInElement to a writer, with a
        /// blank line after each; it does nothing if either argument is null.
        /// </summary>
        public static void PrintAllParametersInElement(Element e, TextWriter tw)
        {
            if (tw == null || e == null) return;
            tw.WriteLine("Parameters for Element '" + e.Name + "' of Type '" + e.GetType().Name + "'");
            tw.WriteLine("=============================================================");
            tw.WriteLine();
            ParameterSetIterator psit = e.Parameters.ForwardIterator();
            //Parameter Print
            while (psit.MoveNext())
            {
                Parameter p = (Parameter)psit.Current;
                if (p.Definition != null)
                {
                    tw.WriteLine(p.Definition.Name + ":");
                }
                tw.WriteLine("Id: " + p.Id);
                tw.WriteLine("Storage Type: " + p.StorageType.ToString());
                tw.WriteLine(p.AsString());
                tw.WriteLine();
            }
        }
		

		/// <summary>
		/// Family parameters are listed without a value line.
		/// </summary>
		public static void PrintAllParametersInFamilyManager(FamilyManager e, TextWriter tw)
        {
            if (tw == null || e == null) return;
            tw.WriteLine("Parameters for Family Manager");
            tw.WriteLine("=============================================================");
            tw.WriteLine();
            FamilyParameterSetIterator psit = e.Parameters.ForwardIterator();
            //Parameter Print
            while (psit.MoveNext())
            {
                FamilyParameter p = (FamilyParameter)psit.Current;
                if (p.Definition != null)
                {
                    tw.WriteLine(p.Definition.Name + ":");
                }
                tw.WriteLine("Id: " + p.Id);
                tw.WriteLine("Storage Type: " + p.StorageType.ToString());
                tw.WriteLine();
            }
        }
		
        #endregion
		
		
        #region Custom Element Params
        /// <summary>
        /// Returns true when the element exposes the given built-in parameter, and false for a null
        /// element.
        /// </summary>
        public static bool HasParameter(Element e, BuiltInParameter paramId)
        {
            if (e == null) return false;
            Parameter p = e.get_Parameter(paramId);
            if (p != null) { return true; }
            return false;
        }

        /// <summary>
        /// Steps in order: reject family documents, get the shared-parameter file, get or create
        /// the group and a hidden text definition, bind it, then set the value on the
        /// project-information element. Each failure puts a reason in message and returns false. If
        /// the bound parameter is not found on that element, the method returns true without
        /// writing.
        /// </summary>
        public static bool setPerDocParameter(string paramName, string value, ExternalCommandData command, ref string message)
        {
            Autodesk.Revit.ApplicationServices.Application application = command.Application.Application;
            Document doc = command.Application.ActiveUIDocument.Document;
            if (doc.IsFamilyDocument)
            {
                message = "This command can only be used in a project, not in a family file.";
                return false;
            }

            DefinitionFile sharedParametersFile = GetSharedParamsFile(application);
            if (sharedParametersFile == null)
            {
                message = "Error getting the shared params file.";
                return false;
            }
            // This literal group name is the same as RevigoConstants.ParamGroupName.
            DefinitionGroup sharedParamsGroup = GetOrCreateSharedParamsGroup(sharedParametersFile, "RevigoParameters");
            if (sharedParamsGroup == null)
            {
                message = "Error getting the shared params group.";
                return false;
            }
            Definition paramDef = GetOrCreateSharedParamsDefinition(sharedParamsGroup, ParameterType.Text, paramName, false);
            if (paramDef == null)
            {
                message = "Error creating invisible per-doc parameter.";
                return false;
            }
            try
            {
                Autodesk.Revit.DB.Binding binding = null;
                if (doc.ParameterBindings.Contains(paramDef))
                    binding = doc.ParameterBindings[paramDef];
                // A binding is created only when the definition is not bound yet. Its category set
                // holds only project information, so the parameter appears on that single element.
                if (binding == null)
                {
                    CategorySet entireSite = application.Create.NewCategorySet();
                    entireSite.Insert(doc.Settings.Categories[BuiltInCategory.OST_ProjectInformation]);
                    binding = application.Create.NewInstanceBinding(entireSite);
                    doc.ParameterBindings.Insert(paramDef, binding);
                }
            }
            catch (Exception ex)
            {
                message = "Error binding shared parameter: " + ex.Message;
                return false;
            }
            Element projInfo = GetProjectInfoElem(application, doc);
            if (projInfo == null) { message = "No project info elem found. Aborting command..."; return false; }
            Parameter projParam = projInfo.get_Parameter(paramName);
            if (projParam != null)
            {
                projParam.Set(value);
            }
            return true;
        }

        /// <summary>
        /// Returns "" on any failure, with the reason in message. A parameter that does not exist
        /// gives a null Parameter, and the resulting exception is caught and reported as "Failed:
        /// ...".
        /// </summary>
        public static string getPerDocParameter(string paramName, ExternalCommandData command, ref string message)
        {
            Autodesk.Revit.ApplicationServices.Application application = command.Application.Application;
            Document doc = command.Application.ActiveUIDocument.Document;
            if (doc.IsFamilyDocument)
            {
                message = "This command can only be used in a project, not in a family file.";
                return "";
            }
            Element projInfo = GetProjectInfoElem(application, doc);
            if (projInfo == null) { message = "No project info elem found. Aborting command..."; return ""; }
            string param = "";
            try
            {
                Parameter projParam = projInfo.get_Parameter(paramName);
                param = projParam.AsString();
            }
            catch (Exception ex)
            {
                message = "Failed: " + ex.Message;
                return "";
            }
            return param;
        }
        #endregion Custom Element Params
		
        #region Util Functions
        /// <summary>
        /// Formats a real number as a string
        /// </summary>
        public static string RealString(double a)
        {
            // Keeps at most two decimals and drops trailing zeros: 3.14159 gives "3.14" and 2.0
            // gives "2".
            return a.ToString("0.##");
        }

        public static string PointString(XYZ p)
        {
            // For example (1, 2.5, 3) becomes "(1,2.5,3)".
            return String.Format("({0},{1},{2})", RealString(p.X), RealString(p.Y), RealString(p.Z));
        }

        public static string ElementDescription(Element e)
        {
            // Uses the category name, or the runtime type name when there is no category, then
            // adds the element name in quotes when it is not null.
            string desc = (null == e.Category) ? e.GetType().Name : e.Category.Name;
            if (null != e.Name) { desc += " '" + e.Name + "'"; }
            return desc;
        }

        #endregion

        #region Messages and Dialogs

        public static void InfoMsg(string msg)
        {
            System.Diagnostics.Debug.WriteLine(msg);
            MessageBox.Show(msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ErrorMessage(string error, string title)
        {
            // An empty title falls back to Caption, and a support-contact line is appended to the
            // error text.
            if (title == "") { title = Caption; }
            MessageBox.Show(error + "\n\nIf this problem persists, please contact support@vendor.example for assistance.", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static bool QuestionMsg(string msg)
        {
            System.Diagnostics.Debug.WriteLine(msg);
            // Returns true only when the user answers Yes.
            bool result = DialogResult.Yes == MessageBox.Show(msg, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            System.Diagnostics.Debug.WriteLine(result ? "Yes" : "No");
            return result;
        }

        public static DialogResult QuestionCancelMsg(string msg)
        {
            System.Diagnostics.Debug.WriteLine(msg);
            DialogResult result = MessageBox.Show(msg, Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            System.Diagnostics.Debug.WriteLine(result.ToString());
            return result;
        }

        #endregion

        #region Math and Geometry

        public static XYZ Midpoint(XYZ p, XYZ q)
        {
            // For example, (0,0,0) and (2,4,6) give (1,2,3).
            return p + 0.5 * (q - p);
        }

        #endregion

        #region Shared Parameters Helper Functions

        /// <summary>
        /// Each shared element parameter must be bound to a project information element, a similar API limitation
        /// </summary>
        public static Element GetProjectInfoElem(Autodesk.Revit.ApplicationServices.Application app, Document doc)
        {
            // This command can only be used in a project.
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Takes the first project-information element found. The single-element checks are
            // Debug asserts, so they run only in debug builds.
            ICollection<Element> elements = collector.OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements();
            System.Collections.Generic.IEnumerator<Element> enumerator = elements.GetEnumerator();
            // should only be one single project info element
            enumerator.MoveNext();
            Element element = enumerator.Current;
            System.Diagnostics.Debug.Assert(null != element, "expected valid project information element");
            System.Diagnostics.Debug.Assert(!enumerator.MoveNext(), "expected one single element to be returned");
            return element;
        }
        

        /// <summary>
        /// Util function to get Shared Params File
        /// </summary>
        public static DefinitionFile GetSharedParamsFile(Autodesk.Revit.ApplicationServices.Application app)
        {
            string sharedParamPath;
            try
            {
                // Reading the file name can throw; that case shows an error box and returns null.
                sharedParamPath = app.SharedParametersFilename;
            }
            catch (Exception ex)
            {
                RevigoUtils.ErrorMessage("No shared params file set:" + ex.Message, "");
                return null;
            }
            // If no shared-parameter file is set or the file is missing, an empty SharedParams.txt
            // is created in TEMP and made the application's shared-parameter file.
            if (sharedParamPath.Length == 0 || !System.IO.File.Exists(sharedParamPath))
            {
                // no shared params file is set - we have to set one
                string tempPath = RevigoConstants.Shared_Param_File_Path;
                System.IO.StreamWriter sw = new System.IO.StreamWriter(tempPath);
                sw.Close();
                app.SharedParametersFilename = tempPath;
                sharedParamPath = app.SharedParametersFilename;
            }
            try
            {
                return app.OpenSharedParameterFile();
            }
            catch (Exception ex)
            {
                RevigoUtils.ErrorMessage("Cannnot open shared params file:" + ex.Message, "");
            }
            return null;
        }

        /// <summary>
        /// Util function to get a shared params group - if not existing yet we create it
        /// </summary>
        public static DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName)
        {
            // Looks the group up by name and creates it if it is absent. A failed create is
            // swallowed and returns null, which the caller checks.
            DefinitionGroup myGroup = sharedParametersFile.Groups[groupName];
            if (myGroup == null)
            {
                try
                {
                    myGroup = sharedParametersFile.Groups.Create(groupName);
                }
                catch (Exception ex)
                {
                    myGroup = null;
                }
            }
            return myGroup;
        }

        /// <summary>
        /// Util function to get a shared params definition - if not existing yet we create it
        /// </summary>
        public static Definition GetOrCreateSharedParamsDefinition(DefinitionGroup defGroup, ParameterType defType, string defName, bool visible)
        {
            // Same get-or-create pattern as the group lookup: a failed create returns null instead
            // of throwing.
            Definition myDefinition = defGroup.Definitions[defName];
            if (myDefinition == null)
            {
                try
                {
                    myDefinition = defGroup.Definitions.Create(defName, defType, visible);
                }
                catch (Exception ex)
                {
                    myDefinition = null;
                }
            }
            return myDefinition;
        }

        /// <summary>
        /// Util function to get a param's guid
        /// </summary>
        public static Guid SharedParamGUID(Autodesk.Revit.ApplicationServices.Application app, string defGroup, string defName)
        {
            // Guid.Empty is returned on any failure, including a missing group or definition,
            // because the null dereference is caught.
            Guid guid = System.Guid.Empty;
            try
            {
                DefinitionFile sharedParamsFile = app.OpenSharedParameterFile();
                DefinitionGroup group = sharedParamsFile.Groups[defGroup];
                Definition param = group.Definitions[defName];
                ExternalDefinition extDef = param as ExternalDefinition;
                guid = extDef.GUID;
            }
            catch (Exception ex)
            {
            }
            return guid;
        }
        #endregion

        internal static double GetAspectRatioForView(View3D v)
        {
            // Width divided by height of the view outline; a 2.0 by 1.0 outline gives 2.
            BoundingBoxUV bbox = v.Outline;
            double w = bbox.Max.U - bbox.Min.U;
            double h = bbox.Max.V - bbox.Min.V;
            return w / h;
        }

        internal static UV GetSceenResolutionForView(View3D v)
        {
            BoundingBoxUV bbox = v.Outline;
            double aspectRatio = GetAspectRatioForView(v);

            // The width is fixed at 1024 and the height follows the aspect ratio without rounding:
            // aspect 2 gives 512, aspect 1.5 gives about 682.67.
            double x = 1024;
            double y = x / aspectRatio;

            return new UV(x, y);
        }

	}
}
