/*
 * Runs the material inspector for the current selection. GetMaterialsFromSelectedElements clears
 * the instance's material set and fills it with each selected element's own materials plus a
 * default material per element. Execute then stops early if nothing is selected or no material was
 * found. Otherwise it loads the saved material database, shows the inspector form with the
 * collected set, and saves the form's materials on OK. Errors while walking the selection are
 * rethrown as ErrorMessageException, which Execute turns into a Failed result with the message.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Revit.Geometry;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Forms;

namespace Torratro.Revit.IndigoExporter.Commands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class MaterialInspectorCommand : IExternalCommand
    {
        private static ExternalCommandData m_commandData;
        public static ExternalCommandData CommandData { get { return m_commandData; } }

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // The invariant culture keeps number formatting independent of the user's locale for
            // everything run by this command; the host's culture is restored when it ends.
            System.Globalization.CultureInfo hostCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            try
            {
                m_commandData = commandData;

                // A false result means nothing was selected, and the user has already seen a
                // message, so the command returns Cancelled without showing a second one.
                if (!GetMaterialsFromSelectedElements())
                    return Autodesk.Revit.UI.Result.Cancelled;

                // The selection exists but gave neither element materials nor a default material.
                if (m_matset.Size == 0)
                {
                    MessageBox.Show("It seems that your selection has no materials applied.");
                    return Autodesk.Revit.UI.Result.Cancelled;
                }

                MaterialDatabase matdb = new MaterialDatabase();
                matdb.DeserializeMaterialDatabase(commandData);

                using (MaterialInspectorForm f = new MaterialInspectorForm(matdb, m_matset))
                {
                    f.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    // Only OK saves; any other way of closing the dialog reaches the Cancelled
                    // return at the end.
                    if (DialogResult.OK == f.ShowDialog())
                    {
                        matdb.SerializeMaterialDatabase(f.allRevitMaterials, commandData);
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                }
            }
            catch (Exception e)
            {
                message = e.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = hostCulture;
            }

            return Autodesk.Revit.UI.Result.Cancelled;
        }

        /// <summary>
        /// Returns false only when the selection is empty. It returns true even if no materials
        /// were found, which leaves Execute to check the set's size.
        /// </summary>
        private bool GetMaterialsFromSelectedElements()
        {
            // The set is cleared first, so running the command again on the same instance does not
            // keep materials from an earlier selection.
            m_matset.Clear();

            UIDocument uidoc = m_commandData.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;

            Selection uisel = uidoc.Selection;

            ElementSet selectedElements = uisel.Elements;

            if (selectedElements.Size == 0)
            {
                MessageBox.Show("There are no elements selected.");
                return false;
            }
            ElementSetIterator esetitr = selectedElements.ForwardIterator();
            try
            {
                while (esetitr.MoveNext())
                {
                    Autodesk.Revit.DB.Element e = esetitr.Current as Autodesk.Revit.DB.Element;
                    
                    Autodesk.Revit.DB.MaterialSetIterator matsetitr = e.Materials.ForwardIterator();
                    while (matsetitr.MoveNext())
                    {
                        Autodesk.Revit.DB.Material m = matsetitr.Current as Autodesk.Revit.DB.Material;
                        m_matset.Insert(m);
                    }
                    
                    // The default material is added in addition to the element's own materials,
                    // and a null result is skipped.
                    Autodesk.Revit.DB.Material defaultmat = TryGetDefaultMaterial(e, doc);
                    if (null != defaultmat)
                        m_matset.Insert(defaultmat);
                }

            }
            catch (Exception ex)
            {
                // The message joins the original message, source and stack trace, and Execute
                // passes it back to Revit as the failure message.
                throw new ErrorMessageException("UHOH: " + ex.Message + ex.Source + ex.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// For a topography surface, the TOPOGRAPHY_MATERIAL parameter is read as an element id and
        /// that element is returned as a Material. If the parameter is missing, or the id names no
        /// element, the code falls through to the category material. An element that is found but
        /// is not a Material yields null without falling back. Elements without a category also
        /// yield null.
        /// </summary>
        private Material TryGetDefaultMaterial(Element e, Document doc)
        {
            // I don't know of any way at all to get the Autodesk.Revit.DB.Toposolid material.  They are basically the only things that store materials in
            // the MaterialParam as a reference to some element.  I can't add them as material source instances because Autodesk.Revit.DB.Toposolids aren't
            // Autodesk.Revit.DB.FamilyInstances.  All I know is that Toposolids use the category material and land uses a toposolid specific way of representing
            // the material (Autodesk.Revit.DB.LandMaterial).  
            if (e.GetType().Name == "TopographySurface")
            {
                Autodesk.Revit.DB.TopographySurface topo = e as Autodesk.Revit.DB.TopographySurface;
                Parameter matpar = topo.get_Parameter(BuiltInParameter.TOPOGRAPHY_MATERIAL);
                if (null != matpar)
                {
                    Autodesk.Revit.DB.ElementId matid = matpar.AsElementId();
                    // get_Element returns null for an id that names no element, which sends
                    // control on to the category fallback.
                    Autodesk.Revit.DB.Element materialElem = doc.get_Element(matid);
                    if (null != materialElem)
                    {
                        Material m = materialElem as Autodesk.Revit.DB.Material;
                        return m;
                    }
                }
            }

            if (null != e.Category)
                return e.Category.Material;
            else
                return null;
        }

        /// <summary>
        /// Per-instance set that GetMaterialsFromSelectedElements fills and Execute checks and
        /// hands to the form.
        /// </summary>
        private Autodesk.Revit.DB.MaterialSet m_matset = new Autodesk.Revit.DB.MaterialSet();
    }
}
