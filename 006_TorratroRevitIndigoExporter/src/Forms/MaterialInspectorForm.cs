/*
 * Shows the materials of the current selection in a sorted list and opens a MaterialsForm for the
 * chosen one. A single MaterialsForm, created in the constructor, is reused for every edit. The
 * working material list is handed to it and taken back only when it closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Databases;
using Torratro.Revit.IndigoExporter.Commands;

namespace Torratro.Revit.IndigoExporter.Forms
{
	public partial class MaterialInspectorForm : Form
	{
		private MaterialsForm materialsForm;
		public List<RevigoMaterialItem> allRevitMaterials;

		public MaterialInspectorForm(MaterialDatabase allRevigoMaterials, MaterialSet materialsOnSelection)
		{
			InitializeComponent();

			// Sorting uses each item's ToString, which is the material name.
			listMaterials.Sorted = true;

			materialsForm = new MaterialsForm(allRevigoMaterials, MaterialInspectorCommand.CommandData);
			// Starts from the material list that the MaterialsForm builds.
			allRevitMaterials = materialsForm.allRevitMaterials;

			foreach (Material m in materialsOnSelection)
			{
				listMaterials.Items.Add(new SelectionMaterialListItem(m));
			}
		}

		private void listMaterials_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listMaterials.SelectedItem != null)
				btnEdit.Enabled = true;
			else
				btnEdit.Enabled = false;
		}

		/// <summary>
		/// Wraps a Material so the list box displays its name, or "null" when there is no material.
		/// </summary>
		private class SelectionMaterialListItem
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

		private void btnEdit_Click(object sender, EventArgs e)
		{
			if(listMaterials.SelectedItem == null)
				return;

			// The current list goes in with the chosen material preselected. Cancelling keeps the
			// previous list.
			materialsForm.allRevitMaterials = allRevitMaterials;
			materialsForm.selectMaterial = (listMaterials.SelectedItem as SelectionMaterialListItem).mat;
			if(materialsForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				allRevitMaterials = materialsForm.allRevitMaterials;
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			try

			{
				// ESC closes the form and then still reaches base.ProcessCmdKey below. Other keys
				// go straight to the base.
				if (msg.WParam.ToInt32() == 27) // ESC key
				{
					Close();
				}
				else
					return base.ProcessCmdKey(ref msg, keyData);
			}
			catch (Exception ex)
			{
				RevigoUtils.ErrorMessage("Key Overrided Events Error:" + ex.Message, "");
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void MaterialInspectorForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Sets OK however the form is closed, including by ESC or the Close button.
			DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
