/*
 * Describes a scene medium by name, precedence, index of refraction, a Cauchy coefficient and an
 * absorption spectrum, with optional subsurface scattering. XML builds the medium element and
 * calls each spectrum's own XML for the coefficient blocks.
 */
using System;

using Autodesk.Revit.DB;

using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.IndigoExport;
using Torratro.Revit.IndigoExporter.NewExport;
using System.Globalization;

namespace Torratro.Revit.IndigoExporter.MaterialClasses
{
	public class IndigoMedium : IHasSceneNodeUID
	{
		public String name;
		public int Precedence;
		public float IOR;
		public float cauchy_b;
		public Spectrum absorption;
		public bool SSS;
		public Spectrum scattering;

		/// <summary>
		/// The defaults are index of refraction 1, Cauchy coefficient 0, precedence 10, scattering
		/// off, and zero uniform absorption and scattering spectra. A fresh uid object is made for
		/// each medium.
		/// </summary>
		public IndigoMedium(String _name)
		{
			UniqueID = new SceneNodeUID();
			name = _name;
			cauchy_b = 0.0f;
			IOR = 1.0f;
			Precedence = 10;
			SSS = false;
			absorption = new SpectrumUniform(0.0f);
			scattering = new SpectrumUniform(0.0f);
		}


		/// <summary>
		/// The scattering spectrum is written only when SSS is true, and its phase function is
		/// always uniform. With SSS false, the scattering field has no effect on the output.
		/// </summary>
		public String XML()
		{
			String str = "<medium>\n";
			str += "	<uid>" + UniqueID + "</uid>";
			str += "	<name>" + Utils.SerialisationUtils.serialiseStringXml(name) + "</name>\n";
			str += "	<precedence>" + Precedence + "</precedence>\n";
			str += "	<basic>\n";
			str += "		<ior>" + IOR.ToString(CultureInfo.InvariantCulture) + "</ior>\n";
			str += "		<cauchy_b_coeff>" + cauchy_b.ToString(CultureInfo.InvariantCulture) + "</cauchy_b_coeff>\n";
			str += "		<absorption_coefficient_spectrum>\n" + absorption.XML() + "		</absorption_coefficient_spectrum>\n";

			if (SSS)
			{
				str += "			<subsurface_scattering>\n";
				str += "				<scattering_coefficient_spectrum>\n" + scattering.XML() + "			</scattering_coefficient_spectrum>\n";
				str += "			<phase_function>\n";
				str += "<uniform/>\n";
				str += "</phase_function>\n";
				str += "			</subsurface_scattering>\n";
			}
			str += "	</basic>\n";
			str += "</medium>\n\n";

			return str;
		}

		public SceneNodeUID UniqueID { get; set; }
	}
}
