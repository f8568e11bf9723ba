/*
 * Runs one export. It reads the stored render settings, picks a 3D view, and exports it through
 * ProcessScene into the temp directory while a progress dialog is shown. It then starts the
 * renderer on scene.igs in that directory. Any exception from the export leaves ExportDocument
 * before the launch, so the renderer only starts after a completed export. SceneNodeUID wraps the
 * uint identifiers carried by scene nodes such as materials and render settings, with
 * uint.MaxValue reserved as the invalid value.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;
using System.Diagnostics;
using System.Management;


using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Utils;
using RevigoControls;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Export;
using Torratro.Revit.IndigoExporter.Forms;
using System.Reflection;
using System.Globalization;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter.NewExport
{
    /// <summary>
    /// Equality, ordering and the hash all use only Value, so two instances holding the same number
    /// behave as the same UID.
    /// </summary>
    [Serializable]
    public class SceneNodeUID
    {
        public SceneNodeUID()
        {
            // A default-constructed UID holds the invalid sentinel uint.MaxValue, and valid()
            // reports false for it; the private setter means Value cannot change afterwards.
            Value = invalidUID().Value;
        }
        public SceneNodeUID(uint v_)
        {
            Value = v_;
        }

        public static SceneNodeUID invalidUID()
        {
            return new SceneNodeUID(uint.MaxValue);
        }
        public uint Value { get; private set; }
        public bool valid()
        {
            return Value != invalidUID().Value;
        }

        public static bool operator ==(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value != b.Value;
        }
        public static bool operator <(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value < b.Value;
        }
        public static bool operator >(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value > b.Value;
        }
        public static bool operator >=(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value >= b.Value;
        }
        public static bool operator <=(SceneNodeUID a, SceneNodeUID b)
        {
            return a.Value <= b.Value;
        }
        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        public override int GetHashCode()
        {
            return (int)Value;
        }

        public override bool Equals(object obj)
        {
            SceneNodeUID other = obj as SceneNodeUID;
            return (object)other != null && this == other;
        }
    }
    class IndigoSceneFileExporter
    {
        public static void ExportDocument(Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            RevigoRenderSettingsV2 settings = GetSettings(commandData);
            Document pDoc = commandData.Application.ActiveUIDocument.Document;
            View3D selectedView = GetSelectedView(commandData, settings);

            OldExport(commandData, selectedView);


            // scene.igs is expected in the same Export_Temp_Dir that OldExport hands to
            // processScene, so both paths must change together.
            RenderSceneInIndigo(settings, RevigoConstants.Export_Temp_Dir + "\\scene.igs");
        }

        private static void OldExport(Autodesk.Revit.UI.ExternalCommandData commandData, View3D curView)
        {
            // Sets the current thread to invariant culture so numbers formatted during the export
            // use '.' as the decimal mark; the setting stays on this thread after the method
            // returns.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Load meshing DLL from the native assembly location
            string meshingDLL = DirectoryUtils.GetRevigoNativeAssemblyLocation() + "\\RevigoMesh.dll";
            // LoadFrom throws if RevigoMesh.dll is missing, which happens before the progress
            // dialog is created, so no dialog is left open.
            Assembly meshingAssembly = Assembly.LoadFrom(meshingDLL);

            RevigoUtils.CheckIndigoVersion(3, 4);

            // Show, not ShowDialog, keeps this method running so it can push updates through the
            // dialog while processScene works.
            ExportProgressForm progressForm = new ExportProgressForm();
            progressForm.StartPosition = FormStartPosition.CenterScreen;
            progressForm.Show();

            RevigoRenderSettingsV2 settings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
            if (settings == null)
            {
                settings = new RevigoRenderSettingsV2();
            }

            MaterialDatabase materialDatabase = new MaterialDatabase();
            materialDatabase.DeserializeMaterialDatabase(commandData);

            ViewSet allViews = RevigoUtils.GetAllViewsRenderableViews(commandData.Application.ActiveUIDocument.Document);
            // An empty view set aborts before anything is written.
            if (allViews.Size == 0) throw new Exception("No 3D views found in the Document.");

            ProcessScene myProcessScene = new ProcessScene();
            string dir = RevigoConstants.Export_Temp_Dir + "\\";
            // On failure the dialog is closed first and then the same exception is rethrown with
            // its stack trace intact.
            try
            {
                myProcessScene.processScene(curView, dir, progressForm, settings, materialDatabase);
            }
            catch (Exception)
            {
                progressForm.Close();
                throw;
            }
            progressForm.Show();
            progressForm.Close();
        }

        private static void RenderSceneInIndigo(RevigoRenderSettingsV2 settings, string scenePath)
        {
            // The renderer is started and left running; nothing here waits for it to exit.
            try
            {
                // Construct path to Indigo.exe
                string indigoExePath = RevigoUtils.GetIndigoPath() + "\\indigo.exe";

                // Construct command line
                string cmdLine = "\"" + scenePath + "\" --thread_priority belownormal";
                // The scene path is quoted so a path with spaces stays one argument, and the
                // renderer runs at below-normal thread priority; "-n wm" is appended only when
                // useNetwork is set.
                if (settings.useNetwork)
                {
                    cmdLine += " -n wm";
                }

                // Construct startup info
                ProcessStartInfo psInfo = new ProcessStartInfo(indigoExePath, cmdLine);

                // Start Indigo
                Process.Start(psInfo);
            }
            catch (Exception)
            {
                // Any failure, whether in finding the renderer path or in Process.Start, is
                // replaced by this single message, and the original exception is not attached.
                throw new Exception("Failed to start Indigo process");
            }
        }

        private static RevigoRenderSettingsV2 GetSettings(Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            RevigoRenderSettingsV2 settings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
            // A missing or unreadable settings database yields default settings rather than an
            // error.
            if (settings == null)
            {
                settings = new RevigoRenderSettingsV2();
            }
            return settings;
        }

        /// <summary>
        /// First looks for an exact, case-sensitive match with cameraName, then falls back to the
        /// first renderable view, and throws only when there are none at all.
        /// </summary>
        private static View3D GetSelectedView(Autodesk.Revit.UI.ExternalCommandData commandData, RevigoRenderSettingsV2 settings)
        {
            ViewSet allViews = RevigoUtils.GetAllViewsRenderableViews(commandData.Application.ActiveUIDocument.Document);
            foreach (View3D myView in allViews)
            {
                if (myView.Name.Equals(settings.cameraName))
                {
                    return myView;
                } 
            }
            
            foreach (View3D myView in allViews)
            {
                return myView;
            }
            throw new System.Exception("No renderable view found in current project");
            

        }
    }
}
