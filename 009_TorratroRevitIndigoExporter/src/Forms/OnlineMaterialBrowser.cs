/*
 * Lets the user search an online material database and pick one material from a list of preview
 * controls. Showing the form runs an empty query. Each search resets the list and starts an
 * asynchronous XML download, and its completion handler parses up to 30 materials into controls
 * held in onlineMaterials. Previews are then fetched one at a time through a single WebClient,
 * with currentPreviewDL as the shared index: each completion adds the finished control to the
 * panel and starts the next download. Clicking a control's download button stores that control in
 * selectedMaterial and closes the form with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net;
using Autodesk.Revit.UI;

using RevigoControls;

namespace Torratro.Revit.IndigoExporter.Forms
{
    public partial class OnlineMaterialBrowser : Form
    {
        /// <summary>
        /// Two separate clients let the preview downloads and the search request be pending or
        /// cancelled independently of each other.
        /// </summary>
        WebClient image_client;
        WebClient xml_client;
        /// <summary>
        /// Controls parsed from the latest search, in result order; only those whose preview loaded
        /// are also placed in flowMaterials.
        /// </summary>
        List<OnlineMaterialControl> onlineMaterials;
        /// <summary>
        /// Index into onlineMaterials of the preview now downloading; reset to 0 by each query and
        /// advanced by ImageOpenReadCompleted whether or not the image loaded.
        /// </summary>
        int currentPreviewDL;
        /// <summary>
        /// Set by btnDownload_Click to the chosen control; stays null if the form closes any other
        /// way.
        /// </summary>
        public OnlineMaterialControl selectedMaterial;
        public OnlineMaterialBrowser()
        {
            InitializeComponent();
            image_client = new WebClient();
            image_client.OpenReadCompleted += new OpenReadCompletedEventHandler(ImageOpenReadCompleted);
            xml_client = new WebClient();
            xml_client.OpenReadCompleted += new OpenReadCompletedEventHandler(XMLOpenReadCompleted);
            onlineMaterials = new List<OnlineMaterialControl>();
            selectedMaterial = null;
            currentPreviewDL = 0;
        }

        private void DownloadImage()
        {
            try
            {
                // Requests the preview for the current index only; the next one is started from
                // ImageOpenReadCompleted, so the downloads run strictly in sequence.
                image_client.OpenReadAsync(new Uri(onlineMaterials[currentPreviewDL].materialPreviewUrl));
            }
            catch(Exception e)
            {
                return;
            }
        }
        
        private void XMLOpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // Cancelled requests, from a new search or from closing, are dropped silently;
            // failures are reported; otherwise the response stream is parsed.
            if (!e.Cancelled && e.Error != null)
                RevigoUtils.ErrorMessage(e.Error.Message, "");
            else if(!e.Cancelled)
            {
                Stream resultsStream = e.Result;
                System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(resultsStream);
                // With no resolver, the reader does not fetch external resources such as DTDs
                // referenced by the response.
                textReader.XmlResolver = null;
                ReadMaterials(textReader);
            }
        }

        private void ImageOpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                try
                {
                    Stream resultsStream = e.Result;
                    // A material's control is added to the panel only after its preview has
                    // loaded, so entries appear in list order, one by one; a material whose preview
                    // failed or is no image is left out.
                    onlineMaterials[currentPreviewDL].previewPicture.Image = new Bitmap(resultsStream);
                    flowMaterials.Controls.Add(onlineMaterials[currentPreviewDL]);
                    if (flowMaterials.Controls.Count == 1)
                    {
                        flowMaterials.Controls[0].Focus();
                    }
                }
                catch (Exception)
                {
                }
                // Advances even when the image failed, so one bad preview skips that material
                // rather than stopping the chain; the chain ends after the last material or when a
                // request is cancelled.
                currentPreviewDL++;
                if (onlineMaterials.Count > currentPreviewDL)
                {
                    DownloadImage();
                }
            }
        }

        private void ReadMaterials(System.Xml.XmlTextReader textReader)
        {
            try
            {
                int i = 0;
                textReader.ReadToDescendant("material");
                // When the response has no material element, the reader is not on one, so this
                // returns with nothing added and no preview started.
                if (textReader.Name != "material")
                {
                    return;
                }
                do
                {
                    // ReadSubtree gives AddMaterial a reader limited to this one element; at most
                    // 30 materials are taken even if the response lists more.
                    AddMaterial(textReader.ReadSubtree());
                    ++i;
                }
                while (i < 30 && textReader.ReadToFollowing("material"));
            }
            catch (Exception ex)
            {
                RevigoUtils.ErrorMessage(ex.Message, "");
            }
            // Starts the preview chain at index 0, also after a parse error, for whatever
            // materials were read before it.
            if (onlineMaterials.Count > 0)
            {
                DownloadImage();
            }
        }

        private void AddMaterial(System.Xml.XmlReader reader)
        {
            // The first Read moves the subtree reader onto the material element itself.
            reader.Read();
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "material")
            {
                OnlineMaterialControl newControl = new OnlineMaterialControl();
                newControl.btnDownload.Click += new EventHandler(btnDownload_Click);
                // Each recognised child is read with a ReadElementContentAs call, which moves past
                // it; other nodes are stepped over one by one. A non-integer id throws, and
                // ReadMaterials catches and reports it.
                while (reader.Read())
                {
                    if (reader.Name == "description")
                    {
                        newControl.txtDescription.Text = reader.ReadElementContentAsString();
                    }
                    else if (reader.Name == "id")
                    {
                        newControl.materialId = reader.ReadElementContentAsInt();
                    }
                    else if (reader.Name == "name")
                    {
                        newControl.lblName.Text = reader.ReadElementContentAsString();
                    }
                    else if (reader.Name == "public-url")
                    {
                        newControl.materialFileUrl = reader.ReadElementContentAsString();
                    }
                    else if (reader.Name == "image-url")
                    {
                        newControl.materialPreviewUrl = reader.ReadElementContentAsString();
                        // Asks for the medium image instead of the small one, e.g. a URL ending
                        // thumb_small.png becomes thumb_medium.png.
                        if (newControl.materialPreviewUrl.Contains("_small"))
                        {
                            newControl.materialPreviewUrl = newControl.materialPreviewUrl.Replace("_small", "_medium");
                        }
                    }
                }
                onlineMaterials.Add(newControl);
            }
        }

        /// <summary>
        /// The online material database's address: the Revigo setting MaterialDatabaseUrl, or the
        /// public database when it is not set.
        /// </summary>
        static string DatabaseUrl
        {
            get { return Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Torratro Technologies\Revigo", "MaterialDatabaseUrl", null) as string ?? "http://www.materials.example"; }
        }

        private void QueryMaterials(String search)
        {
            // Resets the index, the parsed list and the panel together, so a new result list
            // starts at index 0 with an empty display.
            currentPreviewDL = 0;
            onlineMaterials.Clear();
            flowMaterials.Controls.Clear();
            try
            {
                // The search text is URL-escaped, and a null text becomes the empty query, the
                // same one the form runs when first shown.
                xml_client.OpenReadAsync(new Uri(DatabaseUrl + "/materials/materials/search.xml?q=" + Uri.EscapeDataString(search ?? "")));
            }
            catch (Exception e)
            {
                return;
            }
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            // The clicked button's parent is the OnlineMaterialControl whose button was wired up
            // in AddMaterial.
            OnlineMaterialControl omc = (OnlineMaterialControl)((Button)sender).Parent;
            if (omc != null)
            {
                selectedMaterial = omc;
                // Cancelling makes both completion handlers skip their work, so no preview is
                // added once a material is chosen.
                image_client.CancelAsync();
                xml_client.CancelAsync();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The cancelled image request's handler does nothing, which stops the preview chain of
            // the previous results before they are cleared.
            image_client.CancelAsync();
            xml_client.CancelAsync();
            QueryMaterials(txtSearch.Text);
        }

        private void OnlineMaterialBrowser_Shown(object sender, EventArgs e)
        {
            QueryMaterials("");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // Closes without setting DialogResult to OK, so selectedMaterial stays null.
                if (msg.WParam.ToInt32() == 27) // Esc
                    this.Close();
                else return base.ProcessCmdKey(ref msg, keyData);
            }
            catch (Exception ex)
            {
                RevigoUtils.ErrorMessage("Key Overrided Events Error:" + ex.Message, "");
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnlineMaterialBrowser_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancels pending requests and detaches the handlers, so a late completion does not
            // update controls of the closed form.
            if (image_client != null)
            {
                image_client.CancelAsync();
                image_client.OpenReadCompleted -= ImageOpenReadCompleted;
            }
            if (xml_client != null)
            {
                xml_client.CancelAsync();
                xml_client.OpenReadCompleted -= XMLOpenReadCompleted;
            }
        }
    }
}
