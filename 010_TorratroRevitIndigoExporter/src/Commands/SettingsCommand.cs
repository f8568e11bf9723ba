/*
 * A Revit external command that loads the stored render settings and shows them in a modal
 * settings dialog. It writes them back only when the user confirms with OK. Any exception becomes
 * Failed with its text in message; closing the dialog any other way returns Cancelled.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.Attributes; 
using Autodesk.Revit.DB; 
using Autodesk.Revit.UI;
using Autodesk.Revit.Utility;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;


using System.Security.Cryptography;
using System.Globalization;
using System.Threading;

namespace Torratro.Revit.IndigoExporter.Commands
{
    [TransactionAttribute(TransactionMode.Automatic)]
    [RegenerationAttribute(RegenerationOption.Automatic)]
    public class SettingsCommand : IExternalCommand
    {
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
            // Invariant culture keeps number parsing and formatting in the form and database
            // independent of the user's locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            try
            {
                // Stored before anything can throw, so CommandData reflects this call even if
                // loading fails.
                m_commandData = commandData;

                //Load the database
                RevigoRenderSettingsV2 settings = 
                    SettingsDatabase.DeserializeSettingsDatabase(commandData);
               
                // The using block disposes the form on every path, including the early return on
                // OK.
                using (SettingsForm form = new SettingsForm(settings))
                {
                    form.StartPosition = FormStartPosition.CenterParent;

                    // ShowDialog blocks until the dialog closes; only the OK result saves
                    // form.settings, the form's possibly edited copy.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        //save the settings on OK
                        SettingsDatabase.SerializeSettingsDatabase(form.settings, commandData);
                        return Result.Succeeded;
                    }
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
            return Result.Cancelled;
        }
    }
}
