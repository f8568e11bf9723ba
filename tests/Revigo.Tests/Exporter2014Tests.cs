/*
 * Drives revigo2014.dll through panel 004, which writes its scene under a revigo folder. Like the
 * other exporter tests, each case copies the sample model and clicks a button. It then reads the
 * printed log or the files written beside the model, and saved settings are checked in a later
 * run.
 */
using System.IO;
using Xunit;

namespace Revigo.Tests
{
	/// <summary>The jobs of revigo2014.dll, clicked on panel 004.</summary>
	public class Exporter2014Tests
	{
		[Fact]
		public void RenderExportsTheSceneThroughItsOwnProcessSceneAndStartsIndigo()
		{
			string model = Host.Model();
			string output = Host.Click("004", model, "Render with Indigo");

			// This build starts Indigo with a below-normal thread priority and writes its scene
			// under revigo rather than IndigoForRevit.
			Assert.Contains("Indigo: scene " + Path.GetDirectoryName(model) + "/revigo/scene.igs (--thread_priority belownormal)", output);
			Assert.Contains("8 triangles", output);
			Assert.Contains("model of mesh RevitMesh at 0 0 0", output);
			Assert.Contains("material Glass: specular", output);
			Assert.Contains("camera orthographic at 7.62 -6.096 4.572", output);
			Assert.Contains("tonemapping reinhard pre_scale=3 post_scale=1 burn=10", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Theory]
		[InlineData("--indigo-version", "3.2", "Minor version too low")]
		[InlineData("--indigo-version", "4.0", "No 3D views found in the Document.")]
		public void RenderWithAnOldIndigoOrNo3DViewSaysSoAndStartsNothing(string option, string version, string message)
		{
			// Every 3D view is stripped, so the 4.0 case reaches the view check while 3.2 stops at
			// the version check. Both must report Failed.
			string output = Host.Click("004", Host.Model("<views>(.|\\n)*</views>"), "Render with Indigo", "", option, version);

			Assert.Contains(message, output);
			Assert.Contains("Result: Failed", output);
			Assert.DoesNotContain("Indigo: scene", output);
		}

		[Fact]
		public void SettingsSavedWithOkAreThereOnTheNextOpenAndWrittenToTheScene()
		{
			string model = Host.Model();
			// The Interior exposure preset switches the tone mapping from reinhard to the camera
			// model checked below.
			Assert.Contains("Result: Succeeded", Host.Click("004", model, "Edit Render Settings", "select cbxDPI=150 DPI; select cbxExposurePreset=Interior; click btnOK"));

			Assert.Contains("cbxDPI = 150 DPI", Host.Click("004", model, "Edit Render Settings", "dump; close"));
			string output = Host.Click("004", model, "Render with Indigo");
			Assert.Contains("width=1660, height=1245", output);
			Assert.Contains("tonemapping camera ev_adjust=0 film_iso=300 response_function_path=data/camera_response_functions/", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Fact]
		public void ALampsCachedPhotometricProfileIsWrittenAsPlainText()
		{
			string model = Host.Model();
			// This build reads the profile from the FBX photometric cache parameter and writes it
			// to the file named by FBX_LIGHT_PHOTOMETRIC_FILE.
			Host.AddLamp(model, "<parameter name=\"FBX_LIGHT_PHOTOMETRIC_FILE\">lamp.ies</parameter><parameter name=\"FBX_LIGHT_PHOTOMETRIC_FILE_CACHE\">IESNA:LM-63-2002</parameter>");

			Assert.Contains("Indigo: 0 missing files", Host.Click("004", model, "Render with Indigo"));
			Assert.Equal("IESNA:LM-63-2002\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "revigo", "lamp.ies")));
		}
	}
}
