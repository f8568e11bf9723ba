/*
 * Runs the material inspector command inside Revit. Execute stores the command data in a static
 * field, gathers the materials of the current selection into m_matset, loads the saved material
 * database and shows the inspector form modally. GetMaterialsFromSelectedElements reads the
 * selection through that static CommandData, so the field must be set before it runs. For each
 * selected element it adds the element's own materials plus one default material from
 * TryGetDefaultMaterial. Only an OK result from the form writes the edited materials back through
 * the database.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torratro.Revit.IndigoExporter.Utils;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Panels;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using Autodesk.Revit.Attributes;

using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;

using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;

namespace Torratro.Revit.IndigoExporter.Commands
{
	///--------------------------------------------------------------------------
	/// This class handles the toplevel calling of the Material Inspector Form.
	/// The main Execute() call is where all the action starts for Revigo.
	///--------------------------------------------------------------------------
	[Transaction(TransactionMode.Automatic)]
	[Regeneration(RegenerationOption.Manual)]
	public class MaterialInspectorCommand : IExternalCommand
	{
		#region Static Members
		/// <summary>
		/// Shared by every instance of the command; it is overwritten at the start of each Execute
		/// and read back through CommandData by the material-gathering step.
		/// </summary>
		static ExternalCommandData m_commandData;

		///------------------
		/// CommandData
		///------------------
		public static ExternalCommandData CommandData
		{
			get
			{
				return m_commandData;
			}
		}
		#endregion

		#region Member Variables
		/// <summary>
		/// Holds the materials for one run and is cleared at the start of each gather, so materials
		/// from an earlier run are not carried into the form.
		/// </summary>
		MaterialSet m_matset = new MaterialSet();
		#endregion
		
		#region Constructor/Destructor
		public MaterialInspectorCommand()
		{
		}
		#endregion

		#region Public Methods
		/// -------------------------------------------------------------------------
		/// Execute() is the main call to start the Revigo Material Inspector Panel.
		/// It is the first function called in this plugin.
		/// -------------------------------------------------------------------------
		public Result Execute(ExternalCommandData commandData,
		                      ref string           message,
		                      ElementSet           elements)
		{
			// Need to do these lines to make sure we are using the invariant culture - our Xml Parsing needs it.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			// Appends the file name to the native assembly folder, so a folder X gives
			// X\RevigoMesh.dll.
			string search_path = Torratro.Revit.IndigoExporter.Utils.DirectoryUtils.GetRevigoNativeAssemblyLocation() + "\\RevigoMesh.dll";
			// This runs before the try block, so a load failure propagates out of Execute instead
			// of being reported through message.
			Assembly.LoadFrom(search_path);

			try
			{
				// Must be assigned before GetMaterialsFromSelectedElements, which reaches the
				// active document and selection only through CommandData.
				m_commandData = commandData;

				// Handle the "joining" of materials across selected elements.
				if ( !GetMaterialsFromSelectedElements() )
					return Result.Cancelled;

				// Reached when elements were selected but none contributed a material, for example
				// an element with no materials of its own whose category has no material either.
				if ( m_matset.Size == 0 )
				{
					MessageBox.Show("It seems that your selection has no materials applied.");
					return Result.Cancelled;
				}

				//---------------------------------------------------------------
				//make a new material database.
				//---------------------------------------------------------------

				// MaterialDatabase has a constructor that will auto-magically get
				// all materials attached to the Revit document.  We don't really
				// want to use that in this case... instead we're pulling only the
				// selected materials which are stored in m_matset ... so we create
				// the database without preloading it in the constructor, then use
				// our DeserializeMaterialDatabase function to fill in the materials
				// from the XML file from last time.
				MaterialDatabase IMdb = new Torratro.Revit.IndigoExporter.Databases.MaterialDatabase();
				IMdb.DeserializeMaterialDatabase(commandData);

				//---------------------------------------------------------------
				// Show the Material Inspector Form.
				//---------------------------------------------------------------
				using( MaterialInspectorForm materialInspectorForm = new MaterialInspectorForm(IMdb, m_matset) )
				{
					materialInspectorForm.StartPosition = FormStartPosition.CenterParent;
					// Any result other than OK, such as Cancel or closing the window, falls
					// through to Result.Cancelled without saving anything.
					if (materialInspectorForm.ShowDialog() == DialogResult.OK)
					{
						// Serialize your new material database
						IMdb.SerializeMaterialDatabase(materialInspectorForm.allRevitMaterials, commandData);
						return Result.Succeeded;
					}
				}
			}
			catch ( Exception e )
			{
				// Failures from the gather step arrive here as the ErrorMessageException thrown
				// inside it, and Execute reports them as Result.Failed.
				message = e.Message;
				return Result.Failed;
			}

			return Result.Cancelled;
		}
		#endregion

		#region Private Methods
		/// --------------------------------------------------------------------
		/// For all selected elements in the document, find all materials on the
		/// element as well as on the 'Type' or 'Category' it belongs to.
		/// --------------------------------------------------------------------
		bool GetMaterialsFromSelectedElements()
		{
			// Clear the cached material set from last time.
			m_matset.Clear();

			// Get the document, selection, and selected elements.
			UIDocument uidoc = ( CommandData ).Application.ActiveUIDocument;
			Autodesk.Revit.DB.Document doc = uidoc.Document;
			Autodesk.Revit.UI.Selection.Selection selection = uidoc.Selection;
			Autodesk.Revit.DB.ElementSet elementsSelected = selection.Elements;

			// Check if we have anything selected.
			if ( elementsSelected.Size == 0 )
			{
				// Returning false makes Execute return Cancelled right after this message, so no
				// second message is shown.
				MessageBox.Show( "There are no elements selected." );
				return false;
			}

			// Iterate over each element
			ElementSetIterator esiter = elementsSelected.ForwardIterator();

		  try
		  {
			while ( esiter.MoveNext() )
			{
				Element e = esiter.Current as Element;

				// Find all materials on this element
				MaterialSetIterator msit = e.Materials.ForwardIterator();
				while ( msit.MoveNext() )
				{
					// The vanilla element materials
					Material m = ( msit.Current as Material );
					m_matset.Insert(m);
				}

				// Revit's "Material Browser" fills data into two slots per-material
				// The first is the 'Inherits from' and the second is 'Use Render Appearance'
				// as visible from the rollup on the left side of the material browser.
				// The revit parameters that control these slots are "MATERIAL_ID_PARAM"
				// and "SHARED_ASSET_ID". We don't mind inheriting material properties
				// from toposurfaces and roofs, but we don't want to use shared assets
				// because this would cause confusion between two materials.
				// Curtain panel elements cannot have a greater value for "MATERIAL_ID_PARAM"
				// than that already inherited from the category they belong to?
				Material m2 = TryGetDefaultMaterial(e, doc);
				// Null when neither the topography parameter nor the category supplied a material;
				// in that case only the element's own materials are collected.
				if(m2 != null)
				{
					m_matset.Insert(m2);
				}
			}
		}
		catch (Exception e)
		{
			// Any failure while iterating becomes one exception carrying the message, source and
			// stack trace, which Execute's handler turns into Result.Failed.
			throw new ErrorMessageException("UHOH: " + e.Message + e.Source + e.StackTrace);
		}
			return true;
		}

		//---------------------------------------------------------------------------------------
		//-------------------- TryGetDefaultMaterial -------------------------------------------
		//---------------------------------------------------------------------------------------
		Material TryGetDefaultMaterial(Element e, Autodesk.Revit.DB.Document doc)
		{
			// Topographies cannot access Category.Material like other elements,
			// but they do have the M_ID parameter. The rest are caught by the following code block.
			if(e.GetType().Name == "TopographySurface")
			{
				// Convert the element into a topo object
				TopographySurface topo = e as TopographySurface;

				// Check with the element to see if it has the
				// integerParameter storing a valid material.
				Parameter p = topo.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);
				// A topography can lack this parameter; a null parameter skips ahead to the
				// category check below.
				if(p!=null)
				{
					ElementId eid = p.AsElementId();
					// An id that resolves to no element gives null here and also falls through to
					// the category check.
					Element m = doc.get_Element(eid);

					if(m!= null)
					{
						// Returns even when the element is not a Material; the cast then yields
						// null and the category is not consulted.
						return m as Material;
					}
				}
			}

			// Check with the Category associated with this element.
			// Note that this happens for all NON-TOPOGRAPHY elements and
			// for all topographies having no M_ID parameter.
			if(e.Category != null)
			{
				// Category.Material can itself be null; the caller checks for that before
				// inserting.
				return e.Category.Material;
			}

			// Shucks... nothing :(
			return null;
		}
		#endregion

	}
}
