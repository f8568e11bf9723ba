// Stand-in for the Indigo renderer. It does not render: it registers itself where the exporters
// look for it, and started on a scene file it reads the scene with its includes, checks that each
// file the scene names exists, prints what the scene holds (meshes, models, materials, camera,
// lights, tonemapping, settings) and writes a blank output image of the scene's size.
//   indigo.exe --register [version]   sets HKCU\Software\TaltaRo\Indigo Renderer
//   indigo.exe --unregister
//   indigo.exe <scene.igs> [options]
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace Indigo
{
	static class Program
	{
		const string RegistryKey = @"Software\TaltaRo\Indigo Renderer";

		// Started by a Windows-style path ("...\\indigo.exe") the folder is found after '\\' too.
		static readonly string installDir = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
		static string sceneDir;
		static int missing;

		static int Main(string[] args)
		{
			if (args.Length > 0 && args[0] == "--register")
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
				{
					key.SetValue("InstallDirectory", installDir);
					key.SetValue("InstalledVersion", args.Length > 1 ? args[1] : "3.6.0");
				}
				return 0;
			}
			if (args.Length > 0 && args[0] == "--unregister")
			{
				Registry.CurrentUser.DeleteSubKeyTree(RegistryKey, false);
				return 0;
			}
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: indigo.exe <scene.igs> [options] | --register [version] | --unregister");
				return 2;
			}

			string scene = Path.GetFullPath(args[0]);
			sceneDir = Path.GetDirectoryName(scene);
			Console.WriteLine("Indigo: scene " + scene + (args.Length > 1 ? " (" + string.Join(" ", args.Skip(1)) + ")" : ""));
			List<XElement> elements = new List<XElement>();
			Load(scene, elements);

			int width = 800, height = 600;
			foreach (XElement e in elements)
			{
				switch (e.Name.LocalName)
				{
					case "mesh":
						string path = Text(e.Element("external")?.Element("path"));
						Console.WriteLine("  mesh " + Text(e.Element("name")) + ": " + (path == null ? "inline" : path + ", " + MeshSummary(path)));
						break;
					case "model":
						if (e.Element("mesh_name") != null)
							Console.WriteLine("  model of mesh " + Text(e.Element("mesh_name")) + " at " + Text(e.Element("pos")));
						break;
					case "material":
						XElement kind = e.Elements().FirstOrDefault(c => c.Name != "name" && c.Name != "uid");
						Console.WriteLine("  material " + Text(e.Element("name")) + ": " + (kind == null ? "?" : kind.Name.LocalName));
						break;
					case "medium":
						Console.WriteLine("  medium " + Text(e.Element("name")));
						break;
					case "camera":
						if (e.Element("pos") != null)
							Console.WriteLine("  camera " + Text(e.Element("camera_type")) + " at " + Text(e.Element("pos")) + ", forwards " + Text(e.Element("forwards")) + ", up " + Text(e.Element("up")));
						break;
					case "skylight":
						Console.WriteLine("  light: sun and sky, sun direction " + Text(e.Element("sundir")));
						break;
					case "background_settings":
						Console.WriteLine("  light: environment map");
						break;
					case "light_source":
						Console.WriteLine("  light " + Text(e.Element("light_name")));
						break;
					case "tonemapping":
						Console.WriteLine("  tonemapping " + string.Join(", ", e.Elements().Select(c => c.Name.LocalName + " " + string.Join(" ", c.Elements().Select(p => p.Name.LocalName + "=" + p.Value)))));
						break;
					case "renderer_settings":
						int.TryParse(Text(e.Element("width")), out width);
						int.TryParse(Text(e.Element("height")), out height);
						Console.WriteLine("  settings " + string.Join(", ", e.Elements().Where(c => !c.HasElements).Select(c => c.Name.LocalName + "=" + c.Value)));
						break;
				}
				foreach (string name in new[] { "path", "nk_data", "response_function_path", "ies_path" })
					foreach (XElement file in e.Elements(name))
						Check(file.Value);
			}

			string renders = Path.Combine(sceneDir, "renders");
			Directory.CreateDirectory(renders);
			string image = Path.Combine(renders, Path.GetFileNameWithoutExtension(scene) + ".png");
			// The saved image is a new bitmap with every pixel left transparent black, where the
			// real renderer draws the scene into its output. A renderer_settings width or height
			// that does not parse leaves 0 here, and Math.Max raises that to 1.
			using (Bitmap bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
				bitmap.Save(image, ImageFormat.Png);
			Console.WriteLine("Indigo: " + missing + " missing files, image " + image + " (" + width + "x" + height + ")");
			return missing == 0 ? 0 : 1;
		}

		static string Text(XElement e)
		{
			return e == null ? null : e.Value.Trim();
		}

		/// <summary>Reads a scene file; a file may hold several top-level elements.</summary>
		static void Load(string file, List<XElement> elements)
		{
			string text = File.ReadAllText(file);
			int declarationEnd = text.StartsWith("<?xml") ? text.IndexOf("?>") + 2 : 0;
			XElement root = XElement.Parse("<root>" + text.Substring(declarationEnd) + "</root>");
			foreach (XElement e in root.Descendants().ToList())
			{
				if (e.Name == "include")
				{
					string include = Resolve(Text(e.Element("pathname")));
					if (include == null)
						Check(Text(e.Element("pathname")));
					else
						Load(include, elements);
				}
				else
					elements.Add(e);
			}
		}

		/// <summary>A path as written, or relative to the scene folder or to the install folder.</summary>
		static string Resolve(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			path = path.Replace('\\', '/');
			foreach (string candidate in new[] { path, Path.Combine(sceneDir, path), Path.Combine(installDir, path) })
				if (File.Exists(candidate))
					return candidate;
			return null;
		}

		static void Check(string path)
		{
			if (Resolve(path) != null)
				return;
			missing++;
			Console.WriteLine("  missing file: " + path);
		}

		/// <summary>Materials and triangle count read from the head of a binary mesh file.</summary>
		static string MeshSummary(string path)
		{
			string file = Resolve(path);
			if (file == null)
				return "missing";
			using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
			{
				if (reader.ReadUInt32() != 5456751)
					return "not a mesh file";
				reader.ReadUInt32();
				uint uvMappings = reader.ReadUInt32();
				List<string> materials = ReadStrings(reader);
				uint uvSets = reader.ReadUInt32();
				for (int i = 0; i < uvSets; i++)
				{
					ReadString(reader);
					reader.ReadUInt32();
				}
				uint vertices = reader.ReadUInt32();
				reader.BaseStream.Seek(vertices * 12, SeekOrigin.Current);
				uint normals = reader.ReadUInt32();
				reader.BaseStream.Seek(normals * 12, SeekOrigin.Current);
				uint uvs = reader.ReadUInt32();
				reader.BaseStream.Seek(uvs * 8, SeekOrigin.Current);
				uint triangles = reader.ReadUInt32();
				return triangles + " triangles, " + vertices + " vertices, materials " + string.Join(", ", materials);
			}
		}

		static List<string> ReadStrings(BinaryReader reader)
		{
			uint count = reader.ReadUInt32();
			List<string> strings = new List<string>();
			for (int i = 0; i < count; i++)
				strings.Add(ReadString(reader));
			return strings;
		}

		static string ReadString(BinaryReader reader)
		{
			return System.Text.Encoding.UTF8.GetString(reader.ReadBytes((int)reader.ReadUInt32()));
		}
	}
}
