using System;
using System.IO;

namespace Torratro.Revit.IndigoExporter
{
	/// <summary>
	/// The debug log, %APPDATA%\Indigo for Revit\revit_debug_log.txt, emptied when it is opened.
	/// Each write is flushed at once.
	/// </summary>
	public class LogFile
	{
		private readonly StreamWriter tw;
		public StreamWriter TextWriter { get { return tw; } }

		public LogFile()
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Indigo for Revit";
			Directory.CreateDirectory(folder);
			tw = new StreamWriter(folder + @"\revit_debug_log.txt", false);
			tw.AutoFlush = true;
		}
	}

	/// <summary>One log per process, opened on the first read of Instance.</summary>
	public static class LogFileSingleton
	{
		private static LogFile instance;

		public static LogFile Instance
		{
			get
			{
				if (instance == null)
					instance = new LogFile();
				return instance;
			}
		}
	}
}

// The exporter's error reporting namespace, which the export classes import.
namespace Torratro.Revit.IndigoExporter.Error
{
}
