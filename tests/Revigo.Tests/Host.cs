using System;
using System.Diagnostics;
using System.IO;

namespace Revigo.Tests
{
	/// <summary>Runs the README's start command (the stand-in Revit) and returns what it printed.</summary>
	static class Host
	{
		public static readonly string Root = FindRoot();

		static string FindRoot()
		{
			string dir = Path.GetDirectoryName(typeof(Host).Assembly.Location);
			while (!File.Exists(Path.Combine(dir, "Revigo.sln")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		public static string Panel(string number)
		{
			return Directory.GetFiles(Path.Combine(Root, "bin", "Revigo"), number + "_*.dll")[0];
		}

		/// <summary>A copy of the sample model in a new folder, which is also the run's TEMP.</summary>
		public static string Model(string edit = null)
		{
			string dir = Path.Combine(Path.GetTempPath(), "revigo-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string model = Path.Combine(dir, "house.xml");
			string text = File.ReadAllText(Path.Combine(Root, "samples", "house.xml"));
			File.WriteAllText(model, edit == null ? text : System.Text.RegularExpressions.Regex.Replace(text, edit, ""));
			return model;
		}

		/// <summary>Adds a lamp (a LightingFixtures element at 5 5 7.5 with one triangle) with the given parameter elements to the model.</summary>
		public static void AddLamp(string model, string parameters = "")
		{
			File.WriteAllText(model, File.ReadAllText(model).Replace("</elements>", "<element id=\"204\" category=\"LightingFixtures\" name=\"Lamp\" position=\"5 5 7.5\">" +
				"<face material=\"103\">0 0 0 1 0 0 1 1 0</face>" + parameters + "</element></elements>"));
		}

		/// <summary>Clicks a button of a panel (its number) on the model, driving its forms with the UI steps.</summary>
		public static string Click(string panel, string model, string button, string ui = "", params string[] options)
		{
			var args = new System.Collections.Generic.List<string>(options) { model, Panel(panel), button };
			if (ui != "")
				args.AddRange(new[] { "--ui", ui });
			return Revit(args.ToArray());
		}

		public static string Revit(params string[] args)
		{
			var info = new ProcessStartInfo(Path.Combine(Root, "revit"), string.Join(" ", Array.ConvertAll(args, a => "\"" + a.Replace("\"", "\\\"") + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = Root,
			};
			string model = Array.Find(args, a => a.EndsWith(".xml") && Path.IsPathRooted(a));
			if (model != null)
				info.EnvironmentVariables["TEMP"] = Path.GetDirectoryName(model);
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output + "exit " + process.ExitCode;
			}
		}
	}
}
