/*
 * Drives revigo2013.dll through panels 001 and 008, both of which load it. Each test copies the
 * sample model, may edit it or add a lamp, and clicks a button through Host.Click. Checks read the
 * printed output and also the scene.igs and lamp.ies files written under IndigoForRevit beside the
 * model. Material and settings tests save with btnOK in one run, then render or reopen in a later
 * run on the same file, so the stored state carries across processes.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Revigo.Tests
{
	/// <summary>The jobs of revigo2013.dll, clicked on panels 001 and 008.</summary>
	public class Exporter2013Tests
	{
		[Fact]
		public void RenderExportsTheSceneThroughTheSceneFileExporterAndStartsIndigo()
		{
			string model = Host.Model();
			string output = Host.Click("001", model, "Render with Indigo");

			Assert.Contains("Indigo: scene " + Path.GetDirectoryName(model) + "/IndigoForRevit/scene.igs", output);
			Assert.Contains("8 triangles", output);
			Assert.Contains("material Glass: specular", output);
			// The eye 7.62 -6.096 4.572 is the view's 25 -20 15 times 0.3048; forwards and up are
			// logged as well, rounded as shown.
			Assert.Contains("camera orthographic at 7.62 -6.096 4.572, forwards -0.6 0.6 -0.5, up -0.35 0.35 0.87", output);
			Assert.Contains("light: sun and sky", output);
			Assert.Contains("tonemapping uid , reinhard", output);
			Assert.Contains("Indigo: 0 missing files", output);
			string scene = File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "IndigoForRevit", "scene.igs"));
			// Besides the log, the written scene must hold a platform element and a model that
			// points to its geometry by a numeric uid.
			Assert.Matches("<platform>[^<]+</platform>", scene);
			Assert.Matches("<model>(.|\\n)*<geometry_uid>\\d+</geometry_uid>", scene);
		}

		[Theory]
		[InlineData("--indigo-version", "3.2", "Minor version too low")]
		[InlineData("--no-indigo", "", "No installation of Indigo found")]
		public void RenderWithAnOldIndigoOrNoneSaysSoAndStartsNothing(string option, string version, string message)
		{
			string model = Host.Model();
			// When version is empty, --no-indigo is passed alone rather than followed by an empty
			// argument.
			string output = version == "" ? Host.Click("008", model, "Render with Indigo", "", option) : Host.Click("008", model, "Render with Indigo", "", option, version);

			Assert.Contains(message, output);
			Assert.DoesNotContain("Indigo: scene", output);
		}

		[Fact]
		public void RenderWithNo3DViewSaysSo()
		{
			// With every 3D view removed, this build ends the command as Failed with its own
			// message.
			Assert.Contains("Result: Failed, message: No renderable view found", Host.Click("008", Host.Model("<views>(.|\\n)*</views>"), "Render with Indigo"));
		}

		[Fact]
		public void ALampIsConvertedToAnEmittingMaterialScaledByItsFluxWithASpotProfile()
		{
			string model = Host.Model();
			// AddLamp places the fixture at 5 5 7.5, so the emitter's pos below is 1.524 1.524
			// 2.286 after the 0.3048 scale.
			Host.AddLamp(model, "<parameter name=\"LIGHT_FLUX\">1500</parameter><parameter name=\"LIGHT_COLOR_TEMPERATURE\">2700</parameter>");

			string output = Host.Click("001", model, "Render with Indigo");
			Assert.Contains("material light material: diffuse", output);
			Assert.Contains("Indigo: 0 missing files", output);
			string scene = File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "IndigoForRevit", "scene.igs"));
			Assert.Contains("<temperature>2700</temperature>", scene);
			// The backreference \1 requires the ies_profile to name the same material uid as the
			// emission_scale. That ties the 1500 lumen flux and the profile to one emitting
			// material.
			Assert.Matches("<pos>1.524 1.524 2.286</pos>\\s*<scale>1</scale>\\s*<geometry_uid>\\d+</geometry_uid>\\s*<emission_scale>\\s*<material_uid>(\\d+)</material_uid>\\s*<measure>luminous_flux</measure>\\s*<value>1500</value>\\s*</emission_scale>\\s*<ies_profile>\\s*<material_uid>\\1</material_uid>", scene);
		}

		[Fact]
		public void ALinearSphericalLampIsAPlaneWithNoProfileAndItsIesFileIsPlainText()
		{
			string model = Host.Model();
			// A Line+Spherical distribution must produce neither an ies_profile nor a sphere, and
			// lamp.ies still gets written as one text line.
			Host.AddLamp(model, "<parameter name=\"LIGHT_DISTRIBUTION\">Line+Spherical</parameter><parameter name=\"IES_FILE_NAME\">lamp.ies</parameter><parameter name=\"TYPE_NAME\">Lamp</parameter>");

			Assert.Contains("Indigo: 0 missing files", Host.Click("001", model, "Render with Indigo"));
			string scene = File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "IndigoForRevit", "scene.igs"));
			Assert.DoesNotContain("<ies_profile>", scene);
			Assert.DoesNotContain("<sphere>", scene);
			Assert.Equal("Lamp\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "IndigoForRevit", "lamp.ies")));
		}

		[Fact]
		public void AGlassMaterialWhoseNameHoldsAnAmpersandIsRendered()
		{
			string model = Host.Model();
			File.WriteAllText(model, File.ReadAllText(model).Replace("name=\"Glass\"", "name=\"Glass &amp; Co\""));

			string output = Host.Click("001", model, "Render with Indigo");
			Assert.Contains("material Glass & Co: specular", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Fact]
		public void AMaterialEditSavedWithOkIsUsedByTheNextRenderAndCancelStoresNothing()
		{
			string model = Host.Model();
			// The cancelled Matte edit on Glass comes first; the later render still showing Glass
			// as specular proves Cancel stored nothing.
			Assert.Contains("Result: Cancelled", Host.Click("008", model, "Edit Materials", "select materialsList=Glass; select cbxMaterialType=Matte; click btnCancel"));
			Assert.Contains("Result: Succeeded", Host.Click("008", model, "Edit Materials", "select materialsList=Brick, Common; select cbxMaterialType=Glossy; click btnOK"));

			string output = Host.Click("008", model, "Render with Indigo");
			Assert.Contains("material Brick, Common: phong", output);
			Assert.Contains("material Glass: specular", output);
		}

		[Fact]
		public void AnExternalMaterialPackageIsUnpackedAndItsMaterialRendered()
		{
			string model = Host.Model();
			// A GUID in the file name keeps each run's package name unique within the model's
			// folder.
			string package = Path.Combine(Path.GetDirectoryName(model), "Oak" + Guid.NewGuid().ToString("N") + ".pigm");
			// The .pigm is a zip holding one oak.igm entry whose material is named Oak.
			using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create))
			using (StreamWriter igm = new StreamWriter(zip.CreateEntry("oak.igm").Open()))
				igm.Write("<scenedata><!-- oak --><material><name>Oak</name><phong><exponent><constant>100</constant></exponent></phong></material></scenedata>");
			Assert.Contains("Result: Succeeded", Host.Click("001", model, "Edit Materials", "select materialsList=Glass; select cbxMaterialType=External; set txtMaterialFile=" + package + "; click btnOK"));

			string output = Host.Click("001", model, "Render with Indigo");
			Assert.Contains("material Oak: phong", output);
			// Glass is replaced outright by the package's material, so no Glass line may remain.
			Assert.DoesNotContain("material Glass", output);
		}

		[Fact]
		public void SettingsSavedWithOkAreUsedByTheNextOpenAndRender()
		{
			string model = Host.Model();
			Assert.Contains("Result: Succeeded", Host.Click("001", model, "Edit Render Settings", "select cbxDPI=150 DPI; click btnOK"));

			Assert.Contains("cbxDPI = 150 DPI", Host.Click("001", model, "Edit Render Settings", "dump; close"));
			// The 150 DPI choice reaches the render as a 1660 by 1245 image.
			Assert.Contains("width=1660, height=1245", Host.Click("001", model, "Render with Indigo"));
		}

		[Fact]
		public void MaterialInspectorShowsTheMaterialsOfTheSelectionOrSaysNothingIsSelected()
		{
			Assert.Contains("listMaterials = Brick, Common | Glass", Host.Click("008", Host.Model(), "Material Inspector", "dump; close"));
			// Removing the selection element from the model makes the inspector report an empty
			// selection instead of opening its list.
			Assert.Contains("There are no elements selected.", Host.Click("001", Host.Model("<selection>.*</selection>"), "Material Inspector"));
		}
	}
}
