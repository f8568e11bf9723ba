using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Revigo.Tests
{
	/// <summary>Job 6: the materials form's online browser against the stand-in material database.</summary>
	public class OnlineMaterialsTests
	{
		[Theory]
		[InlineData("007")]
		[InlineData("001")]
		public void ASearchListsTheMatchingMaterialsAndADownloadIsUsedByTheNextRender(string panel)
		{
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Host.Root, "bin", "OnlineMaterials", "OnlineMaterials.exe") + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process server = Process.Start(info))
			{
				try
				{
					server.StandardOutput.ReadLine();
					Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", "http://localhost:" + port);
					string model = Host.Model();

					string search = Host.Click(panel, model, "Edit Materials", "click btnOnlineDB; set txtSearch=glossy; click btnSearch; wait; wait; wait; dump; set txtSearch=granite; click btnSearch; wait; wait; dump; close; close");
					string[] searches = search.Split(new[] { "UI: set txtSearch=granite" }, StringSplitOptions.None);
					Assert.Contains("lblName = Varnished Oak", searches[0]);
					Assert.DoesNotContain("lblName = Red Brick", searches[0]);
					Assert.Contains("txtSearch = granite", searches[1]);
					Assert.DoesNotContain("lblName", searches[1]);

					string download = Host.Click(panel, model, "Edit Materials", "select materialsList=Glass; click btnOnlineDB; set txtSearch=oak; click btnSearch; wait; wait; wait; click btnDownload; wait; wait; wait; dump; click btnOK");
					Assert.Contains("cbxMaterialType = External", download);
					Assert.Contains("Result: Succeeded", download);
					string render = Host.Click(panel, model, "Render with Indigo");
					Assert.Contains("material Varnished Oak: phong", render);
					Assert.DoesNotContain("material Glass", render);
				}
				finally
				{
					Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", null);
					server.Kill();
				}
			}
		}
	}
}
