/*
 * Writes pieces of an Indigo scene XML to a caller-owned TextWriter: skylight, camera, default
 * materials and include elements. Each method emits one complete, tab-indented element with no
 * root or header, so the caller decides order and wraps them. Numbers go through ToString under
 * the current culture, which the commands set to invariant first.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;

namespace Torratro.Revit.IndigoExporter
{
    class IndigoXMLwriter
    {
        /// <summary>
        /// Not owned here: it is never flushed or closed by this class.
        /// </summary>
        private System.IO.TextWriter mTextWriter;

        public IndigoXMLwriter(TextWriter tw)
        {
            mTextWriter = tw;
        }

        /// <summary>
        /// Writes sundir components as given, unnormalized, plus turbidity with a fixed sky model.
        /// </summary>
        public void writeSunElement(Vector sundir, float turbidity)
        {
            mTextWriter.WriteLine("\t<skylight>");
            mTextWriter.WriteLine("\t\t<sundir>" + sundir.X.ToString() + " "
                + sundir.Y.ToString() + " " + sundir.Z.ToString() + "</sundir>");
            mTextWriter.WriteLine("\t\t<turbidity>" + turbidity.ToString() + "</turbidity>");
            mTextWriter.WriteLine("\t\t<model>captured-simulation</model>");
            mTextWriter.WriteLine("\t</skylight>");
        }
        
        /// <summary>
        /// Builds the camera from the Revit view: eye position is converted from feet by
        /// FeetToMeters, lens values are in mm then scaled by 0.001 to metres, and the sensor width
        /// depends on whether the view is perspective.
        /// </summary>
        public void writeSceneCamera(View3D view, Databases.RevigoRenderSettingsV2 settings)
        {
            mTextWriter.WriteLine("\t<camera>");

            if (view.IsPerspective)
                mTextWriter.WriteLine("\t\t<camera_type>thin-lens-perspective</camera_type>");
            else
                mTextWriter.WriteLine("\t\t<camera_type>orthographic</camera_type>");

            mTextWriter.WriteLine("\t\t<pos>" + (view.EyePosition.X 
                * RevigoConstants.FeetToMeters).ToString() + " " 
                + (view.EyePosition.Y * RevigoConstants.FeetToMeters).ToString() + " " 
                + (view.EyePosition.Z * RevigoConstants.FeetToMeters).ToString() + "</pos>");
            
            mTextWriter.WriteLine("\t\t<up>" + view.UpDirection.X.ToString() + " "
                + view.UpDirection.Y.ToString() + " "
                + view.UpDirection.Z.ToString() + "</up>");
            
            // Revit's ViewDirection points back toward the viewer, so each component is negated to
            // give the direction the camera looks.
            mTextWriter.WriteLine("\t\t<forwards>" + (-(view.ViewDirection.X)).ToString() + " "
                + (-(view.ViewDirection.Y)).ToString() + " "
                + (-(view.ViewDirection.Z)).ToString() + "</forwards>");
            
            // Example: 1920 by 1080 gives 1.7777778; a height of 0 gives Infinity in float
            // division rather than an exception.
            mTextWriter.WriteLine("\t\t<aspect_ratio>" + ((float)settings.width 
                / (float)settings.height).ToString() + "</aspect_ratio>");
            
            // Example: shutterSpeed 125 writes 0.008 seconds.
            mTextWriter.WriteLine("\t\t<exposure_duration>" 
                + (1.0f / settings.shutterSpeed).ToString() + "</exposure_duration>");
            mTextWriter.WriteLine("\t\t<white_balance>" + settings.whitePoint + "</white_balance>");
           
            float sensorWidth = 36.0f;                                  //tmp sensor width, 35mm, in mm
            float fov = (float)(50 * System.Math.PI / 180);             //fov in radians, actual is 50 
            // Thin-lens distance for a 50 degree field over a 36 mm sensor: 36 / (2 * tan 25°) ≈
            // 38.6 mm, written as about 0.0386.
            float lensRadius = sensorWidth / (float)(2.0 * System.Math.Tan(fov / 2.0));
            mTextWriter.WriteLine("\t\t<lens_sensor_dist>" + ((lensRadius) * 0.001).ToString() + "</lens_sensor_dist>");

            float fNumber = (float)settings.fNumber;
            // With fNumber 8 this gives 38.6 / 16 ≈ 2.41 mm, written as about 0.00241; half the
            // focal value over the f-number, hence the factor 2.
            float apertureRadius = lensRadius / (fNumber * 2);          //Aperture is the radius
            mTextWriter.WriteLine("\t\t<aperture_radius>" + (apertureRadius * 0.001).ToString() + "</aperture_radius>");


            BoundingBoxUV boundingBox = view.Outline;
            // A null outline skips sensor width and lens shift entirely, leaving Indigo's
            // defaults.
            if (boundingBox != null)
            {
                if (view.IsPerspective)
                {
                    mTextWriter.WriteLine("\t\t<sensor_width>" + (sensorWidth * 0.001).ToString() + "</sensor_width>");

                    //UV size is in feet, but want to convert to a width
                    double xBound = (boundingBox.Max.U - boundingBox.Min.U);

                    //Values are in feet, we want to convert them, well we don't have to, but it's easier in mm for indigo
                    double scaleFactor = sensorWidth / xBound;

                    // Both corners are scaled to mm on the 36 mm sensor; only their midpoint is
                    // used, so which corner goes in which variable does not change the shift.
                    // Example: U from -1 to 3 ft gives scale 9, corners -9 and 27, centre 9 mm,
                    // shift 0.009.
                    UV scaleMax = boundingBox.Min * scaleFactor;
                    UV scaleMin = boundingBox.Max * scaleFactor;

                    //Center the uv values, so we can gauge physically where we should be
                    UV centerDisp = new UV((scaleMax.U + scaleMin.U) / 2, (scaleMax.V + scaleMin.V) / 2);

                    //Setting Lens Shift Properties
                    mTextWriter.WriteLine("\t\t<lens_shift_right_distance>" + (centerDisp.U * 0.001).ToString() + "</lens_shift_right_distance>");
                    mTextWriter.WriteLine("\t\t<lens_shift_up_distance>" + (centerDisp.V * 0.001).ToString() + "</lens_shift_up_distance>");
                }
                else
                {
                    // Orthographic sensor width is the outline width times the view scale,
                    // converted with FeetToMeters.
                    double orthoWidth = (boundingBox.Max.U - boundingBox.Min.U) * view.Scale * RevigoConstants.FeetToMeters;
                    mTextWriter.WriteLine("\t\t<sensor_width>" + orthoWidth.ToString() + "</sensor_width>");
                }
            }

            // A fixed focus distance is written together with autofocus and a circular aperture
            // shape.
            mTextWriter.WriteLine("\t\t<focus_distance>20.000000</focus_distance>");
            mTextWriter.WriteLine("\t\t<aperture_shape>");
            mTextWriter.WriteLine("\t\t\t<circular />");
            mTextWriter.WriteLine("\t\t</aperture_shape>");
            mTextWriter.WriteLine("\t\t<autofocus />");
            mTextWriter.WriteLine("\t</camera>");
        }
        

        public void writeDefaultMaterials()
        {
            // A grey diffuse material named "default" with albedo 0.8 per channel and gamma 2.2,
            // plus a null material named "nullMat"; both are serialized through their own XML
            // methods.
            Torratro.Revit.IndigoExporter.MaterialClasses.DiffuseMaterial m = new Torratro.Revit.IndigoExporter.MaterialClasses.DiffuseMaterial("default");
            m.albedo = new Torratro.Revit.IndigoExporter.MaterialClasses.ConstantWavelengthDependent(
                    new Torratro.Revit.IndigoExporter.MaterialClasses.SpectrumRGB(new Vec3f(0.8f, 0.8f, 0.8f), 2.2f));

            mTextWriter.Write(m.XML());

            Torratro.Revit.IndigoExporter.MaterialClasses.NullMaterial n = new Torratro.Revit.IndigoExporter.MaterialClasses.NullMaterial("nullMat");
            mTextWriter.Write(n.XML());
        }

        /// <summary>
        /// Writes an include element whose pathname is inserted as given.
        /// </summary>
        public void writeInclude(String include)
        {
            mTextWriter.WriteLine("\t<include>");
            mTextWriter.WriteLine("\t\t<pathname>" + include + "</pathname>");
            mTextWriter.WriteLine("\t</include>");
        }
    }
}
