// Stand-in for the install's ImportScene, the converter that the exporters start on Revit's FBX
// export (the real one rests on the FBX SDK, which is not here). It reads FBX's ASCII form, as the
// stand-in Revit writes it.
//   ImportScene.exe "<dir>"           reads <dir>/lights.fbx and writes <dir>/lights.igs: each lamp
//                                     as an Indigo mesh and model, with the exporters' emitting
//                                     material default_light_mid0, in metres
//   ImportScene.exe "<dir>" --camera  reads <dir>/camera.fbx; exits 0 when it holds a camera
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ImportScene
{
	/// <summary>An FBX node: "Name: values" with its children between braces.</summary>
	class Node
	{
		public string Name;
		public List<string> Values = new List<string>();
		public List<Node> Children = new List<Node>();

		public Node Child(string name) { return Children.FirstOrDefault(c => c.Name == name); }

		/// <summary>The values of a property in Properties70, after its name, type, label and flags.</summary>
		public string[] Property(string name)
		{
			Node p = Child("Properties70")?.Children.FirstOrDefault(c => c.Values[0] == name);
			return p == null ? null : p.Values.Skip(4).ToArray();
		}

		/// <summary>The numbers of an array child ("Vertices: *n { a: ... }").</summary>
		public double[] Array(string name) { return Child(name).Child("a").Values.Select(Number).ToArray(); }

		public static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }
	}

	static class Program
	{
		static int Main(string[] args)
		{
			bool camera = args.Length > 1 && args[1] == "--camera";
			string file = Path.Combine(args[0].Replace('\\', '/'), camera ? "camera.fbx" : "lights.fbx");
			if (!File.Exists(file))
			{
				Console.Error.WriteLine("ImportScene: " + file + " not found");
				return 1;
			}
			Node root = Parse(File.ReadAllLines(file));
			List<Node> objects = root.Child("Objects")?.Children ?? new List<Node>();
			if (camera)
			{
				Node view = objects.FirstOrDefault(n => n.Name == "NodeAttribute" && n.Values.Last() == "Camera");
				if (view == null)
				{
					Console.Error.WriteLine("ImportScene: no camera in " + file);
					return 1;
				}
				Console.WriteLine("ImportScene: camera " + (view.Property("CameraProjectionType")[0] == "0" ? "perspective" : "orthographic") + " at " + string.Join(" ", view.Property("Position")));
				return 0;
			}

			string[] unit = root.Child("GlobalSettings")?.Property("UnitScaleFactor");
			double metres = (unit == null ? 1 : Node.Number(unit[0])) / 100;
			// "C: OO, child, parent": a mesh's geometry is a child of its model.
			Dictionary<string, string> parents = root.Child("Connections").Children.ToDictionary(c => c.Values[1], c => c.Values[2]);
			var scene = new XElement("scenedata");
			foreach (Node model in objects.Where(n => n.Name == "Model" && n.Values.Last() == "Mesh"))
			{
				Node geometry = objects.First(n => n.Name == "Geometry" && parents[n.Values[0]] == model.Values[0]);
				string name = model.Values[1].Substring("Model::".Length) + " " + model.Values[0];
				double[] v = geometry.Array("Vertices");
				var mesh = new XElement("embedded");
				for (int i = 0; i < v.Length; i += 3)
					mesh.Add(new XElement("vertex", new XAttribute("pos", Format(v[i] * metres, v[i + 1] * metres, v[i + 2] * metres))));
				var triangles = new XElement("triangle_set", new XElement("material_name", "default_light_mid0"));
				// A polygon's last index is written as -(index + 1); each polygon becomes a fan.
				var polygon = new List<int>();
				foreach (int index in geometry.Array("PolygonVertexIndex").Select(d => (int)d))
				{
					polygon.Add(index < 0 ? -index - 1 : index);
					if (index >= 0)
						continue;
					for (int i = 2; i < polygon.Count; i++)
						triangles.Add(new XElement("tri", polygon[0] + " " + polygon[i - 1] + " " + polygon[i]));
					polygon.Clear();
				}
				mesh.Add(triangles);
				double[] at = (model.Property("Lcl Translation") ?? new[] { "0", "0", "0" }).Select(Node.Number).ToArray();
				scene.Add(new XElement("mesh", new XElement("name", name), mesh));
				scene.Add(new XElement("model", new XElement("pos", Format(at[0] * metres, at[1] * metres, at[2] * metres)), new XElement("scale", 1),
					new XElement("rotation", new XElement("matrix", "1 0 0 0 1 0 0 0 1")), new XElement("mesh_name", name)));
			}
			string igs = Path.ChangeExtension(file, ".igs");
			new XDocument(new XDeclaration("1.0", "utf-8", null), scene).Save(igs);
			Console.WriteLine("ImportScene: lamps " + scene.Elements("model").Count() + ", into " + igs);
			return 0;
		}

		static string Format(params double[] numbers)
		{
			return string.Join(" ", numbers.Select(n => n.ToString(CultureInfo.InvariantCulture)));
		}

		/// <summary>Reads the nodes of an ASCII FBX file, one to a line; values are split at commas outside quotes.</summary>
		static Node Parse(string[] lines)
		{
			var stack = new Stack<Node>();
			stack.Push(new Node());
			foreach (string line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith(";")))
			{
				if (line == "}")
				{
					stack.Pop();
					continue;
				}
				Match m = Regex.Match(line, @"^([\w|]+):\s*(.*?)\s*(\{)?$");
				var node = new Node { Name = m.Groups[1].Value };
				foreach (Match value in Regex.Matches(m.Groups[2].Value, "\"[^\"]*\"|[^,\\s]+"))
					node.Values.Add(value.Value.Trim('"'));
				stack.Peek().Children.Add(node);
				if (m.Groups[3].Success)
					stack.Push(node);
			}
			return stack.Last();
		}
	}
}
