/*
 * Tests the materials form's online browser. Before a click, each test points REVIGO_MATERIALS_URL
 * at a local server: either the OnlineMaterials.exe run under mono, or an HttpListener built in
 * the test, or a free port with nothing behind it. The clicked process inherits that variable.
 * Every test clears it in a finally block so later tests in the same process see no URL. UI steps
 * include wait so the form's asynchronous search and download can finish before the dump.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
			// The port is picked here and passed on the command line, so the server and the URL
			// below agree.
			int port = FreePort();
			var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Host.Root, "bin", "OnlineMaterials", "OnlineMaterials.exe") + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process server = Process.Start(info))
			{
				try
				{
					// Reading the server's first output line blocks until it has started, before
					// any search is sent.
					server.StandardOutput.ReadLine();
					Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", "http://localhost:" + port);
					string model = Host.Model();

					// The first search's three waits let results arrive before dump; the trailing
					// two closes shut the browser and then the materials form.
					string search = Host.Click(panel, model, "Edit Materials", "click btnOnlineDB; set txtSearch=glossy; click btnSearch; wait; wait; wait; dump; set txtSearch=granite; click btnSearch; wait; wait; dump; close; close");
					// Splitting at the second search's set step separates the two dumps:
					// searches[0] holds the glossy results and searches[1] the granite ones.
					string[] searches = search.Split(new[] { "UI: set txtSearch=granite" }, StringSplitOptions.None);
					Assert.Contains("lblName = Varnished Oak", searches[0]);
					Assert.DoesNotContain("lblName = Red Brick", searches[0]);
					Assert.Contains("txtSearch = granite", searches[1]);
					Assert.DoesNotContain("lblName", searches[1]);

					// Glass is selected first, so the download applies to it. The form then shows
					// it as External, and btnOK saves it for the render in the next run.
					string download = Host.Click(panel, model, "Edit Materials", "select materialsList=Glass; click btnOnlineDB; set txtSearch=oak; click btnSearch; wait; wait; wait; click btnDownload; wait; wait; wait; dump; click btnOK");
					Assert.Contains("cbxMaterialType = External", download);
					Assert.Contains("Result: Succeeded", download);
					string render = Host.Click(panel, model, "Render with Indigo");
					Assert.Contains("material Varnished Oak: phong", render);
					Assert.DoesNotContain("material Glass", render);
				}
				finally
				{
					// Runs even when an assertion fails, so neither the variable nor the server
					// outlives the test.
					Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", null);
					server.Kill();
				}
			}
		}

		static int FreePort()
		{
			// Binding port 0 lets the system assign a free port, which is read and then released
			// for the caller to use.
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		[Fact]
		public void ASearchThatCannotReachTheDatabaseSaysSo()
		{
			// Nothing listens on this port, so the search fails and the form must show an error
			// message box.
			Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", "http://localhost:" + FreePort());
			try
			{
				string output = Host.Click("007", Host.Model(), "Edit Materials", "click btnOnlineDB; set txtSearch=oak; click btnSearch; wait; wait; close; close");
				Assert.Contains("MessageBox \"Indigo for Revit\": Error:", output);
			}
			finally
			{
				Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", null);
			}
		}

		/// <summary>A search result in the form of the stand-in server's, each element on its own line.</summary>
		static string Material(string address, int id, string name)
		{
			// Each entry's package and preview links are the address plus its id, so material 1
			// previews at /1.png and material 2 at /2.png.
			return "  <material>\n    <id>" + id + "</id>\n    <name>" + name + "</name>\n    <description>wood</description>\n    <public-url>" + address + id + ".pigm</public-url>\n    <image-url>" + address + id + ".png</image-url>\n  </material>\n";
		}

		[Theory]
		[InlineData("007")]
		[InlineData("003")]
		public void AMaterialWhosePreviewFailsIsLeftOutAndTheNextIsStillShown(string panel)
		{
			// HttpListener prefixes must end in a slash; it is trimmed off again for the
			// environment variable.
			string address = "http://localhost:" + FreePort() + "/";
			var listener = new HttpListener();
			listener.Prefixes.Add(address);
			listener.Start();
			// A background thread, so it cannot keep the test process alive. Its loop ends when
			// listener.Stop makes GetContext throw HttpListenerException, which is caught.
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext context = listener.GetContext();
						string path = context.Request.Url.AbsolutePath;
						byte[] body = new byte[0];
						// The search lists Lost (id 1) then Found (id 2). Only /2.png gets a body,
						// so Lost's preview request falls through to the 404.
						if (path.EndsWith("search.xml"))
							body = Encoding.UTF8.GetBytes("<materials>\n" + Material(address, 1, "Lost") + Material(address, 2, "Found") + "</materials>\n");
						else if (path == "/2.png")
							body = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
						else
							context.Response.StatusCode = 404;
						// A 404 still writes the empty body before the response is closed.
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				}
				catch (HttpListenerException)
				{
				}
			}) { IsBackground = true }.Start();
			Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", address.TrimEnd('/'));
			try
			{
				// Found must still be listed after Lost's failed preview, and Lost must be absent.
				string output = Host.Click(panel, Host.Model(), "Edit Materials", "click btnOnlineDB; set txtSearch=wood; click btnSearch; wait; wait; wait; dump; close; close");
				Assert.Contains("lblName = Found", output);
				Assert.DoesNotContain("lblName = Lost", output);
			}
			finally
			{
				Environment.SetEnvironmentVariable("REVIGO_MATERIALS_URL", null);
				listener.Stop();
			}
		}
	}
}
