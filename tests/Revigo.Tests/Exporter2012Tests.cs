/*
 * Drives revigo2012.dll from start to finish. Each test copies the sample model with Host.Model
 * and may edit its XML text. It then clicks a button on panel 003 or 002 through Host.Click and
 * searches what the run printed. Renders are checked by the lines Indigo prints about the scene,
 * camera, materials and tone mapping, and by files written into an IndigoForRevit folder beside
 * the model. Form tests pass UI steps that select, set and click controls. A later run on the same
 * model file sees what an earlier OK saved, so the edit must come before the render within a test.
 */
using System.IO;
using Xunit;

namespace Revigo.Tests
{
	/// <summary>The jobs of revigo2012.dll, clicked on panels 003 and 002.</summary>
	public class Exporter2012Tests
	{
		[Fact]
		public void RenderExportsTheSceneThroughTheSceneFileExporterAndStartsIndigo()
		{
			string model = Host.Model();
			// Panel 003 loads revigo2012.dll, and the scene lands in the model's own folder under
			// IndigoForRevit/scene.igs.
			string output = Host.Click("003", model, "Render with Indigo");

			Assert.Contains("Indigo: scene " + Path.GetDirectoryName(model) + "/IndigoForRevit/scene.igs", output);
			Assert.Contains("8 triangles", output);
			Assert.Contains("material Glass: specular", output);
			// The view's eye 25 -20 15 (logged by ImportScene in the perspective test) times
			// 0.3048 gives 7.62 -6.096 4.572, so positions reach Indigo converted from feet to
			// metres.
			Assert.Contains("camera orthographic at 7.62 -6.096 4.572", output);
			Assert.Contains("light: sun and sky", output);
			Assert.Contains("reinhard", output);
			Assert.Contains("settings uid=", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		/// <summary>
		/// Both cases strip every 3D view from the model. With 3.2 the version check reports first,
		/// so only the 4.0 case gets far enough to find no view.
		/// </summary>
		[Theory]
		[InlineData("--indigo-version", "3.2", "Minor version too low")]
		[InlineData("--indigo-version", "4.0", "No 3D views found in the Document.")]
		public void RenderWithAnOldIndigoOrNo3DViewSaysSoAndStartsNothing(string option, string version, string message)
		{
			string model = Host.Model("<views>(.|\\n)*</views>");
			string output = Host.Click("003", model, "Render with Indigo", "", option, version);

			Assert.Contains(message, output);
			Assert.DoesNotContain("Indigo: scene", output);
		}

		[Fact]
		public void APerspectiveViewRendersThroughTheCameraExport()
		{
			string model = Host.Model();
			// Flipping the sample view's flag sends it through the perspective camera export, and
			// the log shows both its input and output positions.
			File.WriteAllText(model, File.ReadAllText(model).Replace("perspective=\"false\"", "perspective=\"true\""));

			string output = Host.Click("003", model, "Render with Indigo");
			Assert.Contains("ImportScene: camera perspective at 25 -20 15", output);
			Assert.Contains("camera thin-lens-perspective at 7.62 -6.096 4.572", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Fact]
		public void WithNoStoredCameraTheFirstOfSeveral3DViewsIsRendered()
		{
			string model = Host.Model();
			// A second orthographic view named Top is appended after the existing one, yet the
			// asserted eye is still the first view's.
			File.WriteAllText(model, File.ReadAllText(model).Replace("</views>", "<view3d id=\"302\" name=\"Top\" perspective=\"false\" eye=\"5 5 30\" direction=\"0 0 1\" up=\"0 1 0\" /></views>"));

			Assert.Contains("camera orthographic at 7.62 -6.096 4.572", Host.Click("003", model, "Render with Indigo"));
		}

		[Fact]
		public void ALampsIesProfileIsWrittenAsPlainText()
		{
			string model = Host.Model();
			// The lamp carries its profile as text in LIGHT_IES_DATA, and the export writes it to
			// the file named by LIGHT_IES_FILE with a trailing newline.
			Host.AddLamp(model, "<parameter name=\"LIGHT_IES_FILE\">lamp.ies</parameter><parameter name=\"LIGHT_IES_DATA\">IESNA:LM-63-2002</parameter>");

			Assert.Contains("Indigo: 0 missing files", Host.Click("003", model, "Render with Indigo"));
			Assert.Equal("IESNA:LM-63-2002\n", File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "IndigoForRevit", "lamp.ies")));
		}

		[Fact]
		public void AnExternalMaterialWhoseNameHoldsAnAmpersandIsRendered()
		{
			string model = Host.Model();
			// The XML escapes the name as &amp;, so the form lists it as Glass & Co, which is the
			// text the UI step selects.
			File.WriteAllText(model, File.ReadAllText(model).Replace("name=\"Glass\"", "name=\"Glass &amp; Co\""));
			string igm = Path.Combine(Path.GetDirectoryName(model), "oak.igm");
			// The .igm is copied from the repository's online-materials stubs, so the External
			// type has a real file to load.
			File.Copy(Path.Combine(Host.Root, "stubs", "OnlineMaterials", "materials", "oak-varnished.igm"), igm);
			Assert.Contains("Result: Succeeded", Host.Click("002", model, "Edit Materials", "select materialsList=Glass & Co; select cbxMaterialType=External; set txtMaterialFile=" + igm + "; click btnOK"));

			string output = Host.Click("002", model, "Render with Indigo");
			Assert.Contains("material Varnished Oak: phong", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Fact]
		public void InAFamilyDocumentTheButtonsAreOff()
		{
			string model = Host.Model();
			// Marking the model as a family document must leave the button disabled instead of
			// starting an export.
			File.WriteAllText(model, File.ReadAllText(model).Replace("<model title=\"House\">", "<model title=\"House\" family=\"true\">"));

			Assert.Contains("Button \"Render with Indigo\" is off in this document", Host.Click("002", model, "Render with Indigo"));
		}

		[Fact]
		public void AMaterialEditSavedWithOkIsUsedByTheNextRender()
		{
			string model = Host.Model();
			// Brick, Common becomes Glossy only on btnOK, and the next run's render shows it
			// written as phong.
			Assert.Contains("Result: Succeeded", Host.Click("002", model, "Edit Materials", "select materialsList=Brick, Common; select cbxMaterialType=Glossy; click btnOK"));

			Assert.Contains("material Brick, Common: phong", Host.Click("002", model, "Render with Indigo"));
		}

		[Fact]
		public void SettingsSavedWithOkAreThereOnTheNextOpen()
		{
			string model = Host.Model();
			Assert.Contains("Result: Succeeded", Host.Click("003", model, "Edit Render Settings", "select cbxDPI=150 DPI; click btnOK"));

			// Reopening the form in a new run and dumping its controls shows the DPI choice was
			// stored with the model.
			Assert.Contains("cbxDPI = 150 DPI", Host.Click("003", model, "Edit Render Settings", "dump; close"));
		}

		[Fact]
		public void MaterialInspectorShowsTheMaterialsOfTheSelection()
		{
			Assert.Contains("listMaterials = Brick, Common | Glass", Host.Click("002", Host.Model(), "Material Inspector", "dump; close"));
		}
	}
}
