/*
 * A plain value struct of render options that serializes itself as one Indigo renderer_settings
 * element into a supplied writer, with fixed diffraction and splat filter choices.
 */
using System;
using System.IO;

namespace Torratro.Revit.IndigoExporter
{
    public struct Rendersettings 
    {     
        public bool mlt;
        public bool bidir;
        public bool hybrid;
        
        public int resX;
        public int resY;

        public bool archGlassAccel;
        public bool vignetting;

        /// <summary>
        /// Bool ToString gives "True"/"False"; ToLower turns them into the lowercase values written
        /// to the XML. Width and height go out as integer resolution.
        /// </summary>
        public void writeXMLElement(TextWriter tw)
        {
            tw.WriteLine("\t<renderer_settings>");
            tw.WriteLine("\t\t<post_process_diffraction>false</post_process_diffraction>");
            tw.WriteLine("\t\t<aperture_diffraction>false</aperture_diffraction>");
            tw.WriteLine("\t\t<width>" + resX.ToString() + "</width>");
            tw.WriteLine("\t\t<height>" + resY.ToString() + "</height>");
            tw.WriteLine("\t\t<metropolis>" + mlt.ToString().ToLower() + "</metropolis>");
            tw.WriteLine("\t\t<bidirectional>" + bidir.ToString().ToLower() + "</bidirectional>");
            //The splat filter is hardcoded to fastbox
            tw.WriteLine("\t\t<splat_filter><fastbox/></splat_filter>");
            tw.WriteLine("\t\t<glass_acceleration>" + archGlassAccel.ToString().ToLower() + "</glass_acceleration>");
            tw.WriteLine("\t\t<vignetting>" + vignetting.ToString().ToLower() + "</vignetting>");
            tw.WriteLine("\t</renderer_settings>");   
        }
    }
}
