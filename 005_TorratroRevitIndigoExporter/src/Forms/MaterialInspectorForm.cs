/*
 * Shows the materials found on a selection in a sorted list and lets the user open the material
 * editor on one of them. The constructor builds one MaterialsForm up front and copies its material
 * list. Each Edit click hands that list and the chosen material back to the same MaterialsForm,
 * shows it modally, and keeps its list only when it returns OK. Escape or Close shuts the dialog,
 * and any close reports OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;




using Torratro.Revit.IndigoExporter.Databases;

namespace Torratro.Revit.IndigoExporter.Forms
{
	public partial class MaterialInspectorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Wraps a Material so the list box shows and sorts each row by the material's name. A null
		/// material shows as "null".
		/// </summary>
		class SelectionMaterialListItem
		{
			public Material mat;

			public SelectionMaterialListItem(Material mat_)
			{
				mat = mat_;
			}
			
			public override string ToString()
			{
				if (mat == null)
					return "null";
				return mat.Name;
			}
		}

		MaterialsForm materialsForm;

		/// <summary>
		/// A list of all the materials - unlike listMaterials items - listMaterials shows all materials on a selection and the selected material in the list is passed for editing rather than the one selected in listmaterials
		/// </summary>
		public List<MaterialClasses.RevigoMaterialItem> allRevitMaterials;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="allRevigoMaterials">Database of RevigoMaterials.</param>
		/// <param name="materialsOnSelection"></param>
		public MaterialInspectorForm(Databases.MaterialDatabase allRevigoMaterials, MaterialSet materialsOnSelection)
		{
			InitializeComponent();

			listMaterials.Sorted = true;

            materialsForm = new MaterialsForm(allRevigoMaterials, Commands.MaterialInspectorCommand.CommandData);
			// The list starts as the editor's own list and is passed back before each edit, so
			// changes accepted in one edit carry into the next.
			allRevitMaterials = materialsForm.allRevitMaterials;

			// listMaterials is a list box with materials in a selectionset - multiple materials can be associated with an item in a selectionset, hence multiple materials in list
			foreach (Material mat in materialsOnSelection) 
			{
				listMaterials.Items.Add(new SelectionMaterialListItem(mat));
			}
		}


		private void listMaterials_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listMaterials.SelectedItem != null)
			{
				// Edit is enabled only while an item is selected, and it starts disabled.
				btnEdit.Enabled = true;
			}
			else
			{
				btnEdit.Enabled = false;
			}
		}


		// select material for editing
		private void btnEdit_Click(object sender, EventArgs e)
		{
			if (listMaterials.SelectedItem == null)
				return;

			materialsForm.allRevitMaterials = allRevitMaterials;
			// The editor is preselected on the Material of the chosen row.
			materialsForm.selectMaterial = (listMaterials.SelectedItem as SelectionMaterialListItem).mat; 

			if (materialsForm.ShowDialog() == DialogResult.OK)
			{
				allRevitMaterials = materialsForm.allRevitMaterials;
			}
		}
		

		private void btnClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			try
			{
				// After the dialog closes on Escape, the key still goes on to the base handler
				// below. An exception is reported through RevigoUtils.ErrorMessage, and then the
				// base handler runs.
				if (msg.WParam.ToInt32() == 27)// escape
				{
					this.Close();
				}
				else
				{
					return base.ProcessCmdKey(ref msg, keyData);
				}
			}
			catch (Exception ex)
			{
				RevigoUtils.ErrorMessage("Key Overrided Events Error:" + ex.Message, "");
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void MaterialInspectorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Every close path, including Escape and the title bar, sets the result to OK, so
			// callers cannot tell a cancel from a close.
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
