/*
 * Tone mapping options for the Indigo scene: three value structs implement the Tonemapping
 * interface, each writing one tonemapping element with its own child element and parameters.
 * RGBdata pairs a colour vector with a gamma value. Floats use ToString under the current culture.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// One tone mapping scheme; each implementation writes exactly one tonemapping element and
    /// names itself via GetTMType.
    /// Implementations write their own XML element directly to the supplied writer.
    /// </summary>
    public interface Tonemapping
    {
        /// <summary>
        /// Each implementation returns a fixed label: "Linear", "Reinhard" or "Camera".
        /// </summary>
        string GetTMType();

        void writeXMLElement(TextWriter tw);
    }

    /// <summary>
    /// Being a struct, it is boxed when stored as Tonemapping; later changes to the original
    /// variable do not reach the boxed copy.
    /// </summary>
    struct LinearTonemapping : Tonemapping
    {
        public float scale;

        /// <summary>
        /// Example: new LinearTonemapping(2.5f) writes a scale element containing 2.5 inside a
        /// linear element.
        /// </summary>
        public LinearTonemapping(float _scale)
        {
            scale = _scale;
        }

        public string GetTMType()
        {
            return "Linear";
        }

        public void writeXMLElement(TextWriter tw)
        {
            tw.WriteLine("\t<tonemapping>");
            tw.WriteLine("\t\t<linear>");
            tw.WriteLine("\t\t\t<scale>" + scale.ToString() + "</scale>");
            tw.WriteLine("\t\t</linear>");
            tw.WriteLine("\t</tonemapping>");
        }
    }

    public struct ReinhardTonemapping : Tonemapping
    {
        public float pre;
        public float post;
        public float burn;

        /// <summary>
        /// pre, post and burn map to the pre_scale, post_scale and burn elements in that order.
        /// </summary>
        public ReinhardTonemapping(float _pre, float _post, float _burn)
        {
            pre = _pre; post = _post; burn = _burn;
        }

        public string GetTMType()
        {
            return "Reinhard";
        }

        public void writeXMLElement(TextWriter tw)
        {
            tw.WriteLine("\t<tonemapping>");
            tw.WriteLine("\t\t<reinhard>");
            tw.WriteLine("\t\t\t<pre_scale>" + pre.ToString() + "</pre_scale>");
            tw.WriteLine("\t\t\t<post_scale>" + post.ToString() + "</post_scale>");
            tw.WriteLine("\t\t\t<burn>" + burn.ToString() + "</burn>");
            tw.WriteLine("\t\t</reinhard>");
            tw.WriteLine("\t</tonemapping>");
        }
    }

    struct CameraTonemapping : Tonemapping
    {
        public float iso;
        public float ev;
        public String response;

        /// <summary>
        /// iso becomes film_iso and ev becomes ev_adjust; response is the path of the response
        /// function.
        /// </summary>
        public CameraTonemapping(float _iso, float _ev, String _response)
        {
            iso = _iso; ev = _ev; response = _response;
        }

        public string GetTMType()
        {
            return "Camera";
        }

        public void writeXMLElement(TextWriter tw)
        {
            tw.WriteLine("\t<tonemapping>");
            tw.WriteLine("\t\t<camera>");
            tw.WriteLine("\t\t\t<ev_adjust>" + ev.ToString() + "</ev_adjust>");
            tw.WriteLine("\t\t\t<film_iso>" + iso.ToString() + "</film_iso>");
            // The response path is first passed through MaterialExportHelpers.convertMaterialName
            // before being written.
            tw.WriteLine("\t\t\t<response_function_path>" + MaterialClasses.MaterialExportHelpers.convertMaterialName(response) + "</response_function_path>");
            tw.WriteLine("\t\t</camera>");
            tw.WriteLine("\t</tonemapping>");
        }
    }

    /// <summary>
    /// Holds a colour vector and its gamma together; the constructor copies both fields unchanged.
    /// </summary>
    public struct RGBdata
    {
        public Vector color;
        public float gamma;

        public RGBdata(Vector _color, float _gamma)
        {
            color = _color; gamma = _gamma;
        }
    }
}
