// Stand-in for Windows Management Instrumentation (System.Management): Mono's version throws
// NotImplementedException. Answers "SELECT <properties> FROM Win32_OperatingSystem" from the
// running system (Caption: the distribution's name, or the OS version); other classes have no
// instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementObjectSearcher
	{
		readonly string query;

		public ManagementObjectSearcher(string queryString) { query = queryString; }

		public ManagementObjectCollection Get()
		{
			// Only a bare SELECT ... FROM query is accepted here, so a WHERE clause throws Invalid
			// query, and any class other than Win32_OperatingSystem gives an empty collection,
			// whereas WMI accepts WHERE and reports an unknown class with a ManagementException.
			Match m = Regex.Match(query, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
			if (!m.Success)
				throw new ManagementException("Invalid query");
			var objects = new ManagementObjectCollection();
			if (m.Groups[2].Value.Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
			{
				var os = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "Caption", OperatingSystemName() }, { "Version", Environment.OSVersion.Version.ToString() } };
				string[] selected = m.Groups[1].Value.Split(',').Select(p => p.Trim()).ToArray();
				objects.Add(new ManagementObject(selected.Contains("*") ? os : os.Where(p => selected.Contains(p.Key, StringComparer.OrdinalIgnoreCase)).ToDictionary(p => p.Key, p => p.Value)));
			}
			return objects;
		}

		static string OperatingSystemName()
		{
			const string release = "/etc/os-release";
			if (File.Exists(release))
				foreach (string line in File.ReadAllLines(release))
					if (line.StartsWith("PRETTY_NAME="))
						return line.Substring(12).Trim('"');
			return Environment.OSVersion.VersionString;
		}
	}

	public class ManagementObjectCollection : IEnumerable
	{
		readonly List<ManagementObject> objects = new List<ManagementObject>();
		internal void Add(ManagementObject o) { objects.Add(o); }
		public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
	}

	public class ManagementObject
	{
		readonly IDictionary<string, object> properties;
		internal ManagementObject(IDictionary<string, object> properties) { this.properties = properties; }

		public object this[string propertyName]
		{
			get
			{
				object value;
				if (!properties.TryGetValue(propertyName, out value))
					throw new ManagementException("Not found");
				return value;
			}
		}
	}

	public class ManagementException : Exception
	{
		public ManagementException(string message) : base(message) { }
	}
}
