/*
 * Lists the materials found on a selection and opens a shared material editor for the one the user
 * picks. The constructor builds a single MaterialsForm from the material database and the command
 * data held by MaterialInspectorCommand, then copies the editor's allRevitMaterials list into this
 * form. Each edit pushes that list back into the editor, names the material to preselect and shows
 * the editor modally. The editor's list is copied back only when it returns OK, so a cancelled
 * edit leaves this form's list as it was. The form reports DialogResult.OK whenever it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Torratro.Revit.IndigoExporter.Databases;

# region Revit API Using Directives
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
# endregion

namespace Torratro.Revit.IndigoExporter.Forms
{
    public class MaterialInspectorForm : Form
    {
        /// <summary>
        /// Wraps a Material so the list box shows its name through ToString while the edit handler
        /// can still read the Material itself; a null material is listed as "null".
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
                if(mat == null)
                    return "null";

                return mat.Name;
            }

        }

        private MaterialsForm materialsForm;

        public List<MaterialClasses.RevigoMaterialItem> allRevitMaterials;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listMaterials = new System.Windows.Forms.ListBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listMaterials
            // 
            this.listMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listMaterials.FormattingEnabled = true;
            this.listMaterials.Location = new System.Drawing.Point(12, 12);
            this.listMaterials.Name = "listMaterials";
            this.listMaterials.Size = new System.Drawing.Size(216, 290);
            this.listMaterials.TabIndex = 0;
            this.listMaterials.SelectedIndexChanged += new System.EventHandler(this.listMaterials_SelectedIndexChanged);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(153, 313);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(41, 313);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(106, 23);
            this.btnEdit.TabIndex = 2;
            this.btnEdit.Text = "Edit this material";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // MaterialInspectorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 348);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.listMaterials);
            this.MinimumSize = new System.Drawing.Size(256, 256);
            this.Name = "MaterialInspectorForm";
            this.Text = "Material Inspector";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MaterialInspectorForm_FormClosing);
            this.ResumeLayout(false);

        }

       
        public MaterialInspectorForm(MaterialDatabase allRevigoMaterials, MaterialSet materialsOnSelection)
        {
            InitializeComponent();

            // Sorting is switched on before any item is added, so items stay in the order of the
            // text ToString returns.
            listMaterials.Sorted = true;

            // The editor is created once and reused for every edit, so any state it keeps carries
            // over from one edit to the next.
            materialsForm = new MaterialsForm(allRevigoMaterials, Commands.MaterialInspectorCommand.CommandData);
            allRevitMaterials = materialsForm.allRevitMaterials;

            foreach(Material m in materialsOnSelection)
            {
                listMaterials.Items.Add(new SelectionMaterialListItem(m));
            }
        }

        #endregion

        /// <summary>
        /// btnEdit starts disabled in InitializeComponent and is enabled only while an item is
        /// selected.
        /// </summary>
        private void listMaterials_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listMaterials.SelectedItem != null)
                btnEdit.Enabled = true;
            else
                btnEdit.Enabled = false;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (listMaterials.SelectedItem == null)
                return;

            //We need to synch the lists of revit materials
            materialsForm.allRevitMaterials = allRevitMaterials;
            // Every item added to the list is a SelectionMaterialListItem, so this cast does not
            // yield null for a selected item.
            materialsForm.selectMaterial = (listMaterials.SelectedItem as SelectionMaterialListItem).mat;

            if(materialsForm.ShowDialog() == DialogResult.OK)
            {
                allRevitMaterials = materialsForm.allRevitMaterials;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The Escape test reads the message's WParam rather than keyData. On Escape the form
        /// closes and control still reaches the base call at the end. An exception shows an error
        /// box and also falls through to that base call.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                if (msg.WParam.ToInt32() == (int)Keys.Escape)
                {
                    Close();
                }
                else
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (Exception e)
            {
                RevigoUtils.ErrorMessage("Key Overrided Events Error:" + e.Message, "");
            }
			
			return base.ProcessCmdKey(ref msg, keyData);
        }

        private void MaterialInspectorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private System.ComponentModel.IContainer components;
        private ListBox listMaterials;
        private Button btnClose;
        private Button btnEdit;
    }
}
