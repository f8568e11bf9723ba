/*
 * Runs the all-materials dialog as a Revit command. It loads the saved material database for the
 * current command data and shows the form modally. The form's material list is written back only
 * when the user confirms with OK. An exception becomes a Failed result with its message passed
 * back to Revit, and closing the dialog any other way returns Cancelled. The command data is kept
 * in a static field so other code can read it through CommandData while the form is open.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Forms;
using System.Windows.Forms;

namespace Torratro.Revit.IndigoExporter.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class MaterialsCommand : IExternalCommand
    {
        private static ExternalCommandData m_commandData;
        public static ExternalCommandData CommandData { get { return m_commandData; } }

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // Setting the invariant culture makes numbers format with a '.' decimal separator
            // whatever the user's regional settings are.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                // This is assigned before anything else so that CommandData is already set while
                // the database and the form use it.
                m_commandData = commandData;

                MaterialDatabase matdb = new MaterialDatabase();
                matdb.DeserializeMaterialDatabase(m_commandData);

                using (MaterialsForm f = new MaterialsForm(matdb, m_commandData))
                {
                    f.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    if (DialogResult.OK == f.ShowDialog())
                    {
                        // The settings are saved only on OK, so cancelling leaves the project's
                        // stored settings unchanged.
                        matdb.SerializeMaterialDatabase(f.allRevitMaterials, m_commandData);
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                }
            }
            catch (Exception e)
            {
                message = e.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }


            return Autodesk.Revit.UI.Result.Cancelled;
        }

    }
}
