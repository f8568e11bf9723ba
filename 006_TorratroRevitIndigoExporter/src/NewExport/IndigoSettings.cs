/*
 * Holds the renderer settings for one export, built from a 3D view and the stored
 * RevigoRenderSettingsV2, and writes them as the renderer_settings element of the scene file. The
 * saved width and height are used only when the saved camera is this view. IndigoExportException
 * carries a message-only export error.
 */
using System;
using System.IO;


using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.Databases;
using System.Xml.XPath;


namespace Torratro.Revit.IndigoExporter.NewExport
{
    public class IndigoRenderSettings : IHasSceneNodeUID
    {

        public IndigoRenderSettings(Autodesk.Revit.DB.View3D view, RevigoRenderSettingsV2 settings, SceneNodeUID uid)
        {
            UniqueID = uid;
            // A null, empty or different cameraName uses the view's screen resolution, where the
            // int casts truncate, so 1023.7 becomes 1023.
            if (settings.cameraName == null || settings.cameraName == "" || settings.cameraName != view.Name)
            {
                UV viewSize = RevigoUtils.GetSceenResolutionForView(view);
                resX = (int)viewSize.U;
                resY = (int)viewSize.V;
            }
            else
            {
                resX = settings.width;
                resY = settings.height;
            }
            // Bidirectional is always written as true, whatever the settings say.
            bidir = true;
            archGlassAccel = settings.archGlassAcceleration;
            vignetting = settings.vignetting;
            gpuMode = settings.gpuMode;

            // Only 0 leaves Metropolis off; any other value, including an out-of-range one, turns
            // it on.
            if (settings.optimizeForOption == 0)
            {
                mlt = false; // BidirPT
            }
            else
            {
                mlt = true; // MLT
            }
        }

        public void writeXMLElement(TextWriter tw)
        {
            // The element opens at level 1 and its children use level 2, one deeper.
            IndigoXMLwriter.writeOpenElement(tw, "renderer_settings", 1);


            IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
            IndigoXMLwriter.writeInt(tw, "width", resX, 2);
            IndigoXMLwriter.writeInt(tw, "height", resY, 2);
            // Super-sampling, both diffraction flags and the splat filter are fixed here rather
            // than read from the settings.
            IndigoXMLwriter.writeInt(tw, "super_sample_factor", 2, 2);

            IndigoXMLwriter.writeBoolean(tw, "metropolis", mlt, 2);

            IndigoXMLwriter.writeBoolean(tw, "bidirectional", bidir, 2);
            IndigoXMLwriter.writeBoolean(tw, "glass_acceleration", archGlassAccel, 2);
            IndigoXMLwriter.writeBoolean(tw, "gpu", gpuMode, 2);
            IndigoXMLwriter.writeBoolean(tw, "post_process_diffraction", false, 2);
            IndigoXMLwriter.writeBoolean(tw, "aperture_diffraction", false, 2);
            IndigoXMLwriter.writeBoolean(tw, "vignetting", vignetting, 2);

            IndigoXMLwriter.writeString(tw, "splat_filter", "<fastbox/>", 2);

            IndigoXMLwriter.writeCloseElement(tw, "renderer_settings", 1);
            // A blank line separates this element from whatever is written next.
            tw.WriteLine("");


        }

        #region Refactored variables

        public bool mlt;
        public bool bidir;
        public bool hybrid;

        public int resX;
        public int resY;

        public bool archGlassAccel;

        public bool vignetting;
        public bool gpuMode;
        #endregion



        public SceneNodeUID UniqueID { get; set; }

    }

    class IndigoExportException : Exception
    {
        public IndigoExportException(string message)
            : base(message)
        {
        }
    }
}
