/*
 * Writes a text photometric file that imitates a spotlight cone. It halves the two full cone
 * angles into half-angles and samples 64 vertical angles from the beam axis out to 90 degrees.
 * Each sample gets a candela value: 1000 falling toward 600 across the hotspot, 600 falling toward
 * 100 across the falloff band, and a flat 100 beyond it, with a small seeded jitter inside the
 * cone. It then writes the header, the parameter lines, the angle row and the intensity row to
 * "ies_<idx>.ies" in the given folder, and returns that file name.
 */
using System;
using System.Text;
using System.IO;
using Torratro.Revit.IndigoExporter.Utils;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.NewExport
{
	/// <summary>
	/// Class for writing the data required for Indigo to use the phong spotlight node as if it's an IES light.
	/// </summary>
	class SpotlightIESWriter
	{
		/// <summary>
		/// Writes an IES to file that mimics the phong spotlight node output.
		/// </summary>
		/// <param name="hotspot_angle">The full angle of the fully-bright cutoff point in degrees.</param>
		/// <param name="falloff_angle">The full angle of the zero-brightness cutoff point in degrees.</param>
		/// <param name="ies_idx">Used to uniquely name the ies file.</param>
		/// <param name="path">The path where the IES file is to be written</param>
		public static String WriteSportlightIES(double hotspot_angle, double falloff_angle, int ies_idx, String path)
		{
			//seed the PRNG so that generated IES files are the same given the same hotspot and falloff angles
			Random prng = new Random(1337);

			//output vars
			double[] angles = new double[64];
			double[] intensities = new double[64];

			// Sample angles are measured from the beam axis, so the full cone angles become
			// half-angles; for example, a full hotspot of 30 gives 15.
			hotspot_angle *= 0.5;
			falloff_angle *= 0.5;

			// When the two angles are equal, the falloff band is empty, so its branch is never
			// taken and its division by zero cannot happen.
			if(falloff_angle < hotspot_angle)
				falloff_angle = hotspot_angle; //if we've specified a hotspot angle greater than the falloff angle, simply widen the falloff angle to match the hotspot to approximate the result

			//fill in 64 angles from 0 to 90 deg
			double deg_inc = 1.40625;
			// 1.40625 is 90/64, so index i gives i * 1.40625 degrees: 0 for the first sample and
			// 88.59375 for the last before the override below.
			double intensity_fudge;
			for(int i=0; i<64; i++)
			{
				//output the angle
				double theta = deg_inc * i;

				angles[i] = theta;

				//output the intensity
				if(theta < hotspot_angle)
				{
					// f runs from 0 on the axis to just under 1 at the hotspot edge; a hotspot of
					// 0 never enters this branch, because theta is never below 0.
					double f = (theta - 0.0) / (hotspot_angle - 0.0);

					intensities[i] = MathUtil.Lerp(1000.0, 600.0, f);

					// NextDouble is in [0,1), so the added amount lies in [-0.5%, +0.5%) of the
					// value; for example, at 1000 it is between -5 and +5.
					intensity_fudge = 0.01 * intensities[i]; //1% fuzz
					intensities[i] += prng.NextDouble() * intensity_fudge - intensity_fudge*0.5;
				}
				else if(theta < falloff_angle)
				{
					// With a 15-degree hotspot, a 30-degree falloff and theta 22.5, f is 0.5,
					// halfway across the band.
					double f = (theta - hotspot_angle) / (falloff_angle - hotspot_angle);

					intensities[i] = MathUtil.Lerp(600.0, 100.0, f);

					intensity_fudge = 0.01 * intensities[i]; //1% fuzz
					intensities[i] += prng.NextDouble() * intensity_fudge - intensity_fudge*0.5;
				}
				else
				{
					// Outside the falloff no jitter is added, so every angle here gets exactly
					// 100.
					intensities[i] = 100.0;
				}
			}

			// Forces the last sample to exactly 90, so the table reaches 90 instead of stopping at
			// 88.59375.
			angles[63] = 90.0;

			//write out the file
			string file_name = "ies_" + ies_idx + ".ies";
			// An existing file of the same name is overwritten, not appended to.
			TextWriter tw = new StreamWriter(path + "\\" + file_name, false, Encoding.ASCII);

			tw.WriteLine("IESNA91");
			// The angles printed here are the halved values, not the full angles passed in.
			tw.WriteLine("[TEST] ies from spotlight with hotspot angle of " + hotspot_angle.ToString(CultureInfo.InvariantCulture) + " and falloff angle of " + falloff_angle.ToString(CultureInfo.InvariantCulture));
			tw.WriteLine("[MANUFAC] Indigo Renderer for Revit");
			
			tw.WriteLine("TILT=NONE");
			// Under the LM-63 layout these lines are the lamp count, lumens (-1 for absolute
			// candela), the multiplier, the vertical and horizontal angle counts, the photometric
			// type, the units and the luminous dimensions.
			tw.WriteLine("1");
			tw.WriteLine("-1");
			tw.WriteLine("1");
			// Must stay equal to the length of both arrays written below.
			tw.WriteLine((64).ToString(CultureInfo.InvariantCulture));
			tw.WriteLine("1");
			tw.WriteLine("1");
			tw.WriteLine("2");
			tw.WriteLine("0.0 0.0 0.0");
			tw.WriteLine("1.0 1.0 0.0");

			/*
			  Candela values for angles
			*/

			foreach(double a in angles)
				tw.Write(a.ToString(CultureInfo.InvariantCulture) + " ");

			tw.WriteLine("");
			// A single horizontal angle of 0 makes the distribution the same all around the beam
			// axis.
			tw.WriteLine("0.0");
			
			foreach(double i in intensities)
				tw.Write(i.ToString(CultureInfo.InvariantCulture) + " ");

			tw.WriteLine("");
			
			tw.Close();

			// Only the bare file name is returned, not the folder path.
			return file_name;
		}
	}
}
