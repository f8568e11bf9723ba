/*
 * Lets the user search an online material library and pick one material, returning it through
 * selectedMaterial when the dialog closes with OK. Showing the form, or pressing Search, resets
 * the shared list and starts an async XML search. XMLOpenReadCompleted hands the response to
 * ReadMaterials, which builds up to 30 OnlineMaterialControl cards and then starts the preview
 * downloads. The previews are fetched one after another through the single image client, and each
 * finished image adds its card to the panel. Pending requests are cancelled before a new search,
 * on selection and on close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using RevigoControls;

namespace Torratro.Revit.IndigoExporter.Forms {
    public class OnlineMaterialBrowser : Form {
        /// <summary>
        /// Reused for every preview in turn; a WebClient runs only one request at a time, so the
        /// next image is requested only after the previous one completes.
        /// </summary>
        private WebClient image_client;
        private WebClient xml_client;
        private List<OnlineMaterialControl> onlineMaterials;
        /// <summary>
        /// Index into onlineMaterials of the preview being downloaded; cards are added to the panel
        /// in this index order.
        /// </summary>
        private int currentPreviewDL;
        /// <summary>
        /// Stays null until a Download button is clicked, so callers should read it only after an
        /// OK result.
        /// </summary>
        public OnlineMaterialControl selectedMaterial;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.flowMaterials = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.Location = new System.Drawing.Point(12, 12);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(502, 20);
            this.txtSearch.TabIndex = 0;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(520, 10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(87, 23);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // flowMaterials
            // 
            this.flowMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowMaterials.AutoScroll = true;
            this.flowMaterials.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowMaterials.Location = new System.Drawing.Point(13, 39);
            this.flowMaterials.Name = "flowMaterials";
            this.flowMaterials.Size = new System.Drawing.Size(594, 410);
            this.flowMaterials.TabIndex = 2;
            this.flowMaterials.WrapContents = false;
            // 
            // OnlineMaterialBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(619, 461);
            this.Controls.Add(this.flowMaterials);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.txtSearch);
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "OnlineMaterialBrowser";
            this.Text = "OnlineMaterialBrowser";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnlineMaterialBrowser_FormClosing);
            this.Shown += new System.EventHandler(this.OnlineMaterialBrowser_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.FlowLayoutPanel flowMaterials;

        /// <summary>
        /// Both completion handlers are attached once here and detached again in
        /// OnlineMaterialBrowser_FormClosing.
        /// </summary>
        public OnlineMaterialBrowser() {
            this.InitializeComponent();
            image_client = new WebClient();
            image_client.OpenReadCompleted += new OpenReadCompletedEventHandler(ImageOpenReadCompleted);
            xml_client = new WebClient();
            xml_client.OpenReadCompleted += new OpenReadCompletedEventHandler(XMLOpenReadCompleted);
            onlineMaterials = new List<OnlineMaterialControl>();
            selectedMaterial = null;
            currentPreviewDL = 0;
        }

        /// <summary>
        /// Uses currentPreviewDL as the index, so callers must ensure it is below
        /// onlineMaterials.Count.
        /// </summary>
        private void DownloadImage() {
            try {
                image_client.OpenReadAsync(new Uri(onlineMaterials[currentPreviewDL].materialPreviewUrl));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Cancelled or failed responses are ignored, which is how results from a search replaced
        /// by a newer one get dropped.
        /// </summary>
        private void XMLOpenReadCompleted(object sender, OpenReadCompletedEventArgs e) {
            if (e.Cancelled == false && e.Error == null) {
                Stream stream = e.Result;
                XmlTextReader textReader = new XmlTextReader(stream);
                // With no resolver, the reader does not fetch external DTDs or entities named in
                // the response.
                textReader.XmlResolver = null;
                ReadMaterials(textReader);
            }
        }

        /// <summary>
        /// A card reaches the panel only when its preview image arrives; the next download is
        /// started after any preview that was not cancelled, whether it arrived or failed.
        /// </summary>
        private void ImageOpenReadCompleted(object sender, OpenReadCompletedEventArgs e) {
            if (e.Cancelled == false && e.Error == null) {
                Stream stream = e.Result;
                onlineMaterials[currentPreviewDL].previewPicture.Image = new Bitmap(stream);
                flowMaterials.Controls.Add(onlineMaterials[currentPreviewDL]);
                if (flowMaterials.Controls.Count == 1) {
                    flowMaterials.Controls[0].Focus();
                }
            }
            if (e.Cancelled == false) {
                currentPreviewDL++;  //Download next image if any still pending.
                if (onlineMaterials.Count > currentPreviewDL) {
                    DownloadImage();
                }
            }
        }

        /// <summary>
        /// ReadToDescendant leaves the reader on the first material element; if there is none, Name
        /// differs and no previews are requested.
        /// </summary>
        private void ReadMaterials(XmlTextReader textReader) {
            try {
                int count = 0;
                textReader.ReadToDescendant("material");
                if (textReader.Name != "material") {
                    return;
                }
                do {
                    // ReadSubtree confines AddMaterial to one material element; count caps the
                    // list at 30 cards per search.
                    AddMaterial(textReader.ReadSubtree());
                    count++;
                } while (count < 30 && textReader.ReadToFollowing("material"));
            } catch (Exception ex) {
                RevigoUtils.ErrorMessage(ex.Message, "");
            }
            // Runs even after a parse error, so materials read before the error still get
            // previews.
            if (onlineMaterials.Count > 0) {
                DownloadImage();
            }
        }

        /// <summary>
        /// Each child read with ReadElementContentAs* advances past that element, and tags with
        /// other names are skipped. The preview URL is upgraded to the medium size, e.g.
        /// "...x_small.jpg" becomes "...x_medium.jpg".
        /// </summary>
        private void AddMaterial(XmlReader reader) {
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "material") {
                OnlineMaterialControl onlineMat = new OnlineMaterialControl();
                onlineMat.btnDownload.Click += new EventHandler(btnDownload_Click);
                while (reader.Read()) {
                    if (reader.Name == "description") {
                        onlineMat.txtDescription.Text = reader.ReadElementContentAsString();
                    } else if (reader.Name == "id") {
                        onlineMat.materialId = reader.ReadElementContentAsInt();
                    } else if (reader.Name == "name") {
                        onlineMat.lblName.Text = reader.ReadElementContentAsString();
                    } else if (reader.Name == "public-url") {
                        onlineMat.materialFileUrl = reader.ReadElementContentAsString();
                    } else if (reader.Name == "image-url") {
                        onlineMat.materialPreviewUrl = reader.ReadElementContentAsString();
                        if (onlineMat.materialPreviewUrl.Contains("_small")) {
                            onlineMat.materialPreviewUrl =
                                onlineMat.materialPreviewUrl.Replace("_small", "_medium");
                        }
                    }
                }
                onlineMaterials.Add(onlineMat);
            }
        }

        /// <summary>
        /// The online material database's address: the Revigo setting MaterialDatabaseUrl, or the
        /// public database when it is not set.
        /// </summary>
        private static string DatabaseUrl {
            get { return Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Torratro Technologies\Revigo", "MaterialDatabaseUrl", null) as string ?? "http://materials.example"; }
        }

        /// <summary>
        /// Resetting the index, list and panel before the request keeps old cards from mixing with
        /// new results.
        /// </summary>
        private void QueryMaterials(string search) {
            //Clear materials list
            currentPreviewDL = 0;
            onlineMaterials.Clear();
            flowMaterials.Controls.Clear();
            try {
                xml_client.OpenReadAsync(new Uri(DatabaseUrl + "/materials/materials/search.xml?q=" + search));
            }
            catch (Exception) { }
        }

        private void btnDownload_Click(object sender, EventArgs e) {
            // The button sits directly inside its OnlineMaterialControl, so Parent is the card to
            // return.
            OnlineMaterialControl omc = (OnlineMaterialControl)((Button)sender).Parent;
            if (omc != null) {
                selectedMaterial = omc;
                // Cancelling first keeps late completions from touching cards after the dialog
                // closes.
                image_client.CancelAsync();
                xml_client.CancelAsync();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e) {
            // Cancelled requests complete with Cancelled set, so their handlers ignore them before
            // the new query clears the state.
            image_client.CancelAsync();
            xml_client.CancelAsync();
            QueryMaterials(txtSearch.Text);
        }

        private void OnlineMaterialBrowser_Shown(object sender, EventArgs e) {
            // An empty query lists materials as soon as the dialog appears.
            QueryMaterials("");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            try {
                // Other keys fall through to the base handling.
                if (msg.WParam.ToInt32() == 27) {//ESC
                    this.Close();
                } else {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            } catch (Exception ex) {
                RevigoUtils.ErrorMessage("Key Overrided Events Error:" + ex.Message, "");
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnlineMaterialBrowser_FormClosing(object sender, FormClosingEventArgs e) {
            // Detaching the handlers keeps any completion that still arrives from running against
            // the closed form.
            if (image_client != null) {
                image_client.CancelAsync();
                image_client.OpenReadCompleted -= new OpenReadCompletedEventHandler(ImageOpenReadCompleted);
            }

            if (xml_client != null) {
                xml_client.CancelAsync();
                xml_client.OpenReadCompleted -= new OpenReadCompletedEventHandler(XMLOpenReadCompleted);
            }
        }
    }
}
