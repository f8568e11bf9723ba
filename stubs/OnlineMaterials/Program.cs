// Stand-in for the online material database that the materials form's online browser searches: a
// small HTTP server on this machine over the material files (.igm) in its materials folder. A
// material's name is its <name>, its description the comment at the top of its file, its id its
// place in the sorted file list.
//   OnlineMaterials.exe [port]     (default 8765)
//   GET /materials/materials/search.xml?q=<words>  materials whose name or description holds every word
//   GET /materials/<id>.pigm                       the material packed as a zip holding its .igm
//   GET /materials/<id>_<size>.png                 a preview: a swatch of the material's first colour
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace OnlineMaterials
{
	class Material
	{
		public int Id;
		public string File, Name, Description;
	}

	static class Program
	{
		static List<Material> materials;
		static string address;

		static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
			address = "http://localhost:" + port + "/";
			string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "materials");
			materials = Directory.GetFiles(folder, "*.igm").OrderBy(f => f, StringComparer.Ordinal).Select((f, i) => Read(f, i + 1)).ToList();

			var listener = new HttpListener();
			listener.Prefixes.Add(address);
			listener.Start();
			Console.WriteLine("Online materials: " + materials.Count + " materials at " + address);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		static Material Read(string file, int id)
		{
			XDocument doc = XDocument.Load(file);
			return new Material
			{
				Id = id,
				File = file,
				Name = (string)doc.Root.Element("material")?.Element("name") ?? Path.GetFileNameWithoutExtension(file),
				Description = doc.Nodes().OfType<XComment>().Select(c => c.Value.Trim()).FirstOrDefault() ?? "",
			};
		}

		static void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			Console.WriteLine("Online materials: " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
			if (path == "/materials/materials/search.xml")
			{
				Send(context, "application/xml", Encoding.UTF8.GetBytes(Search(context.Request.QueryString["q"] ?? "")));
				return;
			}
			Match file = Regex.Match(path, @"^/materials/(\d+)(\.pigm|_\w+\.png)$");
			Material material = file.Success ? materials.FirstOrDefault(m => m.Id == int.Parse(file.Groups[1].Value)) : null;
			if (material == null)
				context.Response.StatusCode = 404;
			else if (file.Groups[2].Value == ".pigm")
				Send(context, "application/zip", Package(material));
			else
				Send(context, "image/png", Preview(material));
		}

		static string Search(string query)
		{
			string[] words = query.Split(new[] { ' ', '+' }, StringSplitOptions.RemoveEmptyEntries);
			var result = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<materials>\n");
			foreach (Material m in materials.Where(m => words.All(w => (m.Name + " " + m.Description).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)))
				result.Append("  <material>\n    <id>" + m.Id + "</id>\n    <name>" + SecurityElement.Escape(m.Name) + "</name>\n    <description>" + SecurityElement.Escape(m.Description) +
					"</description>\n    <public-url>" + address + "materials/" + m.Id + ".pigm</public-url>\n    <image-url>" + address + "materials/" + m.Id + "_small.png</image-url>\n  </material>\n");
			return result.Append("</materials>\n").ToString();
		}

		static byte[] Package(Material material)
		{
			using (var stream = new MemoryStream())
			{
				using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
				using (Stream entry = zip.CreateEntry(Path.GetFileName(material.File)).Open())
				{
					byte[] igm = File.ReadAllBytes(material.File);
					entry.Write(igm, 0, igm.Length);
				}
				return stream.ToArray();
			}
		}

		static byte[] Preview(Material material)
		{
			Match rgb = Regex.Match(File.ReadAllText(material.File), @"<rgb>\s*([\d.]+)\s+([\d.]+)\s+([\d.]+)\s*</rgb>");
			Color colour = Color.Gray;
			if (rgb.Success)
			{
				Func<int, int> channel = g => (int)Math.Round(Math.Min(1, double.Parse(rgb.Groups[g].Value, CultureInfo.InvariantCulture)) * 255);
				colour = Color.FromArgb(channel(1), channel(2), channel(3));
			}
			using (var bitmap = new Bitmap(150, 150))
			using (var stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(colour);
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		static void Send(HttpListenerContext context, string type, byte[] body)
		{
			context.Response.KeepAlive = false;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
