/*
 * Runs the settings command: it loads any saved render settings for the document, shows them in a
 * modal settings dialog, and writes the dialog's settings back only when the user confirms with
 * OK. The command data is kept in a static field so other code can read it through CommandData.
 * The command returns Succeeded after saving, Cancelled when the dialog is dismissed any other
 * way, and Failed with the exception text when anything throws.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Attributes;
using AForms = Autodesk.Revit.UI;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;
using Torratro.Revit.IndigoExporter.MaterialClasses;

namespace Torratro.Revit.IndigoExporter.Commands
{
	[Transaction(TransactionMode.Automatic)]
	[Regeneration(RegenerationOption.Automatic)]
	public class SettingsCommand : IExternalCommand
	{
		private static ExternalCommandData m_commandData;

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// Numbers formatted or parsed on this thread during the command use invariant culture
			// from here on.
			System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		
			try
			{
				m_commandData = commandData;

				// Deserialize render settings database if there is one
				RevigoRenderSettingsV2 settingsDb = SettingsDatabase.DeserializeSettingsDatabase(commandData);

				// Show Settings Form
				using (SettingsForm settingsForm = new SettingsForm(settingsDb))
				{
					settingsForm.StartPosition = FormStartPosition.CenterParent;
					// Only the OK result persists changes.
					if (settingsForm.ShowDialog() == DialogResult.OK)
					{
						SettingsDatabase.SerializeSettingsDatabase(settingsForm.settings, commandData);
						return Result.Succeeded;
					}
				}
			}
			catch (Exception e)
			{
				message = e.Message;
				return Result.Failed;
			}

			return Result.Cancelled;
		}

		public static ExternalCommandData CommandData
		{
			get { return m_commandData; }
		}
	}
}
