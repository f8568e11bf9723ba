/*
 * Starts the program with only a panel dll loaded and checks the startup log: first the ribbon
 * panel and its button count, then the failure when no install is registered.
 */
using Xunit;

namespace Revigo.Tests
{
	public class PanelTests
	{
		[Theory]
		[InlineData("001", "revigo2013.dll", 4)]
		[InlineData("002", "revigo2012.dll", 4)]
		[InlineData("003", "revigo2012.dll", 4)]
		[InlineData("004", "revigo2014.dll", 2)]
		[InlineData("007", "revigo2011.dll", 4)]
		[InlineData("008", "revigo2013.dll", 4)]
		public void OnStartupCreatesTheIndigoPanelWithItsButtons(string panel, string dll, int buttons)
		{
			// The relative model path resolves against the working directory Root, and since it is
			// not rooted, TEMP is left unchanged.
			string output = Host.Revit("samples/house.xml", Host.Panel(panel));

			Assert.Contains("OnStartup: Succeeded", output);
			Assert.Contains("Ribbon panel \"Indigo Renderer\"", output);
			// Splitting on the dll's command prefix gives one more piece than there are matches,
			// so Length - 1 counts the buttons.
			Assert.Equal(buttons, output.Split(new[] { ": " + dll + " Torratro.Revit.IndigoExporter.Commands." }, System.StringSplitOptions.None).Length - 1);
			Assert.Contains("Commands.RenderCommand", output);
			Assert.DoesNotContain("(missing)", output);
		}

		[Theory]
		[InlineData("001")]
		[InlineData("003")]
		[InlineData("007")]
		public void WithoutARegisteredInstallTheStartupWarnsAndFails(string panel)
		{
			// --unregistered makes startup find no install, so the panel is never created.
			string output = Host.Revit("--unregistered", "samples/house.xml", Host.Panel(panel));

			Assert.Contains("MessageBox \"Revigo not found\": The Revigo installation directory was not found", output);
			Assert.Contains("OnStartup: Failed", output);
			Assert.DoesNotContain("Ribbon panel", output);
		}
	}
}
