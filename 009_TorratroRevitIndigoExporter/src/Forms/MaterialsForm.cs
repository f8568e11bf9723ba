using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torratro.Revit.IndigoExporter.MaterialClasses;
using Torratro.Revit.IndigoExporter.Databases;
using Ionic.Zip;
using RevigoControls;
using Material = Autodesk.Revit.DB.Material;
using Color = System.Drawing.Color;

//This form is more or less the main class of this project, it is the Indigo Material Editor window, and it contains much of the references and dependencis in the project.

namespace Torratro.Revit.IndigoExporter.Forms
{
	public class MaterialsForm : System.Windows.Forms.Form
	{
		//A list that contains all the material names and revigo materials that exist in the current Revit document.
		public List<RevigoMaterialItem> allRevitMaterials; 
		
		//The selected material from the list
		private RevigoMaterialItem currentMaterial; 

		//The Revit material that should be selected in the list when the form is shown.
		public Material selectMaterial;
        
		//The full (all the way to the "root/top-level" material) name of the currently selected external material.
        //Only relevant when we are editing an external material. This is cached to avoid having to parse through the hiearchy again when saving the material.
		private string externalMaterialRootName;

		//Reference to a default image file that should show up as the preview image for unknown materials.
		private Image standardPreviewImage;

		#region Constructors and Initializers
		public MaterialsForm(MaterialDatabase allRevigoMaterials, ExternalCommandData commandData)
		{
			InitializeComponent();

            //Hide the preset management functionality for now
			cbxPreset.Hide();
			lblPreset.Hide();
			
			//Initialize the standard preview image (what appears for unknown/generic materials...) Doesn't work on all machines for some reason...?
			try
			{
				// If loading fails, the standard image stays null. A material without a preview
				// then shows an empty picture box, and null counts as "no preview" when saving.
				standardPreviewImage = new Bitmap(RevigoUtils.GetRevigoFilesPath() + "noPreview150.jpg");
			}
			catch (Exception)
			{
			}

			//Create sliders used for the numeric parameters
			sldReflectivity.Initialize(1, 3, 3, "Low", "High", "", 10);
			sldSmoothness.Initialize(0, 100, 3, "Smooth", "Rough", "%", 1);
			sldTranslucency.Initialize(0, 100, 3, "Opaque", "Translucent", "%", 1);
			sldRoughness.Initialize(0, 100, 3, "Smooth", "Rough", "%", 1);

            //Add the different types of indigo materials RE: Indigo API
			cbxMaterialType.Items.Add(new MaterialTypeItem("Matte", RevigoMaterialType.Matte));
			cbxMaterialType.Items.Add(new MaterialTypeItem("Glossy", RevigoMaterialType.Glossy));
			cbxMaterialType.Items.Add(new MaterialTypeItem("Metal", RevigoMaterialType.Metal));
			cbxMaterialType.Items.Add(new MaterialTypeItem("Transparent", RevigoMaterialType.Transparent));
			cbxMaterialType.Items.Add(new MaterialTypeItem("External", RevigoMaterialType.External));
            
            //Fill the drop-down box for measured metal data files.
			InitNkDropdown();

            //Fill the list box with Revit materials, and initialize to Indigo defaults. 
            allRevitMaterials = new List<RevigoMaterialItem>();
            var converter = new MaterialConverter();

            // An exception stops the scan. Materials collected before it stay in the list.
            try
            {
                var materialCollector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document).WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));
                FilteredElementIterator fltIterator = materialCollector.GetElementIterator();
                while (fltIterator.MoveNext())
                {
                    Element material = fltIterator.Current;
                    if (material is Material)
                    {
                        var revitMaterial = (Material)material;
                        RevigoMaterial revigoMat;

                        //Do we have Indigo defaults that have been saved to this material previously? Use those as standard then!
                        if (allRevigoMaterials.Database.ContainsKey(revitMaterial.Name))
                        {
                            // Settings stored under the material's name take precedence over
                            // values converted from Revit's properties.
                            allRevigoMaterials.Database.TryGetValue(revitMaterial.Name, out revigoMat);
                        }
                        //Otherwise we base the standard values off of Revit's properties
                        else
                        {
                            revigoMat = converter.ConvertMaterial(revitMaterial);
                        }

                        //Finally add the material to the list of all materials in the Revit document
                        allRevitMaterials.Add(new RevigoMaterialItem(revitMaterial, revigoMat));
                    }
                }
            }
            catch (Exception)
            {
            }
			
			//Initialize the current selected material to null..
			currentMaterial = null;
		}

		/// <summary>
		/// Creates an orderd list of the permissable values for the drop down box used for determining
		/// the nk metal data files available in the nkdata folder of the Indigo installation, and sets the initial value to 0.
        /// Should find all .nk files
		/// </summary>
		private void InitNkDropdown()
		{
			//Obtain the Indigo installation directory
			var indigoPath = RevigoUtils.GetIndigoPath(); 

			//Get all the .nk files
            string[] indigoMeasuredMetalDataFiles = System.IO.Directory.GetFiles(indigoPath + "\\nkdata\\", "*.nk", System.IO.SearchOption.TopDirectoryOnly);
			foreach (string file in indigoMeasuredMetalDataFiles)
			{
				// Only the part after the last backslash (or slash, as Mono lists files) is kept, lower-cased:
				// "...\nkdata\Gold.nk" becomes "gold.nk". LoadCurrentMaterial selects NkName
				// against these lower-case entries.
				var subStrIndex = file.LastIndexOfAny(new[] { '\\', '/' });
				//We just want the file name WITHOUT the directory, so we chop the string accordingly
				string filename = file.Substring(subStrIndex + 1); 
				cbxNk.Items.Add(filename.ToLower());
			}

			//Initialize the current selected value
			cbxNk.SelectedIndex = 0; 
		}
		#endregion

		#region Update/Save Material Selection
		/// <summary>
		/// Updates the list of Revit materials that should be visible in the materials list for easy selection.
		/// Also showcases most simple handling of displayed lists etc...
		/// </summary>
		/// <param name="filter"></param>
		public void FilterMaterials(string filter)
		{
            //Save the current state of the material we were working on before...
			SaveCurrentMaterial();

            //Enter the "NULL-material" zone
			currentMaterial = null;

            //Clear the materials list
			materialsList.Items.Clear();

            //Add all allRevitMaterials whose names contain the string passed by filter
			foreach (RevigoMaterialItem material in allRevitMaterials)
			{
				// Matching is a case-insensitive substring test, so an empty filter keeps every
				// material.
				if (material.ToString().ToLower().Contains(filter.ToLower()))
				{
					materialsList.Items.Add(material);
				}
			}

            //Warn the user accordingly if no file names match this filter!
			if (materialsList.Items.Count == 0)
			{
				materialsList.Enabled = false;
				// The placeholder is a plain string. Selecting it makes the cast in
				// materialsList_SelectedIndexChanged fail, which leaves currentMaterial null.
				materialsList.Items.Add("No matching materials found!");
			}
			else
			{
				materialsList.Enabled = true;
				// Sorting by display text puts the alphabetically first match at index 0.
				materialsList.Sorted = true;
			}

            //Select the first material in  the menu
			if (materialsList.Items.Count > 0)
			{
				// Selecting index 0 fires materialsList_SelectedIndexChanged. Because
				// currentMaterial was set to null above, that handler's save does nothing and only
				// the new item is loaded.
				materialsList.SelectedIndex = 0;
			}
		}

        //Simple enough, we call FilterMaterials with the contents of the textbox as the string we wish to filter by.
		private void materialFilter_TextChanged(object sender, EventArgs e)
		{
			FilterMaterials(materialFilter.Text);
		}

        //Save the current material and open the new selection for editing
		private void materialsList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the list raises this event with index -1, and that case is ignored.
			if (materialsList.SelectedIndex != -1)
			{
				SaveCurrentMaterial();
				// The selected item may be the "No matching materials found!" string rather than a
				// material item.
				try
				{
					currentMaterial = (RevigoMaterialItem)materialsList.SelectedItem;
				}
				catch (Exception)
				{
					currentMaterial = null;
				}
				LoadCurrentMaterial();
			}
		}

		#endregion

        #region Update User Interface Based On RevigoMaterial
        //Change the User Interface whenever a value is updated
		private void UpdateMaterialParameters(object sender, EventArgs e)
		{
			ChangeUI();
		}
		
		//Close the Indigo Material Editor window upon hitting OK
		private void btnOK_Click(object sender, EventArgs e)
		{
			SaveCurrentMaterial();
			// Saving first makes the last material's edits part of what the caller reads after OK.
			DialogResult = DialogResult.OK;
			Close();
		}
        
		//Close the Indigo Material Editor window upon hitting Cancel
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Edits saved into allRevitMaterials when the user switched between materials stay
			// there. Only the unsaved edits of the current material are dropped.
			DialogResult = DialogResult.Cancel;
			Close();
		}

		//Hook keyboard keys: ESC to close programm
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			try
			{
				//[ESC] -> close program
				if (msg.WParam.ToInt32() == (int)Keys.Escape)
				{
					DialogResult = DialogResult.Cancel;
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
		#endregion

		#region Material Update/Save/Load
		
		//Nothing needs to be done when the Indigo Material Editor is closing
		private void MaterialsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void SetMaterialType(RevigoMaterialType type)
		{
			for (int i = 0; i < cbxMaterialType.Items.Count; i++)
			{
				if (((MaterialTypeItem)cbxMaterialType.Items[i]).type == type)
				{
					cbxMaterialType.SelectedItem = cbxMaterialType.Items[i];
					return;
				}
			}
			// Types that have no entry in the drop-down, such as CoatedMetal and Translucent, show
			// up as the first entry, Matte. The next save then writes them back as Matte.
			cbxMaterialType.SelectedIndex = 0;
		}
		
		/// <summary>
		/// This function (which is called when the user finished editing the material, OR when the user selects OK) 
		/// writes all the values current material editor form to the RevigoMaterial object associated with the material.
		/// 
		/// Since this is the cleanup step after the user has been modified material parameters, this is usually the place to modify
		/// parameter values to make sure they are within the range that RevigoMaterial, and the .igm xml format.
		/// Furthermore, this method MUST create the proper subclass for that purpose, which is also common functions / places to modify.
		/// </summary>
		private void SaveCurrentMaterial()
		{
			// This is null when nothing is selected, and after FilterMaterials resets the
			// selection. Without the guard, the controls' values would be written onto no material
			// or onto a stale one.
			if (currentMaterial == null)
			{
				return;
			}
			
            //Create the actual runtime subclass of RevigoMaterial needed to fulfill our heart's desires...
			switch (((MaterialTypeItem)cbxMaterialType.SelectedItem).type)
			{
				case RevigoMaterialType.Matte:
					// Each save builds a new object that carries only the name. Every field is
					// then rewritten from the controls, so a value that no control writes back is
					// not kept.
					currentMaterial.revigoMat = new RevigoMatteMaterial(currentMaterial.revigoMat.GetName());
					break;
				case RevigoMaterialType.Glossy:
					currentMaterial.revigoMat = new RevigoGlossyMaterial(currentMaterial.revigoMat.GetName());
					break;
				case RevigoMaterialType.Metal:
					currentMaterial.revigoMat = new RevigoMetalMaterial(currentMaterial.revigoMat.GetName());
					break;
				case RevigoMaterialType.Transparent:
					currentMaterial.revigoMat = new RevigoTransparentMaterial(currentMaterial.revigoMat.GetName());
					break;
				case RevigoMaterialType.CoatedMetal:
					currentMaterial.revigoMat = new RevigoCoatedMetalMaterial(currentMaterial.revigoMat.GetName());
					break;
				case RevigoMaterialType.External:
					currentMaterial.revigoMat = new RevigoExternalMaterial(currentMaterial.revigoMat.GetName());
					break;
			}

			currentMaterial.revigoMat.Exponent = (float) sldSmoothness.Value;
			currentMaterial.revigoMat.IOR = (float) sldReflectivity.Value;
			currentMaterial.revigoMat.Translucency = (float) sldTranslucency.Value;
			currentMaterial.revigoMat.Sigma = (float) sldRoughness.Value;
			currentMaterial.revigoMat.GlossyTransparent = chkForstedGlass.Checked;
			currentMaterial.revigoMat.NkName = cbxNk.SelectedItem.ToString();
			// Each colour byte is scaled to 0..1: R=128 becomes 0.502. LoadCurrentMaterial
			// multiplies by 255 and truncates to get back 128.
			currentMaterial.revigoMat.Color = new Vec3f((float)colorSelector.BackColor.R/255.0f, (float)colorSelector.BackColor.G / 255.0f, (float)colorSelector.BackColor.B / 255.0f);
			
			currentMaterial.revigoMat.Albedo = new RevigoTexture();
			currentMaterial.revigoMat.Albedo.filename = textureAlbedo.TexturePath;
			currentMaterial.revigoMat.Albedo.aspectRatio = textureAlbedo.AspectRatio;
			// The control's sample width is divided by 1000 for storage, so the control default of
			// 1000 is stored as 1.0. LoadCurrentMaterial multiplies by 1000 again.
			currentMaterial.revigoMat.Albedo.sampleWidth = textureAlbedo.SampleWidth/1000.0f;

			if (radioImage.Checked)
			{
				currentMaterial.revigoMat.UseTexture = true;
			}
			else
			{
				currentMaterial.revigoMat.UseTexture = false;
			}

			currentMaterial.revigoMat.Bump = new RevigoTexture();
			currentMaterial.revigoMat.Bump.filename = textureBump.TexturePath;
			currentMaterial.revigoMat.Bump.aspectRatio = textureBump.AspectRatio;
			currentMaterial.revigoMat.Bump.sampleWidth = textureBump.SampleWidth/1000.0f;
			// The bump size is shown in mm and stored divided by 1000: 2.5 mm is stored as 0.0025.
			currentMaterial.revigoMat.Bump.b = (float) numBumpSize.Value/1000.0f;

			currentMaterial.revigoMat.ExternalMaterialPath = txtMaterialFile.Text;
			currentMaterial.revigoMat.ExternalMaterialRootName = externalMaterialRootName;
			
			// External sample width uses the same mm-to-stored scale: 1000 mm is stored as 1.0.
			currentMaterial.revigoMat.ExternalMaterialSampleWidth = (float) numExternalSampleWidth.Value/1000.0f;
			currentMaterial.revigoMat.ExternalMaterialAspectRatio = (float) numExternalAspectRatio.Value;

            //Check if we've changed the preview image picturebox. If so, update our belov'd preview material image!
            if (picPreview.Image == standardPreviewImage)
            {
                // Only the exact standard image instance counts as "no preview". Any other image,
                // including one taken from the download browser, is kept as the material's
                // preview.
                currentMaterial.revigoMat.PreviewImageBitmap = null;
            }
            else
            {
                // new Bitmap copies the pixels, so the stored preview does not depend on the image
                // the picture box holds.
                currentMaterial.revigoMat.PreviewImageBitmap = new Bitmap(picPreview.Image); 
            }
		}

		/// <summary>
		/// Initializes the material editor form with the values for the particular RevigoMaterial subclass we are editing
		/// 
		/// We'll be following this design principle: If the user isn't actively doing anything, then all the values what the user sees
		/// should be what will be exported. Since SaveCurrentMaterial will update each change made by the user autmatically we want to
		/// use defaults (that we xertain will be used if the user doesn't change anything) from RevigoMatteMaterial [] etc as defaults.
		/// 
		/// THIS IS THE TEMPLATE INITIALIZER
		/// NOTE THAT MOST METHODS IN THIS SECTION ARE ALSO INTERESTING.
		/// </summary>
		private void LoadCurrentMaterial()
		{
			if (currentMaterial == null)
			{
				return;
			}
			
			RevigoMatteMaterial defaultMatte = new RevigoMatteMaterial("");

            // The trycatch blokcs are necessary when initializing matte materials, since they don't have 
            // these parameters, but are set to regular indigo defaults.
			try { sldSmoothness.Value = (decimal)currentMaterial.revigoMat.Exponent; }
			catch (Exception) { sldSmoothness.Value = (decimal)defaultMatte.Exponent; }
			
			try { sldReflectivity.Value = (decimal)currentMaterial.revigoMat.IOR; }
			catch (Exception) { sldReflectivity.Value = (decimal)defaultMatte.IOR; }

			try { sldTranslucency.Value = (decimal)currentMaterial.revigoMat.Translucency; }
			catch (Exception) { sldTranslucency.Value = (decimal)defaultMatte.Translucency; }

			try { sldRoughness.Value = (decimal)currentMaterial.revigoMat.Sigma; }
			catch (Exception) { sldRoughness.Value = (decimal)defaultMatte.Sigma; }
			
			chkForstedGlass.Checked = currentMaterial.revigoMat.GlossyTransparent;
			
			if (currentMaterial.revigoMat.NkName != null)
			{
				try { cbxNk.SelectedItem = currentMaterial.revigoMat.NkName; }
				catch (Exception) { cbxNk.SelectedItem = defaultMatte.NkName; }
			}

			if (currentMaterial.revigoMat.UseTexture)
			{
				radioImage.Checked = true;
			}
			else
			{
				radioColor.Checked = true;
			}

			colorSelector.BackColor = Color.FromArgb((int)(255 * currentMaterial.revigoMat.Color.x), (int)(255 * currentMaterial.revigoMat.Color.y), (int)(255 * currentMaterial.revigoMat.Color.z));

			textureAlbedo.Reset();
			if (currentMaterial.revigoMat.Albedo != null)
			{
				try { textureAlbedo.AspectRatio = currentMaterial.revigoMat.Albedo.aspectRatio; } catch (Exception) { }
				try { textureAlbedo.SampleWidth = currentMaterial.revigoMat.Albedo.sampleWidth*1000.0f; } catch (Exception) { }
				
				textureAlbedo.TexturePath = currentMaterial.revigoMat.Albedo.filename;
			}

			textureBump.Reset();
			if (currentMaterial.revigoMat.Bump != null)
			{
				try { textureBump.AspectRatio = currentMaterial.revigoMat.Bump.aspectRatio; } catch (Exception) { }
				try { textureBump.SampleWidth = currentMaterial.revigoMat.Bump.sampleWidth*1000.0f; } catch (Exception) { }
				try { numBumpSize.Value = (decimal) (currentMaterial.revigoMat.Bump.b*1000.0f); } catch (Exception) { numBumpSize.Value = 0; }
				textureBump.TexturePath = currentMaterial.revigoMat.Bump.filename;
			}

			txtMaterialFile.Text = currentMaterial.revigoMat.ExternalMaterialPath;
			externalMaterialRootName = currentMaterial.revigoMat.ExternalMaterialRootName;

			// The fallback of 1000 mm corresponds to a stored width of 1.0.
			try { numExternalSampleWidth.Value = (decimal)(currentMaterial.revigoMat.ExternalMaterialSampleWidth*1000.0f); } catch (Exception) { numExternalSampleWidth.Value = 1000; }
			try { numExternalAspectRatio.Value = (decimal)currentMaterial.revigoMat.ExternalMaterialAspectRatio; } catch (Exception) { numExternalAspectRatio.Value = (decimal)1.333; }

			if (currentMaterial.revigoMat.PreviewImageBitmap != null)
			{
				picPreview.Image = currentMaterial.revigoMat.PreviewImageBitmap;
			}
			else
			{
				picPreview.Image = standardPreviewImage;
			}

			//Select the material type in the cbxMaterialType-combobox (and yes, doing teh through the selected index doesn;t seem to work)
			SetMaterialType(currentMaterial.revigoMat.GetMatType());

			//Update the UI to show these updated values...
			ChangeUI();
		}

		private void ChangeUI()
		{
			// SelectedIndexChanged on the type drop-down can fire before any material is loaded.
			// Those calls change nothing.
			if (currentMaterial == null || cbxMaterialType.SelectedItem == null)
			{
				return;
			}
            //Check what type of material we are editing, and show the proper controls for that material. 
            //That is, matte material has absolutely no use of an IOR slider, so we won't show that if We're editing a matte material, etc.
			switch(((MaterialTypeItem)cbxMaterialType.SelectedItem).type)
			{
				case RevigoMaterialType.Matte:
					pnlColor.Show();
					pnlTranslucency.Show();
					pnlFrostedGlass.Hide();		
					pnlNkDropdown.Hide();	
					pnlSmoothness.Hide();		
					pnlReflectivity.Hide();		
					pnlRoughness.Show();	
					pnlBump.Show();	
					pnlExternal.Hide();
					sepProperties.Show();
					break;
				
				case RevigoMaterialType.Glossy:
					pnlColor.Show();
					pnlTranslucency.Show();
					pnlFrostedGlass.Hide();		
					pnlNkDropdown.Hide();	
					pnlSmoothness.Show();		
					pnlReflectivity.Show();		
					pnlRoughness.Hide();
					pnlBump.Show();
					pnlExternal.Hide();
					sepProperties.Show();
					break;

				case RevigoMaterialType.Transparent:
					pnlColor.Show();
					pnlReflectivity.Show();
					pnlTranslucency.Hide();
					pnlFrostedGlass.Show();		
					pnlNkDropdown.Hide();	
					pnlRoughness.Hide();
					pnlBump.Show();
					pnlExternal.Hide();
					// Smoothness is shown for Transparent only when frosted glass is ticked. The
					// checkbox's CheckedChanged calls UpdateMaterialParameters, so ticking it
					// re-runs this switch.
					if (chkForstedGlass.Checked)
					{
						pnlSmoothness.Show();
					}
					else
					{
						pnlSmoothness.Hide();
					}
					sepProperties.Show();
					break;

				case RevigoMaterialType.Metal:
					pnlReflectivity.Hide();
					pnlTranslucency.Hide();
					pnlFrostedGlass.Hide();		
					pnlSmoothness.Show();		
					pnlColor.Hide();			
					pnlNkDropdown.Show();	
					pnlRoughness.Hide();
					pnlBump.Show();
					pnlExternal.Hide();
					sepProperties.Show();
					break;

				case RevigoMaterialType.CoatedMetal:
					pnlReflectivity.Hide();
					pnlTranslucency.Hide();
					pnlFrostedGlass.Hide();		
					pnlSmoothness.Hide();		
					pnlColor.Hide();			
					pnlNkDropdown.Hide();	
					pnlRoughness.Hide();
					pnlBump.Hide();
					pnlExternal.Hide();
					sepProperties.Show();
					break;

				case RevigoMaterialType.Translucent:
					pnlReflectivity.Hide();
					pnlTranslucency.Hide();
					pnlFrostedGlass.Hide();		
					pnlSmoothness.Hide();		
					pnlColor.Hide();			
					pnlNkDropdown.Hide();	
					pnlRoughness.Hide();
					pnlBump.Hide();
					pnlExternal.Hide();
					sepProperties.Show();
					break;

				case RevigoMaterialType.External:	//External (External material)
					pnlReflectivity.Hide();
					pnlTranslucency.Hide();
					pnlFrostedGlass.Hide();		
					pnlSmoothness.Hide();		
					pnlColor.Hide();			
					pnlNkDropdown.Hide();	
					pnlRoughness.Hide();
					pnlBump.Hide();
					pnlExternal.Show();
					sepProperties.Hide();
					break;
			}
		}

		private void pnlColor_MouseClick(object sender, MouseEventArgs e)
		{
			//Make sure we allow full colour selection
			colorDialog1.AllowFullOpen = true;
			colorDialog1.FullOpen = true;
			colorDialog1.Color = colorSelector.BackColor;
			DialogResult result = colorDialog1.ShowDialog();

			if (result == DialogResult.OK)
			{
				colorSelector.BackColor = colorDialog1.Color; 
			}
		}
        #endregion
    
        #region External Material
        //Triggered when the user clicks on the download Material button 
        //	–Opens download dialog(display all materials available for download
        //	where user can select a file)	
        //– Open file download dialog and save to a local folder.If the file is zip 
        //	unzip it to a folder, otherwise save the downloaded pigm or igm file to the folder
        //	(advanced materials, pigm or igm or igz file types)
        private void btnOnlineDB_Click(object sender, EventArgs e)
        {
            //The dialog we've designed for the online material database
            OnlineMaterialBrowser dialog = new OnlineMaterialBrowser();
            dialog.ShowDialog();
			try
			{
				//User downloaded a material
				if (dialog.DialogResult == DialogResult.OK)
				{
					//Create Indigo Data directory if it doens't exist
					if (!Directory.Exists(RevigoConstants.App_Dir))
					{
						Directory.CreateDirectory(RevigoConstants.App_Dir);
					}
					
					//Use the number of seconds elapsed since DateTime.MinValue as a unique folder name
					TimeSpan t = DateTime.Now - DateTime.MinValue;
					// The folder name is the whole number of seconds since DateTime.MinValue, so
					// each download that starts in a later second gets its own folder under
					// App_Dir.
					long seconds = (long)t.TotalSeconds;

					string directory = RevigoConstants.App_Dir + "\\" + seconds.ToString() + "\\";
					// Path.GetFileName keeps only the last path segment of the display name plus
					// the URL's extension. A name such as "sub\Brick" with a ".pigm" URL becomes
					// "Brick.pigm".
					string fileName = Path.GetFileName(dialog.selectedMaterial.lblName.Text + Path.GetExtension(dialog.selectedMaterial.materialFileUrl));
					// The name is checked before any folder is created or any download starts, so
					// a name that resolves outside the new folder leaves nothing behind on disk.
					if (!IsInsideDirectory(directory, fileName))
						throw new Exception("Invalid material file name.");
					Directory.CreateDirectory(directory);
					
					//do the download
					DownloadForm downloadForm = new DownloadForm(dialog.selectedMaterial.materialFileUrl, (directory + fileName));
					downloadForm.StartPosition = FormStartPosition.CenterScreen;
					downloadForm.ShowDialog();
					// Only a Cancel result counts as a failed download.
					if (downloadForm.DialogResult == DialogResult.Cancel)
						throw new Exception("Download failed.");
					
					
					//unzip
					var fi = new FileInfo(directory + fileName);
					if (fi.Extension == ".pigm")
					{
						string internalFileName = "";
						using (ZipFile zip = ZipFile.Read(directory + fileName))
						{
							foreach (ZipEntry entry in zip)
							{
								// Every entry is checked before any entry is extracted. An archive
								// with even one entry that resolves outside the folder is rejected
								// whole, and nothing is extracted from it.
								if (!IsInsideDirectory(directory, entry.FileName))
									throw new Exception("The material archive contains an entry outside of its folder: " + entry.FileName);
							}
							foreach (ZipEntry entry in zip)
							{
								entry.Extract(directory);
							}
						}

						var d = new DirectoryInfo(directory);
						foreach (var file in d.GetFiles())
						{
							// The first .igm in the folder listing becomes the material file. If
							// there is none, fileName ends up empty and the root-name lookup below
							// runs on the folder path itself.
							if (file.Extension == ".igm")
							{
								internalFileName = file.Name;
								break;
							}
						}
						// The archive is deleted after extraction, so only the extracted files
						// stay in the folder.
						File.Delete(directory + fileName);
						fileName = internalFileName;
					}
					
					//Caching a very important string that tells is how deep down into the external material hierarchy
					//the root material is (the actual material (probably?) which is selected in the drop-down of Indigo that the user should choose)
					//All this hassle because we need to tell exactly that in the .igm format.
					string rootName = findRootMaterial(directory + fileName);
					// An empty root name aborts here, before the cached root name, material type,
					// file path or preview change.
					if (rootName == "")
					{
						throw new Exception("Could not find the root material name of the selected external material.");
					}
					externalMaterialRootName = rootName;


                    //After we've decompressed the files and found the root material, we chance the UI to 
                    //reflect the fact we're editing an external material, and update the picture.
					SetMaterialType(RevigoMaterialType.External);
					// This preview is not the standard image, so the next save stores it with the
					// material.
					picPreview.Image = dialog.selectedMaterial.previewPicture.Image;
					txtMaterialFile.Text = directory + fileName;
					TryGetAspectRatioForExternalMat();
				}

			}
			catch (Exception ex)
			{
				RevigoUtils.ErrorMessage(ex.Message, "");
			}
        }

        //@brief: Checks that a relative path, combined with the given directory, stays inside that directory
        private static bool IsInsideDirectory(string baseDirectory, string relativePath)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            // The trailing separator stops a sibling folder from passing the prefix test. Without
            // it, base "C:\A\1" would match "C:\A\10\x.igm".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so "..\x.igm" under "C:\A\1\" becomes
            // "C:\A\x.igm" and fails the prefix test.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The comparison ignores case, to match how Windows treats file paths.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        //@brief: Determines the aspect ratio (width/height) from the first image next to the selected material file
        private void TryGetAspectRatioForExternalMat()
        {
            // If the file does not exist, the aspect ratio keeps its current value.
            if (!File.Exists(txtMaterialFile.Text)) 
                return; 
            var fi = new FileInfo(txtMaterialFile.Text); 
            var dir = fi.Directory;
            var files = dir.GetFiles(); 
            foreach (var file in files)
            {
                try
                {
                    // Files that are not images throw and are skipped. The first file in the
                    // folder listing that loads with a nonzero size decides the ratio.
                    var img = Image.FromFile(file.FullName);
                    if (img.Width > 0 && img.Height > 0)
                    {
                        // The ratio is width divided by height: 1024×768 gives 1.333, the
                        // control's default. A ratio outside the control's range of 0.001 to 20
                        // throws, and the next file is tried.
                        numExternalAspectRatio.Value = img.Width / (decimal)img.Height;
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
		// @brief: finds the root material name of an external (.igm) material file 
		//         (that is, it goes to the deepest level of material nesting
		//		   and grabs the name of the material).
		//        Arguably one of the more complex functions of the pluggin, it uses a
		//		  reasonably complex XML reader with extensive culling of unwanted sections
		//		  and let's you reider through the entire XML file recursively opening as
		//		  many materials as needed to get to the root.
		private string findRootMaterial(string igmPath)
		{
			try
			{
				var xmlReader = new XmlTextReader(igmPath);
				// With a null resolver, no external DTDs or entities referenced by the file are
				// fetched.
				xmlReader.XmlResolver = null;
				xmlReader.ReadToDescendant("material");
				
			    // If the file has no "material" element, ReadToDescendant leaves the reader
			    // elsewhere, and the method returns an empty string.
			    if (xmlReader.Name != "material")
					return ""; 
				
                //Traverse all the named materials, removing a material name once we find a material that uses a certain name
                //the only one left is the root material name after traversing all materials! 
				var materialNames = new List<string>();
                //Reader for the subtree of each material element
				XmlReader subReader;
				// Each material adds its own name and removes the names it references through
				// a_name and b_name. A reference only removes a name that has already been added,
				// so referenced materials must appear earlier in the file. For the order B, C, A
				// (A refers to B and C), the list goes [B], [B,C], then [A], so A is the root.
				do
				{
					subReader = xmlReader.ReadSubtree();
					// Read moves onto the material element itself. ReadStartElement then steps
					// inside it, so the sibling search for "name" looks among its children.
					subReader.Read();
					subReader.ReadStartElement();
					if(subReader.ReadToNextSibling("name")) //Gets the material name
						materialNames.Add(subReader.ReadElementContentAsString());
					// ReadToFollowing searches any depth within this material's subtree, not only
					// its direct children.
					if(subReader.ReadToFollowing("a_name")) //Gets a name of an internal material in this material (name i.e.: igmMaterialX)
						materialNames.Remove(subReader.ReadElementContentAsString());
					if (subReader.ReadToFollowing("b_name")) //Gets a name of an internal material in this material (name i.e.: igmMaterialY)
						materialNames.Remove(subReader.ReadElementContentAsString());
									
				} while (xmlReader.ReadToFollowing("material")); //<-------- The crucial loop
				
                
				// A single remaining name is the root. Otherwise, names containing "null" in any
				// case are dropped and the count is tested again. Two or more remaining names give
				// an empty string.
				if(materialNames.Count == 1)
					return materialNames[0];
				
                //Remove "null" material if present, since that is not a root in Indigo.
				materialNames.RemoveAll(s => s.ToLower().Contains("null"));
				if(materialNames.Count == 1)
					return materialNames[0];
				
				return "";
			}
			catch (Exception e)
			{
				RevigoUtils.ErrorMessage(e.Message, "");
				return "";
			}
		}
        #endregion

		#region External Material manual adding
        //This function simply gets a useful name for the underlying material, and sets the txtMaterialFile text-field to be able to say 
        //that we screwed up in case we haven't chosen a material file correctly...
		private void btnSelectMaterial_Click(object sender, EventArgs e)
		{
			try
			{
				openFileDialog1.FileName = ""; 
				openFileDialog1.Title = "Select igm/pigm file...";
				DialogResult result = openFileDialog1.ShowDialog();
			
				if (result == DialogResult.OK)
				{
					string rootName = findRootMaterial(openFileDialog1.FileName);
					if (rootName == "")
					{
						throw new Exception("Could not find the root material name of the selected external material.");
					}
					externalMaterialRootName = rootName;
					txtMaterialFile.Text = openFileDialog1.FileName;
					TryGetAspectRatioForExternalMat();
				}
			}
			catch (Exception ex)
			{
				RevigoUtils.ErrorMessage(ex.Message, "");
			}
		}
        #endregion

        //Called after the window has been shown: clears the filter so that every material is displayed,
        //then loops through the materials list until it finds the currently selected material, and keeps that material as the one currently of interest, and loads that material!
		private void MaterialsForm_Shown(object sender, EventArgs e)
		{
            materialFilter.Text = "";
            FilterMaterials("");
			
			//Set the selected item when the form is opened if a material is selected
			if (selectMaterial != null)
			{
				foreach (RevigoMaterialItem material in allRevitMaterials)
				{
					// Materials are matched by element Id. Setting SelectedItem raises the
					// selection event, which loads that material. If there is no match, the first
					// listed material stays selected.
					if (material.revitMat.Id == selectMaterial.Id)
					{
						materialsList.SelectedItem = material;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer materialEditorContainer;
		private System.Windows.Forms.TextBox materialFilter;
		private System.Windows.Forms.ListBox materialsList;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ComboBox cbxMaterialType;
		private System.Windows.Forms.Panel colorSelector;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.FlowLayoutPanel flowControl;
		private System.Windows.Forms.Panel pnlReflectivity;
		private RevigoControls.RevigoSlider sldReflectivity;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel pnlColor;
		private System.Windows.Forms.Panel pnlBackground;
		private RevigoControls.Seperator seperator1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel pnlSmoothness;
		private RevigoControls.RevigoSlider sldSmoothness;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel pnlTranslucency;
		private RevigoControls.RevigoSlider sldTranslucency;
		private System.Windows.Forms.Label label4;
		private RevigoControls.Seperator sepAppearance;
		private RevigoControls.Seperator sepProperties;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton radioColor;
		private System.Windows.Forms.RadioButton radioImage;
		private RevigoControls.TextureControl textureAlbedo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel pnlFrostedGlass;
		private System.Windows.Forms.CheckBox chkForstedGlass;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Panel pnlNkDropdown;
		private System.Windows.Forms.ComboBox cbxNk;
		private System.Windows.Forms.Panel pnlRoughness;
		private RevigoControls.RevigoSlider sldRoughness;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Panel pnlBump;
		private System.Windows.Forms.NumericUpDown numBumpSize;
		private RevigoControls.TextureControl textureBump;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.PictureBox picPreview;
		private System.Windows.Forms.Label lblPreset;
		private System.Windows.Forms.ComboBox cbxPreset;
		private System.Windows.Forms.Button btnOnlineDB;
		private System.Windows.Forms.Panel pnlExternal;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.NumericUpDown numExternalSampleWidth;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.TextBox txtMaterialFile;
		private System.Windows.Forms.Button btnSelectMaterial;
		private System.Windows.Forms.NumericUpDown numExternalAspectRatio;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label3;

		private void InitializeComponent()
		{
			this.materialEditorContainer = new System.Windows.Forms.SplitContainer();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.materialFilter = new System.Windows.Forms.TextBox();
			this.materialsList = new System.Windows.Forms.ListBox();
			this.pnlBackground = new System.Windows.Forms.Panel();
			this.flowControl = new System.Windows.Forms.FlowLayoutPanel();
			this.sepAppearance = new RevigoControls.Seperator();
			this.pnlExternal = new System.Windows.Forms.Panel();
			this.txtMaterialFile = new System.Windows.Forms.TextBox();
			this.btnSelectMaterial = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.numExternalAspectRatio = new System.Windows.Forms.NumericUpDown();
			this.label13 = new System.Windows.Forms.Label();
			this.numExternalSampleWidth = new System.Windows.Forms.NumericUpDown();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.pnlFrostedGlass = new System.Windows.Forms.Panel();
			this.chkForstedGlass = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.pnlColor = new System.Windows.Forms.Panel();
			this.textureAlbedo = new RevigoControls.TextureControl();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.radioColor = new System.Windows.Forms.RadioButton();
			this.radioImage = new System.Windows.Forms.RadioButton();
			this.colorSelector = new System.Windows.Forms.Panel();
			this.pnlBump = new System.Windows.Forms.Panel();
			this.label12 = new System.Windows.Forms.Label();
			this.numBumpSize = new System.Windows.Forms.NumericUpDown();
			this.textureBump = new RevigoControls.TextureControl();
			this.label9 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.sepProperties = new RevigoControls.Seperator();
			this.pnlNkDropdown = new System.Windows.Forms.Panel();
			this.cbxNk = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.pnlRoughness = new System.Windows.Forms.Panel();
			this.sldRoughness = new RevigoControls.RevigoSlider();
			this.label10 = new System.Windows.Forms.Label();
			this.pnlReflectivity = new System.Windows.Forms.Panel();
			this.sldReflectivity = new RevigoControls.RevigoSlider();
			this.label8 = new System.Windows.Forms.Label();
			this.pnlSmoothness = new System.Windows.Forms.Panel();
			this.sldSmoothness = new RevigoControls.RevigoSlider();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlTranslucency = new System.Windows.Forms.Panel();
			this.sldTranslucency = new RevigoControls.RevigoSlider();
			this.label4 = new System.Windows.Forms.Label();
			this.btnOnlineDB = new System.Windows.Forms.Button();
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.lblPreset = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.seperator1 = new RevigoControls.Seperator();
			this.cbxPreset = new System.Windows.Forms.ComboBox();
			this.cbxMaterialType = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.btnCancel = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.materialEditorContainer.Panel1.SuspendLayout();
			this.materialEditorContainer.Panel2.SuspendLayout();
			this.materialEditorContainer.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.pnlBackground.SuspendLayout();
			this.flowControl.SuspendLayout();
			this.pnlExternal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numExternalAspectRatio)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numExternalSampleWidth)).BeginInit();
			this.pnlFrostedGlass.SuspendLayout();
			this.pnlColor.SuspendLayout();
			this.pnlBump.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numBumpSize)).BeginInit();
			this.pnlNkDropdown.SuspendLayout();
			this.pnlRoughness.SuspendLayout();
			this.pnlReflectivity.SuspendLayout();
			this.pnlSmoothness.SuspendLayout();
			this.pnlTranslucency.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// materialEditorContainer
			// 
			this.materialEditorContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.materialEditorContainer.Location = new System.Drawing.Point(12, 12);
			this.materialEditorContainer.Name = "materialEditorContainer";
			this.materialEditorContainer.Panel1.Controls.Add(this.groupBox1);
			this.materialEditorContainer.Panel1MinSize = 250;
			this.materialEditorContainer.Panel2.Controls.Add(this.pnlBackground);
			this.materialEditorContainer.Size = new System.Drawing.Size(760, 509);
			this.materialEditorContainer.SplitterDistance = 250;
			this.materialEditorContainer.SplitterIncrement = 2;
			this.materialEditorContainer.TabIndex = 3;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.materialFilter);
			this.groupBox1.Controls.Add(this.materialsList);
			this.groupBox1.Location = new System.Drawing.Point(3, 4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(244, 502);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Materials";
			// 
			// materialFilter
			// 
			this.materialFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.materialFilter.Location = new System.Drawing.Point(6, 19);
			this.materialFilter.MaxLength = 256;
			this.materialFilter.Name = "materialFilter";
			this.materialFilter.Size = new System.Drawing.Size(232, 20);
			this.materialFilter.TabIndex = 0;
			this.materialFilter.Tag = "";
			this.materialFilter.TextChanged += new System.EventHandler(this.materialFilter_TextChanged);
			// 
			// materialsList
			// 
			this.materialsList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.materialsList.FormattingEnabled = true;
			this.materialsList.Location = new System.Drawing.Point(6, 46);
			this.materialsList.Name = "materialsList";
			this.materialsList.Size = new System.Drawing.Size(232, 446);
			this.materialsList.TabIndex = 1;
			this.materialsList.SelectedIndexChanged += new System.EventHandler(this.materialsList_SelectedIndexChanged);
			// 
			// pnlBackground
			// 
			this.pnlBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBackground.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.pnlBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlBackground.Controls.Add(this.flowControl);
			this.pnlBackground.Controls.Add(this.btnOnlineDB);
			this.pnlBackground.Controls.Add(this.picPreview);
			this.pnlBackground.Controls.Add(this.lblPreset);
			this.pnlBackground.Controls.Add(this.label2);
			this.pnlBackground.Controls.Add(this.seperator1);
			this.pnlBackground.Controls.Add(this.cbxPreset);
			this.pnlBackground.Controls.Add(this.cbxMaterialType);
			this.pnlBackground.Location = new System.Drawing.Point(3, 4);
			this.pnlBackground.Name = "pnlBackground";
			this.pnlBackground.Size = new System.Drawing.Size(500, 502);
			this.pnlBackground.TabIndex = 14;
			// 
			// flowControl
			// 
			this.flowControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.flowControl.AutoScroll = true;
			this.flowControl.Controls.Add(this.sepAppearance);
			this.flowControl.Controls.Add(this.pnlExternal);
			this.flowControl.Controls.Add(this.pnlFrostedGlass);
			this.flowControl.Controls.Add(this.pnlColor);
			this.flowControl.Controls.Add(this.pnlBump);
			this.flowControl.Controls.Add(this.sepProperties);
			this.flowControl.Controls.Add(this.pnlNkDropdown);
			this.flowControl.Controls.Add(this.pnlRoughness);
			this.flowControl.Controls.Add(this.pnlReflectivity);
			this.flowControl.Controls.Add(this.pnlSmoothness);
			this.flowControl.Controls.Add(this.pnlTranslucency);
			this.flowControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowControl.Location = new System.Drawing.Point(3, 159);
			this.flowControl.Name = "flowControl";
			this.flowControl.Size = new System.Drawing.Size(492, 338);
			this.flowControl.TabIndex = 13;
			this.flowControl.WrapContents = false;
			// 
			// sepAppearance
			// 
			this.sepAppearance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sepAppearance.AutoSize = true;
			this.sepAppearance.LabelText = "Material Appearance";
			this.sepAppearance.Location = new System.Drawing.Point(3, 3);
			this.sepAppearance.MaximumSize = new System.Drawing.Size(4000, 19);
			this.sepAppearance.MinimumSize = new System.Drawing.Size(0, 19);
			this.sepAppearance.Name = "sepAppearance";
			this.sepAppearance.Size = new System.Drawing.Size(465, 19);
			this.sepAppearance.TabIndex = 14;
			// 
			// pnlExternal
			// 
			this.pnlExternal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlExternal.AutoSize = true;
			this.pnlExternal.Controls.Add(this.txtMaterialFile);
			this.pnlExternal.Controls.Add(this.btnSelectMaterial);
			this.pnlExternal.Controls.Add(this.label16);
			this.pnlExternal.Controls.Add(this.numExternalAspectRatio);
			this.pnlExternal.Controls.Add(this.label13);
			this.pnlExternal.Controls.Add(this.numExternalSampleWidth);
			this.pnlExternal.Controls.Add(this.label15);
			this.pnlExternal.Controls.Add(this.label14);
			this.pnlExternal.Location = new System.Drawing.Point(3, 28);
			this.pnlExternal.Name = "pnlExternal";
			this.pnlExternal.Size = new System.Drawing.Size(465, 83);
			this.pnlExternal.TabIndex = 12;
			// 
			// txtMaterialFile
			// 
			this.txtMaterialFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMaterialFile.Location = new System.Drawing.Point(163, 8);
			this.txtMaterialFile.Name = "txtMaterialFile";
			this.txtMaterialFile.ReadOnly = true;
			this.txtMaterialFile.Size = new System.Drawing.Size(252, 20);
			this.txtMaterialFile.TabIndex = 17;
			// 
			// btnSelectMaterial
			// 
			this.btnSelectMaterial.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectMaterial.Location = new System.Drawing.Point(418, 6);
			this.btnSelectMaterial.Name = "btnSelectMaterial";
			this.btnSelectMaterial.Size = new System.Drawing.Size(44, 23);
			this.btnSelectMaterial.TabIndex = 16;
			this.btnSelectMaterial.Text = "...";
			this.btnSelectMaterial.UseVisualStyleBackColor = true;
			this.btnSelectMaterial.Click += new System.EventHandler(this.btnSelectMaterial_Click);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(248, 36);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(23, 13);
			this.label16.TabIndex = 15;
			this.label16.Text = "mm";
			// 
			// numExternalAspectRatio
			// 
			this.numExternalAspectRatio.DecimalPlaces = 3;
			this.numExternalAspectRatio.Location = new System.Drawing.Point(163, 60);
			this.numExternalAspectRatio.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.numExternalAspectRatio.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
			this.numExternalAspectRatio.Name = "numExternalAspectRatio";
			this.numExternalAspectRatio.Size = new System.Drawing.Size(79, 20);
			this.numExternalAspectRatio.TabIndex = 6;
			this.numExternalAspectRatio.Value = new decimal(new int[] {
            1333,
            0,
            0,
            196608});
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(16, 62);
			this.label13.MinimumSize = new System.Drawing.Size(100, 0);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(110, 13);
			this.label13.TabIndex = 5;
			this.label13.Text = "Texture Aspect Ratio:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// numExternalSampleWidth
			// 
			this.numExternalSampleWidth.DecimalPlaces = 3;
			this.numExternalSampleWidth.Location = new System.Drawing.Point(163, 34);
			this.numExternalSampleWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numExternalSampleWidth.Name = "numExternalSampleWidth";
			this.numExternalSampleWidth.Size = new System.Drawing.Size(79, 20);
			this.numExternalSampleWidth.TabIndex = 6;
			this.numExternalSampleWidth.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(26, 36);
			this.label15.MinimumSize = new System.Drawing.Size(100, 0);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(100, 13);
			this.label15.TabIndex = 5;
			this.label15.Text = "Sample Width:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(26, 11);
			this.label14.MinimumSize = new System.Drawing.Size(100, 0);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(100, 13);
			this.label14.TabIndex = 5;
			this.label14.Text = "Material File:";
			this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlFrostedGlass
			// 
			this.pnlFrostedGlass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlFrostedGlass.AutoSize = true;
			this.pnlFrostedGlass.Controls.Add(this.chkForstedGlass);
			this.pnlFrostedGlass.Controls.Add(this.label7);
			this.pnlFrostedGlass.Location = new System.Drawing.Point(3, 117);
			this.pnlFrostedGlass.Name = "pnlFrostedGlass";
			this.pnlFrostedGlass.Size = new System.Drawing.Size(465, 21);
			this.pnlFrostedGlass.TabIndex = 12;
			// 
			// chkForstedGlass
			// 
			this.chkForstedGlass.AutoSize = true;
			this.chkForstedGlass.Location = new System.Drawing.Point(163, 4);
			this.chkForstedGlass.Name = "chkForstedGlass";
			this.chkForstedGlass.Size = new System.Drawing.Size(15, 14);
			this.chkForstedGlass.TabIndex = 6;
			this.chkForstedGlass.UseVisualStyleBackColor = true;
			this.chkForstedGlass.CheckedChanged += new System.EventHandler(this.UpdateMaterialParameters);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(26, 4);
			this.label7.MinimumSize = new System.Drawing.Size(100, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(100, 13);
			this.label7.TabIndex = 5;
			this.label7.Text = "Frosted Glass:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlColor
			// 
			this.pnlColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlColor.AutoSize = true;
			this.pnlColor.Controls.Add(this.textureAlbedo);
			this.pnlColor.Controls.Add(this.label6);
			this.pnlColor.Controls.Add(this.label5);
			this.pnlColor.Controls.Add(this.radioColor);
			this.pnlColor.Controls.Add(this.radioImage);
			this.pnlColor.Controls.Add(this.colorSelector);
			this.pnlColor.Location = new System.Drawing.Point(3, 144);
			this.pnlColor.Name = "pnlColor";
			this.pnlColor.Size = new System.Drawing.Size(465, 116);
			this.pnlColor.TabIndex = 12;
			// 
			// textureAlbedo
			// 
			this.textureAlbedo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textureAlbedo.AspectRatio = 0F;
			this.textureAlbedo.Location = new System.Drawing.Point(160, 36);
			this.textureAlbedo.MaximumSize = new System.Drawing.Size(2000, 77);
			this.textureAlbedo.MinimumSize = new System.Drawing.Size(0, 77);
			this.textureAlbedo.Name = "textureAlbedo";
			this.textureAlbedo.SampleWidth = 1000F;
			this.textureAlbedo.Size = new System.Drawing.Size(302, 77);
			this.textureAlbedo.TabIndex = 13;
			this.textureAlbedo.TexturePath = "";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(26, 11);
			this.label6.MinimumSize = new System.Drawing.Size(100, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 13);
			this.label6.TabIndex = 5;
			this.label6.Text = "Colour:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(26, 38);
			this.label5.MinimumSize = new System.Drawing.Size(100, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 13);
			this.label5.TabIndex = 5;
			this.label5.Text = "Image Map:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// radioColor
			// 
			this.radioColor.AutoSize = true;
			this.radioColor.Checked = true;
			this.radioColor.Location = new System.Drawing.Point(132, 10);
			this.radioColor.Name = "radioColor";
			this.radioColor.Size = new System.Drawing.Size(14, 13);
			this.radioColor.TabIndex = 12;
			this.radioColor.TabStop = true;
			this.radioColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.radioColor.UseVisualStyleBackColor = true;
			// 
			// radioImage
			// 
			this.radioImage.AutoSize = true;
			this.radioImage.Location = new System.Drawing.Point(132, 37);
			this.radioImage.Name = "radioImage";
			this.radioImage.Size = new System.Drawing.Size(14, 13);
			this.radioImage.TabIndex = 12;
			this.radioImage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.radioImage.UseVisualStyleBackColor = true;
			// 
			// colorSelector
			// 
			this.colorSelector.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorSelector.Location = new System.Drawing.Point(163, 6);
			this.colorSelector.Name = "colorSelector";
			this.colorSelector.Size = new System.Drawing.Size(26, 24);
			this.colorSelector.TabIndex = 3;
			this.colorSelector.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlColor_MouseClick);
			// 
			// pnlBump
			// 
			this.pnlBump.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBump.AutoSize = true;
			this.pnlBump.Controls.Add(this.label12);
			this.pnlBump.Controls.Add(this.numBumpSize);
			this.pnlBump.Controls.Add(this.textureBump);
			this.pnlBump.Controls.Add(this.label9);
			this.pnlBump.Controls.Add(this.label11);
			this.pnlBump.Location = new System.Drawing.Point(3, 266);
			this.pnlBump.Name = "pnlBump";
			this.pnlBump.Size = new System.Drawing.Size(465, 109);
			this.pnlBump.TabIndex = 12;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(248, 88);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(23, 13);
			this.label12.TabIndex = 15;
			this.label12.Text = "mm";
			// 
			// numBumpSize
			// 
			this.numBumpSize.DecimalPlaces = 1;
			this.numBumpSize.Location = new System.Drawing.Point(160, 86);
			this.numBumpSize.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numBumpSize.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
			this.numBumpSize.Name = "numBumpSize";
			this.numBumpSize.Size = new System.Drawing.Size(82, 20);
			this.numBumpSize.TabIndex = 14;
			// 
			// textureBump
			// 
			this.textureBump.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textureBump.AspectRatio = 0F;
			this.textureBump.Location = new System.Drawing.Point(160, 3);
			this.textureBump.MaximumSize = new System.Drawing.Size(2000, 77);
			this.textureBump.MinimumSize = new System.Drawing.Size(0, 77);
			this.textureBump.Name = "textureBump";
			this.textureBump.SampleWidth = 1000F;
			this.textureBump.Size = new System.Drawing.Size(302, 77);
			this.textureBump.TabIndex = 13;
			this.textureBump.TexturePath = "";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(26, 88);
			this.label9.MinimumSize = new System.Drawing.Size(100, 0);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(100, 13);
			this.label9.TabIndex = 5;
			this.label9.Text = "Bump Size:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(26, 5);
			this.label11.MinimumSize = new System.Drawing.Size(100, 0);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(100, 13);
			this.label11.TabIndex = 5;
			this.label11.Text = "Bump Map:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// sepProperties
			// 
			this.sepProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sepProperties.AutoSize = true;
			this.sepProperties.LabelText = "Physical Properties";
			this.sepProperties.Location = new System.Drawing.Point(3, 381);
			this.sepProperties.MaximumSize = new System.Drawing.Size(4000, 19);
			this.sepProperties.MinimumSize = new System.Drawing.Size(0, 19);
			this.sepProperties.Name = "sepProperties";
			this.sepProperties.Size = new System.Drawing.Size(465, 19);
			this.sepProperties.TabIndex = 14;
			// 
			// pnlNkDropdown
			// 
			this.pnlNkDropdown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlNkDropdown.AutoSize = true;
			this.pnlNkDropdown.Controls.Add(this.cbxNk);
			this.pnlNkDropdown.Controls.Add(this.label3);
			this.pnlNkDropdown.Location = new System.Drawing.Point(3, 406);
			this.pnlNkDropdown.Name = "pnlNkDropdown";
			this.pnlNkDropdown.Size = new System.Drawing.Size(465, 27);
			this.pnlNkDropdown.TabIndex = 12;
			// 
			// cbxNk
			// 
			this.cbxNk.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxNk.FormattingEnabled = true;
			this.cbxNk.Location = new System.Drawing.Point(163, 3);
			this.cbxNk.Name = "cbxNk";
			this.cbxNk.Size = new System.Drawing.Size(146, 21);
			this.cbxNk.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(13, 6);
			this.label3.MinimumSize = new System.Drawing.Size(100, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Measured Metal Data:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlRoughness
			// 
			this.pnlRoughness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlRoughness.AutoSize = true;
			this.pnlRoughness.Controls.Add(this.sldRoughness);
			this.pnlRoughness.Controls.Add(this.label10);
			this.pnlRoughness.Location = new System.Drawing.Point(3, 439);
			this.pnlRoughness.Name = "pnlRoughness";
			this.pnlRoughness.Size = new System.Drawing.Size(465, 55);
			this.pnlRoughness.TabIndex = 12;
			// 
			// sldRoughness
			// 
			this.sldRoughness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sldRoughness.Location = new System.Drawing.Point(157, 2);
			this.sldRoughness.MaximumSize = new System.Drawing.Size(2000, 50);
			this.sldRoughness.MaxNum = 100;
			this.sldRoughness.MinimumSize = new System.Drawing.Size(0, 50);
			this.sldRoughness.MinNum = 0;
			this.sldRoughness.Name = "sldRoughness";
			this.sldRoughness.Size = new System.Drawing.Size(305, 50);
			this.sldRoughness.TabIndex = 10;
			this.sldRoughness.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(25, 26);
			this.label10.MinimumSize = new System.Drawing.Size(100, 0);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(100, 13);
			this.label10.TabIndex = 5;
			this.label10.Text = "Roughness:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlReflectivity
			// 
			this.pnlReflectivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlReflectivity.AutoSize = true;
			this.pnlReflectivity.Controls.Add(this.sldReflectivity);
			this.pnlReflectivity.Controls.Add(this.label8);
			this.pnlReflectivity.Location = new System.Drawing.Point(3, 500);
			this.pnlReflectivity.Name = "pnlReflectivity";
			this.pnlReflectivity.Size = new System.Drawing.Size(465, 55);
			this.pnlReflectivity.TabIndex = 12;
			// 
			// sldReflectivity
			// 
			this.sldReflectivity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sldReflectivity.Location = new System.Drawing.Point(157, 2);
			this.sldReflectivity.MaximumSize = new System.Drawing.Size(2000, 50);
			this.sldReflectivity.MaxNum = 100;
			this.sldReflectivity.MinimumSize = new System.Drawing.Size(0, 50);
			this.sldReflectivity.MinNum = 0;
			this.sldReflectivity.Name = "sldReflectivity";
			this.sldReflectivity.Size = new System.Drawing.Size(305, 50);
			this.sldReflectivity.TabIndex = 10;
			this.sldReflectivity.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(25, 26);
			this.label8.MinimumSize = new System.Drawing.Size(100, 0);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(100, 13);
			this.label8.TabIndex = 5;
			this.label8.Text = "Reflectivity:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlSmoothness
			// 
			this.pnlSmoothness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSmoothness.AutoSize = true;
			this.pnlSmoothness.Controls.Add(this.sldSmoothness);
			this.pnlSmoothness.Controls.Add(this.label1);
			this.pnlSmoothness.Location = new System.Drawing.Point(3, 561);
			this.pnlSmoothness.Name = "pnlSmoothness";
			this.pnlSmoothness.Size = new System.Drawing.Size(465, 55);
			this.pnlSmoothness.TabIndex = 12;
			// 
			// sldSmoothness
			// 
			this.sldSmoothness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sldSmoothness.Location = new System.Drawing.Point(157, 2);
			this.sldSmoothness.MaximumSize = new System.Drawing.Size(2000, 50);
			this.sldSmoothness.MaxNum = 100;
			this.sldSmoothness.MinimumSize = new System.Drawing.Size(0, 50);
			this.sldSmoothness.MinNum = 0;
			this.sldSmoothness.Name = "sldSmoothness";
			this.sldSmoothness.Size = new System.Drawing.Size(305, 50);
			this.sldSmoothness.TabIndex = 10;
			this.sldSmoothness.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(25, 26);
			this.label1.MinimumSize = new System.Drawing.Size(100, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Smoothness:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// pnlTranslucency
			// 
			this.pnlTranslucency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTranslucency.AutoSize = true;
			this.pnlTranslucency.Controls.Add(this.sldTranslucency);
			this.pnlTranslucency.Controls.Add(this.label4);
			this.pnlTranslucency.Location = new System.Drawing.Point(3, 622);
			this.pnlTranslucency.Name = "pnlTranslucency";
			this.pnlTranslucency.Size = new System.Drawing.Size(465, 55);
			this.pnlTranslucency.TabIndex = 12;
			// 
			// sldTranslucency
			// 
			this.sldTranslucency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.sldTranslucency.Location = new System.Drawing.Point(157, 2);
			this.sldTranslucency.MaximumSize = new System.Drawing.Size(2000, 50);
			this.sldTranslucency.MaxNum = 100;
			this.sldTranslucency.MinimumSize = new System.Drawing.Size(0, 50);
			this.sldTranslucency.MinNum = 0;
			this.sldTranslucency.Name = "sldTranslucency";
			this.sldTranslucency.Size = new System.Drawing.Size(305, 50);
			this.sldTranslucency.TabIndex = 10;
			this.sldTranslucency.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(25, 26);
			this.label4.MinimumSize = new System.Drawing.Size(100, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "Translucency:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// btnOnlineDB
			// 
			this.btnOnlineDB.Location = new System.Drawing.Point(269, 29);
			this.btnOnlineDB.Name = "btnOnlineDB";
			this.btnOnlineDB.Size = new System.Drawing.Size(121, 23);
			this.btnOnlineDB.TabIndex = 16;
			this.btnOnlineDB.Text = "Download Material";
			this.btnOnlineDB.UseVisualStyleBackColor = true;
			this.btnOnlineDB.Click += new System.EventHandler(this.btnOnlineDB_Click);
			// 
			// picPreview
			// 
			this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picPreview.Location = new System.Drawing.Point(3, 3);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(150, 150);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.picPreview.TabIndex = 15;
			this.picPreview.TabStop = false;
			// 
			// lblPreset
			// 
			this.lblPreset.AutoSize = true;
			this.lblPreset.Location = new System.Drawing.Point(163, 61);
			this.lblPreset.MinimumSize = new System.Drawing.Size(100, 0);
			this.lblPreset.Name = "lblPreset";
			this.lblPreset.Size = new System.Drawing.Size(100, 13);
			this.lblPreset.TabIndex = 5;
			this.lblPreset.Text = "Preset:";
			this.lblPreset.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(163, 86);
			this.label2.MinimumSize = new System.Drawing.Size(100, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Material Type:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// seperator1
			// 
			this.seperator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.seperator1.LabelText = "Material";
			this.seperator1.Location = new System.Drawing.Point(159, 4);
			this.seperator1.MaximumSize = new System.Drawing.Size(4000, 19);
			this.seperator1.MinimumSize = new System.Drawing.Size(0, 19);
			this.seperator1.Name = "seperator1";
			this.seperator1.Size = new System.Drawing.Size(330, 19);
			this.seperator1.TabIndex = 14;
			// 
			// cbxPreset
			// 
			this.cbxPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxPreset.FormattingEnabled = true;
			this.cbxPreset.Location = new System.Drawing.Point(269, 58);
			this.cbxPreset.Name = "cbxPreset";
			this.cbxPreset.Size = new System.Drawing.Size(121, 21);
			this.cbxPreset.TabIndex = 0;
			this.cbxPreset.SelectedIndexChanged += new System.EventHandler(this.UpdateMaterialParameters);
			// 
			// cbxMaterialType
			// 
			this.cbxMaterialType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxMaterialType.FormattingEnabled = true;
			this.cbxMaterialType.Location = new System.Drawing.Point(269, 83);
			this.cbxMaterialType.Name = "cbxMaterialType";
			this.cbxMaterialType.Size = new System.Drawing.Size(121, 21);
			this.cbxMaterialType.TabIndex = 0;
			this.cbxMaterialType.SelectedIndexChanged += new System.EventHandler(this.UpdateMaterialParameters);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(616, 527);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(697, 527);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.FileName = "openFileDialog1";
			// 
			// MaterialsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.materialEditorContainer);
			this.MaximumSize = new System.Drawing.Size(800, 600);
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "MaterialsForm";
			this.Text = "Indigo Material Editor";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MaterialsForm_FormClosing);
			this.Shown += new System.EventHandler(this.MaterialsForm_Shown);
			this.materialEditorContainer.Panel1.ResumeLayout(false);
			this.materialEditorContainer.Panel2.ResumeLayout(false);
			this.materialEditorContainer.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.pnlBackground.ResumeLayout(false);
			this.pnlBackground.PerformLayout();
			this.flowControl.ResumeLayout(false);
			this.flowControl.PerformLayout();
			this.pnlExternal.ResumeLayout(false);
			this.pnlExternal.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numExternalAspectRatio)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numExternalSampleWidth)).EndInit();
			this.pnlFrostedGlass.ResumeLayout(false);
			this.pnlFrostedGlass.PerformLayout();
			this.pnlColor.ResumeLayout(false);
			this.pnlColor.PerformLayout();
			this.pnlBump.ResumeLayout(false);
			this.pnlBump.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numBumpSize)).EndInit();
			this.pnlNkDropdown.ResumeLayout(false);
			this.pnlNkDropdown.PerformLayout();
			this.pnlRoughness.ResumeLayout(false);
			this.pnlRoughness.PerformLayout();
			this.pnlReflectivity.ResumeLayout(false);
			this.pnlReflectivity.PerformLayout();
			this.pnlSmoothness.ResumeLayout(false);
			this.pnlSmoothness.PerformLayout();
			this.pnlTranslucency.ResumeLayout(false);
			this.pnlTranslucency.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		//An entry of the material type drop-down: a display name and the material type it stands for
		private class MaterialTypeItem
		{
			private string name;
			public RevigoMaterialType type;

			public MaterialTypeItem(string name_, RevigoMaterialType type_)
			{
				name = name_;
				type = type_;
			}

			/// <summary>
			/// This compares only the material type, not the display name.
			/// </summary>
			public bool Equals(RevigoMaterialType t)
			{
				return t == type;
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}
