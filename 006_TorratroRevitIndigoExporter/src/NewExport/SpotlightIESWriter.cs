/*
 * Writes a spotlight photometric file in the IES text format and returns only the file's name. The
 * light profile is rotationally symmetric and uses 64 vertical angles from 0 to 90 degrees.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Torratro.Revit.IndigoExporter.Utils;

namespace Torratro.Revit.IndigoExporter.NewExport {
    class SpotlightIESWriter {
        public static string WriteSportlightIES(double hotspot_angle, double falloff_angle, int ies_idx, string path) {
            // A fixed seed makes the noise, and so the file, identical for the same inputs.
            Random rand = new Random(1337);
            double[] verticalAngle = new double[64];
            double[] candelaValue = new double[64];

            // The inputs are full cone angles, so halving gives the angle from the axis. With a
            // zero hotspot or equal angles, the range of the matching branch below is empty, so
            // its division never runs.
            hotspot_angle *= 0.5;
            falloff_angle *= 0.5;

            // hotspot can not be greater than falloff angle
            if (falloff_angle < hotspot_angle) falloff_angle = hotspot_angle;

            // 90 / 64. The last sample would be 88.59375, so it is later set to 90 to close the
            // range.
            double angleStep = 1.40625;
            for (int i = 0; i < 64; i++) {
                double angle = angleStep * i;
                if (angle < hotspot_angle) {
                    // Intensity falls from 1000 on the axis toward 600 at the hotspot edge. For
                    // example, a 40-degree hotspot has a half angle of 20, and sample 7 at 9.84375
                    // degrees gets a lerp of about 0.49.
                    double lerp = (angle - 0.0) / (hotspot_angle - 0.0);
                    candelaValue[i] = MathUtil.Lerp(1000.0, 600.0, lerp);
                    // add small amounts of noise in all three areas
                    double noiseAmp = 0.01 * candelaValue[i];
                    // Noise stays within plus or minus 0.5 percent of the value.
                    candelaValue[i] += rand.NextDouble() * noiseAmp - noiseAmp * 0.5;
                } else if (angle < falloff_angle) {
                    double lerp = (angle - hotspot_angle) / (falloff_angle - hotspot_angle);
                    candelaValue[i] = MathUtil.Lerp(600.0, 100.0, lerp);
                    double noiseAmp = 0.01 * candelaValue[i];
                    candelaValue[i] += rand.NextDouble() * noiseAmp - noiseAmp * 0.5;
                } else {
                    candelaValue[i] = 100.0f;
                }

                verticalAngle[i] = angle;
            }

            verticalAngle[63] = 90.0;
            string filename = "ies_" + ies_idx + ".ies";

            // Overwrites any file of the same name in path and writes it as ASCII.
            TextWriter tw = new StreamWriter(path + "\\" + filename, false, System.Text.Encoding.ASCII);
            tw.WriteLine("IESNA91");
            tw.WriteLine("[TEST] ies from spotlight with hotspot angle of " + hotspot_angle.ToString(System.Globalization.CultureInfo.InvariantCulture) + " and falloff angle of " + falloff_angle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            tw.WriteLine("[MANUFAC] Indigo Renderer for Revit");
            tw.WriteLine("TILT=NONE");
            // Header values in order: one lamp, -1 lumens for absolute photometry, multiplier 1,
            // 64 vertical angles and 1 horizontal angle, photometric type 1, units type 2, zero
            // luminous dimensions, then ballast factors and input watts.
            tw.WriteLine("1");
            tw.WriteLine("-1");
            tw.WriteLine("1");
            tw.WriteLine(((Int32)64).ToString(System.Globalization.CultureInfo.InvariantCulture));
            tw.WriteLine("1");
            tw.WriteLine("1");
            tw.WriteLine("2");
            tw.WriteLine("0.0 0.0 0.0");
            tw.WriteLine("1.0 1.0 0.0");

            foreach (double a in verticalAngle) {
                double nt = (double)a;
                tw.Write(nt.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ");
            }

            tw.WriteLine("");
            tw.WriteLine("0.0"); // always 0.0 because light is symmetric
            foreach (double a in candelaValue) {
                double nt = (double)a;
                tw.Write(nt.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ");
            }

            tw.WriteLine("");
            tw.Close();
            return filename;
        }
    }
}
