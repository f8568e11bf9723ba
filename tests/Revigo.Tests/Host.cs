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

		public static string Revit(params string[] args)
		{
			var info = new ProcessStartInfo(Path.Combine(Root, "revit"), string.Join(" ", Array.ConvertAll(args, a => "\"" + a.Replace("\"", "\\\"") + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = Root,
			};
			using (Process process = Process.Start(info))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return output + "exit " + process.ExitCode;
			}
		}
	}
}
