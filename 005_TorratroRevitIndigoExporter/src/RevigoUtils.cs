/*
 * Holds shared helpers for the plug-in. A lazily created debug log writer truncates its file under
 * the user's application-data folder. Registry lookups find the renderer's install folder and
 * check its version. Other helpers format geometry and parameters as text, show message boxes and
 * compute view sizes. Per-project settings are stored as a hidden text shared parameter bound to
 * the project information element: setPerDocParameter goes through shared parameter file, then
 * group, definition, binding and project information element, returning false with a message at
 * the first failure. getPerDocParameter only reads that element's parameter.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Torratro.Revit.IndigoExporter.NewExport;
using Microsoft.Win32;using Ionic.Zip;


namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// One log writer per process, created on the first read of Instance; the constructor calls
    /// clearLog, so the log file is opened and emptied at that moment.
    /// </summary>
    public class LogFileSingleton
    {
        private static LogFileSingleton instance;
        private StreamWriter tw;
        public StreamWriter TextWriter { get { return tw; } }

        private LogFileSingleton() { clearLog(); }

        ~LogFileSingleton()
        {
            // nothing to do
        }

        /// <summary>
        /// Closes any current writer, then reopens %APPDATA%\Indigo for Revit\revit_debug_log.txt
        /// with append set to false, which empties the file; the folder is created if it is
        /// missing. Code that kept the old TextWriter must read it again, because the previous
        /// writer is closed.
        /// </summary>
        public void clearLog()
        {
            if (tw != null)
            {
                tw.Close();
                tw = null;
            }
            String appdatalocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            String folder = appdatalocation + @"\Indigo for Revit";
            if (!System.IO.Directory.Exists(folder))
                System.IO.Directory.CreateDirectory(folder);
            tw = new System.IO.StreamWriter(folder + @"\revit_debug_log.txt", false);
            // Each write is flushed at once, so the file stays current without an explicit Flush
            // or Close.
            tw.AutoFlush = true;
        }
        
        public static LogFileSingleton Instance
        {
            get
            {
                if (instance == null)
                    instance = new LogFileSingleton();
                return instance;
            }
        }
    }


    static class RevigoUtils
    {
        /// <summary>
        /// Used as the title of the message boxes below, and by ErrorMessage when it is given an
        /// empty title.
        /// </summary>
        public const string Caption = "Indigo for Revit";


        internal static void HandleUIEvents()
        {
            // Processes pending window messages so that forms can repaint and respond while long
            // work runs on the UI thread.
            System.Windows.Forms.Application.DoEvents();
        }
        
        /// <summary>
        /// Strips every trailing backslash, so "C:\Temp\\" becomes "C:\Temp" and "\\" becomes "".
        /// An empty string is returned unchanged because EndsWith is false. Forward slashes are
        /// kept.
        /// </summary>
        public static string RemoveTrailingSlashFromPath(string path)
        {
            string ret = path;
            while (ret.EndsWith(@"\") && ret.Length > 0)
                ret = ret.Substring(0, ret.Length - 1);
            return ret;
        }

        /// <summary>
        /// A missing registry key or InstallDirectory value leaves the path as "", and
        /// Directory.Exists("") is false, so that case throws just like a value that names a folder
        /// that does not exist.
        /// </summary>
        /// <summary>The RevigoFiles folder of the install, ending in a backslash.</summary>
        public static string GetRevigoFilesPath()
        {
            return Torratro.Revit.IndigoExporter.Utils.DirectoryUtils.GetRevigoResourcesDirectory() + "\\";
        }

        public static string GetIndigoPath()
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\TaltaRo\Indigo Renderer");
            string indigoPath = "";
            if (registryKey != null)
                indigoPath = registryKey.GetValue("InstallDirectory", "").ToString();

            if (!Directory.Exists(indigoPath))
                throw new System.Exception("The Indigo installation directory was not found.");
            return indigoPath;
        }

        /// <summary>
        /// Throws unless the installed version is at least major.minor, comparing only the first
        /// two dot-separated parts. For example, installed "3.6.28" with required (3,4) passes
        /// because 4 &gt; 6 is false, while required (4,0) throws because 4 &gt; 3. A present key
        /// with no value gives "", which splits into one part and throws "Cannot figure out". A
        /// non-numeric part makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        public static void CheckIndigoVersion(int major, int minor)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(@"Software\TaltaRo\Indigo Renderer");
            string indigoVersion = "";
            if (registryKey != null)
                indigoVersion = registryKey.GetValue("InstalledVersion", "").ToString();
            else
                throw new System.Exception("No installation of Indigo found. Plaese make sure you have the latest version of Indigo installed.");

            string[] arr = indigoVersion.Split('.');
            if (arr.Length < 2)
                throw new System.Exception("Cannot figure out the version of Indigo.");

            if (major > Convert.ToInt32(arr[0]))
                throw new System.Exception("Major version too low. Please Install at least Indigo " + major + "." + minor + ".");
            // The minor number is compared only when the major numbers are equal, so installed
            // "4.0" satisfies a (3,9) requirement.
            if (major == Convert.ToInt32(arr[0]) && minor > Convert.ToInt32(arr[1]))
                throw new System.Exception("Minor version too low. Please Install at least Indigo " + major + "." + minor + ".");
        }

        /// <summary>
        /// Writes the origin and then the X, Y and Z basis vectors, each in parentheses with
        /// space-separated components at full double precision in the current culture.
        /// </summary>
        public static string transformToString(Transform t)
        {
            return "(" + 
                t.Origin.X + " " + t.Origin.Y + " " + t.Origin.Z + ") (" +
                t.BasisX.X + " " + t.BasisX.Y + " " + t.BasisX.Z + ") (" +
                t.BasisY.X + " " + t.BasisY.Y + " " + t.BasisY.Z + ") (" +
                t.BasisZ.X + " " + t.BasisZ.Y + " " + t.BasisZ.Z + ")";
        }

        public static string locationPointToString(LocationPoint l)
        {
            return "(" +
                l.Point.X + " " + l.Point.Y + " " + l.Point.Z + ") (" + 
                l.Rotation + ")";
        }


        /// <summary>
        /// The OfClass filter returns only View3D elements, so the foreach cast matches every item;
        /// view templates are left out.
        /// </summary>
        public static ViewSet GetAllViewsRenderableViews(Autodesk.Revit.DB.Document doc)
        {
            ViewSet viewSet = new ViewSet();

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ICollection<Autodesk.Revit.DB.Element> views = collector.OfClass(typeof(View3D)).ToElements();
            foreach (View3D v in views)
            {
                if (!v.IsTemplate)
                    viewSet.Insert(v);
            }
            return viewSet;
        }

        public static bool IsCategoryOfBuiltInType(Category cat, BuiltInCategory bcat)
        {
            if (null == cat)
            {
                return false;
            }

            // A built-in category's id equals the integer value of its BuiltInCategory member, so
            // comparing the integers identifies the category.
            int categoryId = cat.Id.IntegerValue;

            if ((int)bcat == categoryId)
                return true;

            return false;
        }

        /// <summary>
        /// Gathers every parameter into one string and shows it in a single message box. A
        /// parameter with no Definition gets no name line. AsString gives null for parameters that
        /// are not stored as strings, and these show as an empty line.
        /// </summary>
        public static void showAllParameters(ParameterSetIterator psit)
        {
            String text = "";
            while (psit.MoveNext())
            {
                Parameter p = psit.Current as Parameter;
                if (null != p.Definition)
                    text += p.Definition.Name + ":\n";
                text += "Id: " + p.Id + "\n";
                text += "Storage Type: " + p.StorageType.ToString() + "\n";
                text += p.AsString() + "\n";
            }
            MessageBox.Show(text);
        }

        public static void showAllParametersInElement(Element e)
        {
            if (e == null)
                return;
            ParameterSetIterator psit = e.Parameters.ForwardIterator();
            String text = "";
            while (psit.MoveNext())
            {
                Parameter p = psit.Current as Parameter;
                if (null != p.Definition)
                    text += p.Definition.Name + ":\n";
                text += "Id: " + p.Id + "\n";
                text += "Storage Type: " + p.StorageType.ToString() + "\n";
                text += p.AsString() + "\n";
            }
            MessageBox.Show(text);
        }

        /// <summary>
        /// Writes the same details as the message-box version to the given writer, under a header
        /// with the element's name and type; a null writer or element writes nothing.
        /// </summary>
        public static void PrintAllParametersInElement(Element e, TextWriter tw)
        {
            if (tw == null || e == null)
                return;
            tw.WriteLine("Parameters for Element '" + e.Name + "' of Type '" + e.GetType().Name + "'");
            tw.WriteLine("=============================================================");
            tw.WriteLine();
            ParameterSetIterator psit = e.Parameters.ForwardIterator();
            while (psit.MoveNext())
            {
                Parameter p = psit.Current as Parameter;
                if (null != p.Definition)
                    tw.WriteLine(p.Definition.Name + ":");
                tw.WriteLine("Id: " + p.Id);
                tw.WriteLine("Storage Type: " + p.StorageType.ToString());
                tw.WriteLine(p.AsString());
                tw.WriteLine();
            }
        }

        /// <summary>
        /// Lists the family manager's parameters without a value line, since only the name, id and
        /// storage type are written.
        /// </summary>
        public static void PrintAllParametersInFamilyManager(FamilyManager e, TextWriter tw)
        {
            if (tw == null || e == null)
                return;
            tw.WriteLine("Parameters for Family Manager");
            tw.WriteLine("=============================================================");
            tw.WriteLine();
            FamilyParameterSetIterator psit = e.Parameters.ForwardIterator();
            while (psit.MoveNext())
            {
                FamilyParameter p = psit.Current as FamilyParameter;
                if (null != p.Definition)
                    tw.WriteLine(p.Definition.Name + ":");
                tw.WriteLine("Id: " + p.Id);
                tw.WriteLine("Storage Type: " + p.StorageType.ToString());
                tw.WriteLine();
            }
        }

        public static bool HasParameter(Element e, BuiltInParameter paramId)
        {
            if (e == null)
                return false;
            Parameter p = e.get_Parameter(paramId);
            if (null != p)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Stores value in a text parameter named paramName in the "RevigoParameters" group,
        /// created invisible if needed, bound to the Project Information category and set on the
        /// project information element. ParameterBindings.Insert and Parameter.Set change the
        /// document, so Revit requires an open transaction while this runs. It also returns true
        /// when the element has no parameter of that name, in which case nothing is written.
        /// </summary>
        public static bool setPerDocParameter(string paramName, string value, ExternalCommandData command, ref string message)
        {
            Autodesk.Revit.ApplicationServices.Application app = command.Application.Application;
            Autodesk.Revit.DB.Document doc = command.Application.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                message = "This command can only be used in a project, not in a family file.";
                return false;
            }

            DefinitionFile sharedParamsFile = GetSharedParamsFile(app);
            if (null == sharedParamsFile)
            {
                message = "Error getting the shared params file.";
                return false;
            }
            DefinitionGroup dg = GetOrCreateSharedParamsGroup(sharedParamsFile, "RevigoParameters");
            if (null == dg)
            {
                message = "Error getting the shared params group.";
                return false;
            }
            Definition d = GetOrCreateSharedParamsDefinition(dg, ParameterType.Text, paramName, false);
            if (null == d)
            {
                message = "Error creating invisible per-doc parameter.";
                return false;
            }

            Autodesk.Revit.DB.Binding bind;
            try
            {
                bind = null;

                // An existing binding for the definition is reused, so a binding is inserted only
                // on first use in a document.
                if (doc.ParameterBindings.Contains(d))
                    bind = doc.ParameterBindings[d];

                if (null == bind)
                {
                    CategorySet catSet = app.Create.NewCategorySet();
                    // Binding to the Project Information category puts the parameter on the single
                    // project information element, which makes it a per-document value.
                    catSet.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));

                    bind = app.Create.NewInstanceBinding(catSet);

                    doc.ParameterBindings.Insert(d, bind);
                }
            }
            catch (System.Exception e)
            {
                message = "Error binding shared parameter: " + e.Message;
                return false;
            }
            Autodesk.Revit.DB.Element projInfoElem = GetProjectInfoElem(app, doc);
            if (null == projInfoElem)
            {
                message = "No project info elem found. Aborting command...";
                return false;
            }
            
            Parameter p = projInfoElem.get_Parameter(paramName);
            if (null != p)
            {
                p.Set(value);
            }

            return true;
        }

        /// <summary>
        /// Returns "" with a message for family documents, a missing project information element,
        /// or a failed read. A parameter that was never bound gives null from get_Parameter, so the
        /// read throws and is caught as "Failed: ...".
        /// </summary>
        public static string getPerDocParameter(string paramName, ExternalCommandData command, ref string message)
        {
            Autodesk.Revit.ApplicationServices.Application app = command.Application.Application;
            Autodesk.Revit.DB.Document doc = command.Application.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                message = "This command can only be used in a project, not in a family file.";
                return "";
            }

            Autodesk.Revit.DB.Element projInfoElem = GetProjectInfoElem(app, doc);
            if (null == projInfoElem)
            {
                message = "No project info elem found. Aborting command...";
                return "";
            }

            try
            {
                Parameter p = projInfoElem.get_Parameter(paramName);
                string v = p.AsString();
                return v;
            }
            catch (System.Exception e)
            {
                message = "Failed: " + e.Message;
                return "";
            }
        }

        public static string RealString(double a)
        {
            // Gives at most two decimals and drops trailing zeros: 1.256 becomes "1.26" and 2.0
            // becomes "2". The decimal separator comes from the current culture.
            return a.ToString("0.##"); //always output 0.## so it generates as one string
        }

        public static string PointString(XYZ p)
        {
            // Under the invariant culture set by the commands, XYZ(1, 2.5, 0) gives "(1,2.5,0)".
            return String.Format("({0},{1},{2})", RealString(p.X), RealString(p.Y), RealString(p.Z));
        }

        public static string ElementDescription(Element e)
        {
            // Uses the category name, or the .NET type name when there is no category, and then
            // appends the quoted element name; for example category "Walls" with name "Generic"
            // gives "Walls 'Generic'".
            string desc = (null == e.Category)
              ? e.GetType().Name
              : e.Category.Name;

            if (null != e.Name)
            {
                desc += " '" + e.Name + "'";
            }
            return desc;
        }

        // Display an information message in a message box.

        public static void InfoMsg(string msg)
        {
            // Debug.WriteLine runs only in builds with DEBUG defined, so this trace does not
            // appear in release builds.
            Debug.WriteLine(msg);
            System.Windows.Forms.MessageBox.Show(msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// An empty title is replaced by Caption, and a fixed support line is appended to the error
        /// text.
        /// </summary>
        public static void ErrorMessage(string error, string title)
        {
            if (title == "")
                title = Caption;
            System.Windows.Forms.MessageBox.Show(
                error + "\n\nIf this problem persists, please contact support@vendor.example for assistance.",
                title,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        // Display a yes-no question to the user in a message box.

        public static bool QuestionMsg(string msg)
        {
            Debug.WriteLine(msg);
            // Only a Yes answer returns true.
            bool res = System.Windows.Forms.DialogResult.Yes == MessageBox.Show(msg, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            Debug.WriteLine(res ? "Yes" : "No");
            return res;
        }

        // Display Yes/No/Cancel answer to the user in a message box.

        public static DialogResult QuestionCancelMsg(string msg)
        {
            Debug.WriteLine(msg);

            // The raw DialogResult is returned so that callers can tell Cancel apart from No.
            DialogResult res = MessageBox.Show(msg, Caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            Debug.WriteLine(res.ToString());
            return res;
        }

        public static XYZ Midpoint(XYZ p, XYZ q)
        {
            // Example: p = (0,0,0) and q = (2,4,6) give (1,2,3).
            return p + 0.5 * (q - p);
        }

        /// <summary>
        /// Takes the first project information element. The Debug.Assert checks exist only in debug
        /// builds; in release builds neither the null check nor the second MoveNext runs, and
        /// callers check the result for null themselves.
        /// </summary>
        public static Element GetProjectInfoElem(Autodesk.Revit.ApplicationServices.Application app, Autodesk.Revit.DB.Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            ICollection<Element> projInfoElems = collector.OfCategory(BuiltInCategory.OST_ProjectInformation).ToElements();

            IEnumerator<Element> it = projInfoElems.GetEnumerator();
            it.MoveNext();
            Element pi = it.Current;
            System.Diagnostics.Debug.Assert(null != pi, "expected valid project information element");
            System.Diagnostics.Debug.Assert(!it.MoveNext(), "expected one single element to be returned");

            return pi;
        }

        /// <summary>
        /// Returns null after showing an error if the path cannot be read or the file cannot be
        /// opened. If no path is set or the file is missing, an empty file is created at
        /// RevigoConstants.Shared_Param_File_Path and the application is pointed at it.
        /// StreamWriter opens that path for overwrite, so any content already there is emptied.
        /// </summary>
        public static DefinitionFile GetSharedParamsFile(Autodesk.Revit.ApplicationServices.Application app)
        {
            string shared_param_file_path;

            try
            {
                shared_param_file_path = app.SharedParametersFilename;
            }
            catch (System.Exception e)
            {
                ErrorMessage("No shared params file set:" + e.Message, "");
                return null;
            }
            if (shared_param_file_path.Length == 0 || !File.Exists(shared_param_file_path))
            {
                // if the file doesn't exist, create one
                string f = RevigoConstants.Shared_Param_File_Path;
                if (!File.Exists(f))
                {
                    StreamWriter sw = new StreamWriter(f);
                    sw.Close();
                }

                app.SharedParametersFilename = f;
                shared_param_file_path = app.SharedParametersFilename;
            }

            DefinitionFile sharedParametersFile = null;
            try
            {
                sharedParametersFile = app.OpenSharedParameterFile();
            }
            catch (System.Exception e)
            {
                ErrorMessage("Cannnot open shared params file:" + e.Message, "");
                sharedParametersFile = null;
            }

            return sharedParametersFile;
        }

        /// <summary>
        /// Looks up the group by name and creates it if missing; a failed create returns null,
        /// which setPerDocParameter reports.
        /// </summary>
        public static DefinitionGroup GetOrCreateSharedParamsGroup(
            DefinitionFile sharedParametersFile, string groupName)
        {
            DefinitionGroup dg = sharedParametersFile.Groups.get_Item(groupName);
            if (null == dg)
            {
                try
                {
                    dg = sharedParametersFile.Groups.Create(groupName);
                }
                catch (System.Exception)
                {
                    dg = null;
                }
            }
            return dg;
        }

        /// <summary>
        /// Looks up the definition by name and creates it with the given type and visibility only
        /// if it is missing, so an existing definition keeps its original type and visibility.
        /// </summary>
        public static Definition GetOrCreateSharedParamsDefinition(
            DefinitionGroup defGroup, ParameterType defType, string defName, bool visible)
        {
            Definition d = defGroup.Definitions.get_Item(defName);
            if (null == d)
            {
                try
                {
                    d = defGroup.Definitions.Create(defName, defType, visible);
                }
                catch (System.Exception)
                {
                    d = null;
                }
            }
            return d;
        }

        /// <summary>
        /// Any missing file, group or definition, or a definition that is not an
        /// ExternalDefinition, throws inside the try and ends in Guid.Empty.
        /// </summary>
        public static Guid SharedParamGUID(Autodesk.Revit.ApplicationServices.Application app, string defGroup, string defName)
        {
            Guid g = Guid.Empty;
            try
            {
                DefinitionFile sharedParametersFile = app.OpenSharedParameterFile();
                DefinitionGroup dg = sharedParametersFile.Groups.get_Item(defGroup);
                Definition d = dg.Definitions.get_Item(defName);
                ExternalDefinition ed = d as ExternalDefinition;
                g = ed.GUID;
            }
            catch (System.Exception)
            {
                // return empty guid
            }
            return g;
        }

        internal static double GetAspectRatioForView(View3D v)
        {
            BoundingBoxUV bbuv = v.Outline;
            double dx = bbuv.Max.U - bbuv.Min.U;
            double dy = bbuv.Max.V - bbuv.Min.V;
            // For example, an outline 20 wide and 10 high gives 2. A zero height gives infinity,
            // or NaN when the width is also zero.
            double aspect = dx / dy; // aspect > 1 -> landscape, < 1 -> portrait

            return aspect;
        }

        /// <summary>
        /// The width is fixed at 1024 and the height follows the aspect without rounding: aspect 2
        /// gives 1024×512, and aspect 1.5 gives about 682.67.
        /// </summary>
        internal static UV GetSceenResolutionForView(View3D v)
        {
            BoundingBoxUV bbuv = v.Outline;
            double aspect = RevigoUtils.GetAspectRatioForView(v);
            double xres = 1024;
            double yres = xres / aspect;

            UV res = new UV(xres, yres);
            return res;
        }


        /// <summary>
        /// Reads the angle of the project position at the origin of the active project location,
        /// and returns 0 when there is no active location.
        /// </summary>
        internal static double GetAngleFromProjectNorthToTrueNorth(Autodesk.Revit.DB.Document document)
        {
            ProjectLocation pl = document.ActiveProjectLocation;
            if (null != pl)
            {
                XYZ location = new XYZ(0, 0, 0);
                ProjectPosition p = pl.get_ProjectPosition(location);
                return p.Angle;
            }
            else
                return 0.0;
        }

    }

}
