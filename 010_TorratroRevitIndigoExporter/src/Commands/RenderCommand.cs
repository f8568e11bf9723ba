/*
 * A Revit external command that exports the active document to Indigo and starts the renderer on
 * it. It shows a progress form, then loads the saved render settings (or defaults) and the
 * material database. It picks a renderable 3D view as the camera and passes everything to
 * ProcessScene, which writes into a temp folder. It then launches indigo.exe on scene.igs in that
 * folder. Any failure closes the form and returns Failed.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.Attributes; 
using Autodesk.Revit.DB; 
using Autodesk.Revit.UI;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Export;
using Torratro.Revit.IndigoExporter.Forms;

using Ionic.Zip;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Torratro.Revit.IndigoExporter.Commands
{
    /// <summary>
    /// Automatic modes make Revit open and commit a transaction and regenerate around Execute, so
    /// the command does not manage transactions itself.
    /// </summary>
    [TransactionAttribute(TransactionMode.Automatic)]
    [RegenerationAttribute(RegenerationOption.Automatic)]
    public class RenderCommand : IExternalCommand
    {
        /// <summary>
        /// Static, so it holds the data of the most recent Execute call and stays null until a run
        /// reaches the assignment below.
        /// </summary>
        private static ExternalCommandData m_commandData;

        public static ExternalCommandData CommandData
        {
            get
            {
                return m_commandData;
            }
        }
        
        public Result Execute(ExternalCommandData commandData, 
            ref string message, ElementSet elements)
        {
            // Invariant culture makes every float ToString written into the scene use '.' as the
            // decimal separator whatever the user's locale. The setting stays on Revit's thread
            // after Execute returns.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            // Any exception outside the inner scene try, including from the version check or the
            // database loads, falls to the outer catch and becomes Failed.
            try
            {
                RevigoUtils.CheckIndigoVersion(3, 4);

                ExportProgressForm progForm = new ExportProgressForm();
                progForm.StartPosition = FormStartPosition.CenterScreen;
                // Show is non-modal, so the export below keeps running while the form is visible.
                progForm.Show();

                m_commandData = commandData;
                
                RevigoRenderSettingsV2 settings = SettingsDatabase.DeserializeSettingsDatabase(commandData);
                // A missing settings record gives a default settings object, so a first run in a
                // new document still exports.
                if (settings == null)
                {
                    settings = new RevigoRenderSettingsV2();
                }

                MaterialDatabase materialdatabase = new MaterialDatabase();
                materialdatabase.DeserializeMaterialDatabase(commandData);

                //Get all 3d views in document, want want a 3d view for the camera
                //3d views is the only view revit can raytrace with
                ViewSet allViews = RevigoUtils.GetAllViewsRenderableViews(
                    commandData.Application.ActiveUIDocument.Document);

                //First check to see if there are in fact any 3d views in the document
                if (allViews.Size == 0)
                {
                    // The progress form is closed before the modal message box so it does not stay
                    // on screen behind it.
                    progForm.Close();
                    MessageBox.Show(
                        "No 3D views found in the Document.");
                    return Result.Failed;
                }

                View3D sceneView = null;

                // Falls back to the first renderable view when none matches the saved camera name;
                // stops early on the first match.
                foreach (View3D view in allViews)
                {
                    // Example: with views A, B, C and cameraName "B", A is taken first, B replaces
                    // it, and the loop stops; with cameraName "X", A is kept.
                    if (sceneView == null || view.Name.Equals(settings.cameraName))
                        sceneView = view;
                    if (view.Name.Equals(settings.cameraName))
                        break;
                }

                //Process and export scene
                ProcessScene scene = new ProcessScene();
                // The trailing backslash matters because "scene.igs" is appended directly when the
                // Indigo arguments are built.
                string tempPath = RevigoConstants.Temp_Dir + "\\revigo\\";

                // This inner catch closes the progress form and reports a readable reason; the
                // outer catch would only set message.
                try
                {
                    scene.processScene(sceneView, RevigoUtils.GetRevigoPath(),
                        tempPath, progForm, settings, materialdatabase);
                }
                catch (Exception ex)
                {
                    progForm.Close();
                    RevigoUtils.ErrorMessage("Scene could not be rendered for this reason: " 
                    + ex.Message, "");
                    return Result.Failed;
                }
                
                progForm.Show();
                //start export process, start indigo
                string indigoPath = RevigoUtils.GetIndigoPath() + "\\indigo.exe";
                // The scene path is quoted so spaces in the temp directory survive argument
                // splitting; the result looks like "<temp>\revigo\scene.igs" --thread_priority
                // belownormal.
                string arguments = "\"" + tempPath + "scene.igs\" --thread_priority belownormal";

                if (settings.useNetwork)
                    arguments += " -n wm";
                
                ProcessStartInfo info = new ProcessStartInfo(indigoPath, arguments);
                // Process.Start does not wait, so Revit regains control while Indigo renders
                // separately.
                Process.Start(info);
                progForm.Close();
                
            }
            catch (Exception ex)
            {
                // Revit shows message to the user when Failed is returned.
                message = ex.Message;
                return Result.Failed;
            }

            return Result.Cancelled;
        }
    }
}
