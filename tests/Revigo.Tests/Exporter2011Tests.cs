/*
 * Clicks buttons on panel 007 through Host.Revit and checks the text it prints and the files left
 * in the revigo folder beside the model. Tests that need one click to see another's result click
 * in turn on the same model path, so saved settings and material edits carry over to the next
 * click. A --ui script selects controls, clicks buttons, dumps a dialog's state or closes it.
 */
using System.IO;
using Xunit;

namespace Revigo.Tests
{
	/// <summary>The jobs of revigo2011.dll, clicked on panel 007.</summary>
	public class Exporter2011Tests
	{
		/// <summary>
		/// Options come first, then the model, the panel and the button. The --ui script is added
		/// only when ui is non-empty, so the default runs the command with no dialog script.
		/// </summary>
		static string Click(string model, string button, string ui = "", params string[] options)
		{
			var args = new System.Collections.Generic.List<string>(options) { model, Host.Panel("007"), button };
			if (ui != "")
				args.AddRange(new[] { "--ui", ui });
			return Host.Revit(args.ToArray());
		}

		[Fact]
		public void RenderExportsTheSceneAndStartsIndigoOnIt()
		{
			string model = Host.Model();
			string output = Click(model, "Render with Indigo");

			Assert.Contains("Indigo: scene " + Path.GetDirectoryName(model) + "/revigo/scene.igs", output);
			Assert.Contains("mesh RevitMesh: ", output);
			Assert.Contains("8 triangles", output);
			Assert.Contains("material Glass: specular", output);
			Assert.Contains("material Metal - Chrome: phong", output);
			Assert.Contains("camera orthographic at 7.62 -6.096 4.572", output);
			Assert.Contains("light: sun and sky", output);
			Assert.Contains("tonemapping reinhard", output);
			Assert.Contains("settings ", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}

		[Theory]
		[InlineData("--no-indigo", null, "No installation of Indigo found")]
		[InlineData("--indigo-version", "3.2", "Minor version too low")]
		[InlineData("--indigo-version", "2.9", "Major version too low")]
		[InlineData("--indigo-version", "4.0", "No 3D views found in the Document.")]
		public void RenderWithoutIndigoOrA3DViewSaysSoAndExportsNothing(string option, string version, string message)
		{
			// The last case gets past the version check, so this model must hold no 3D view for
			// that case to reach the views message.
			string model = Host.Model("<views>(.|\\n)*</views>");
			// A null version passes the option alone; otherwise the version follows it as a
			// separate argument, as in --indigo-version 3.2.
			string output = version == null ? Click(model, "Render with Indigo", "", option) : Click(model, "Render with Indigo", "", option, version);

			Assert.Contains(message, output);
			Assert.DoesNotContain("Indigo: scene", output);
			Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(model), "revigo", "scene.igs")));
		}

		[Fact]
		public void SettingsSavedWithOkAreThereOnTheNextOpen()
		{
			string model = Host.Model();
			// The second click only dumps and closes, so the 150 DPI it shows must come from the
			// settings that the first click saved with btnOK.
			Assert.Contains("Result: Succeeded", Click(model, "Edit Render Settings", "select cbxDPI=150 DPI; click btnOK"));

			Assert.Contains("cbxDPI = 150 DPI", Click(model, "Edit Render Settings", "dump; close"));
		}

		[Fact]
		public void AMaterialEditSavedWithOkIsUsedByTheNextRender()
		{
			string model = Host.Model();
			// Closing without btnOK gives Cancelled, and the render after it still shows diffuse,
			// so a Glossy choice that was not saved is dropped.
			Assert.Contains("Result: Cancelled", Click(model, "Edit Materials", "select materialsList=Brick, Common; select cbxMaterialType=Glossy; close"));
			Assert.Contains("material Brick, Common: diffuse", Click(model, "Render with Indigo"));

			string edit = Click(model, "Edit Materials", "select materialsList=Brick, Common; select cbxMaterialType=Glossy; click btnOK");

			Assert.Contains("materialsList = Brick, Common | Glass | Metal - Chrome", Click(model, "Edit Materials", "dump; close"));
			Assert.Contains("Result: Succeeded", edit);
			Assert.Contains("material Brick, Common: phong", Click(model, "Render with Indigo"));
		}

		[Fact]
		public void ALampEnvironmentRendersTheLampsThatImportSceneConvertsFromTheFbxExport()
		{
			string model = Host.Model();
			// The lamp and the Environment and Lamps setting are both saved before the render,
			// which then writes lights.igs to the same revigo folder as scene.igs.
			Host.AddLamp(model);
			Assert.Contains("Result: Succeeded", Click(model, "Edit Render Settings", "select cbxLighting=Environment and Lamps; click btnOK"));

			string output = Click(model, "Render with Indigo");
			Assert.Contains("mesh Lamp 4: inline", output);
			Assert.Contains("model of mesh Lamp 4 at 1.524 1.524 2.286", output);
			Assert.Contains("Indigo: 0 missing files", output);
			string lights = File.ReadAllText(Path.Combine(Path.GetDirectoryName(model), "revigo", "lights.igs"));
			Assert.Contains("<vertex pos=\"0.3048 0.3048 0\" />", lights);
			Assert.Contains("<material_name>default_light_mid0</material_name>", lights);
		}

		[Theory]
		[InlineData("201 202", "listMaterials = Brick, Common | Glass")]
		[InlineData("", "There are no elements selected.")]
		public void MaterialInspectorShowsTheMaterialsOfTheSelection(string selection, string expected)
		{
			string model = Host.Model();
			// Replace changes the file only if it holds exactly <selection>201 202</selection>;
			// when it does, the empty case leaves the model with nothing selected.
			File.WriteAllText(model, File.ReadAllText(model).Replace("<selection>201 202</selection>", "<selection>" + selection + "</selection>"));

			Assert.Contains(expected, Click(model, "Material Inspector", "dump; close"));
		}

		[Fact]
		public void AGlassMaterialWhoseNameHoldsAnAmpersandIsRendered()
		{
			string model = Host.Model();
			// The model stores the name XML-escaped, and the render must print it unescaped, as
			// Glass & Co.
			File.WriteAllText(model, File.ReadAllText(model).Replace("name=\"Glass\"", "name=\"Glass &amp; Co\""));

			string output = Host.Click("007", model, "Render with Indigo");
			Assert.Contains("material Glass & Co: specular", output);
			Assert.Contains("Indigo: 0 missing files", output);
		}
	}
}
