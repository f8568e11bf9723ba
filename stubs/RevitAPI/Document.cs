// Stand-in for the Revit API (RevitAPI.dll): a document read from a small XML model file and
// saved back to it (samples/house.xml shows the format). Materials carry their appearance values,
// elements their category, material and triangles, 3D views their camera; the project
// information element's parameters (what the add-ins store in the document) are saved back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.DB
{
	public partial class Document
	{
		XDocument model;
		internal readonly List<Element> elements = new List<Element>();
		ProjectInfo projectInformation;

		/// <summary>
		/// Revit has no such static method; there a document comes from the application's
		/// OpenDocumentFile.
		/// </summary>
		public static Document Open(string pathName)
		{
			var doc = new Document { PathName = pathName, model = XDocument.Load(pathName) };
			doc.Load(doc.model.Root);
			return doc;
		}

		public void Save()
		{
			// Only the project information parameters are written back to the file. Added or
			// deleted elements and other changed parameters stay as the file had them, whereas
			// Revit saves the whole document.
			XElement root = model.Root;
			root.Elements("parameters").Remove();
			root.Add(new XElement("parameters", projectInformation.parameters.Values.Select(p => new XElement("parameter", new XAttribute("name", p.Definition.Name), p.AsString()))));
			model.Save(PathName);
		}

		static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }

		Category AddCategory(BuiltInCategory builtIn)
		{
			Category category = Settings.Categories[builtIn];
			if (category == null)
			{
				// The name is the enum name without its OST_ prefix, so OST_LightingFixtures gives
				// LightingFixtures, not Revit's display name Lighting Fixtures.
				category = new Category { Id = new ElementId((int)builtIn), Name = builtIn.ToString().Substring(4) };
				Settings.Categories.list.Add(category);
			}
			return category;
		}

		void Load(XElement root)
		{
			Title = (string)root.Attribute("title") ?? "";
			IsFamilyDocument = (bool?)root.Attribute("family") ?? false;
			Settings = new Settings { Categories = new Categories() };
			ParameterBindings = new BindingMap(this);
			Create = new Creation.Document(this);
			foreach (BuiltInCategory builtIn in Enum.GetValues(typeof(BuiltInCategory)))
				if (builtIn != BuiltInCategory.INVALID) AddCategory(builtIn);

			projectInformation = new ProjectInfo { Id = new ElementId(1), Name = "Project Information", Category = AddCategory(BuiltInCategory.OST_ProjectInformation), Document = this };
			elements.Add(projectInformation);
			foreach (XElement p in root.Elements("parameters").Elements("parameter"))
				projectInformation.parameters[(string)p.Attribute("name")] = new Parameter((string)p.Attribute("name"), p.Value);

			foreach (XElement m in root.Elements("materials").Elements("material"))
			{
				byte[] rgb = ((string)m.Attribute("color") ?? "128 128 128").Split(' ').Select(byte.Parse).ToArray();
				var appearance = new Asset { LibraryName = (string)m.Attribute("library") ?? "", Title = (string)m.Attribute("name") };
				foreach (XAttribute a in m.Attributes().Where(a => a.Name.LocalName.StartsWith("asset-")))
				{
					double number;
					string name = a.Name.LocalName.Substring(6);
					if (double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
						appearance.properties.Add(new AssetPropertyDouble { Name = name, Type = AssetPropertyType.APT_Double, Value = number });
					else
						appearance.properties.Add(new AssetPropertyString { Name = name, Type = AssetPropertyType.APT_String, Value = a.Value });
				}
				elements.Add(new Material
				{
					Id = new ElementId((int)m.Attribute("id")),
					Name = (string)m.Attribute("name"),
					Category = Settings.Categories[BuiltInCategory.OST_Materials],
					Color = new Color(rgb[0], rgb[1], rgb[2]),
					Transparency = (int?)m.Attribute("transparency") ?? 0,
					Shininess = (int?)m.Attribute("shininess") ?? 0,
					Smoothness = (int?)m.Attribute("smoothness") ?? 50,
					RenderAppearance = appearance,
					Document = this,
				});
			}

			foreach (XElement e in root.Elements("elements").Elements("element"))
			{
				var builtIn = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_" + (string)e.Attribute("category"));
				// A lighting fixture is an instance of a family type, which holds the fixture's parameters.
				Element element = builtIn == BuiltInCategory.OST_LightingFixtures ? new FamilyInstance() : new Element();
				element.Id = new ElementId((int)e.Attribute("id"));
				element.Name = (string)e.Attribute("name") ?? "";
				element.Category = AddCategory(builtIn);
				element.Document = this;
				element.solid = new Solid();
				if (e.Attribute("position") != null)
				{
					element.placement = Transform.Identity;
					element.placement.Origin = XYZ.Parse((string)e.Attribute("position"));
				}
				foreach (XElement f in e.Elements("face"))
				{
					var face = new Face { document = this, materialId = new ElementId((int?)f.Attribute("material") ?? -1) };
					foreach (string triangle in f.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						double[] v = triangle.Split(new[] { ' ', '\n', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
						face.mesh.triangles.Add(new[] { new XYZ(v[0], v[1], v[2]), new XYZ(v[3], v[4], v[5]), new XYZ(v[6], v[7], v[8]) });
					}
					element.solid.Faces.Add(face);
				}
				double value;
				foreach (XElement p in e.Elements("parameter"))
					element.parameters[(string)p.Attribute("name")] = new Parameter((string)p.Attribute("name"), double.TryParse(p.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (object)value : p.Value);
				elements.Add(element);
				var fixture = element as FamilyInstance;
				if (fixture != null)
				{
					fixture.Symbol = new FamilySymbol { Id = new ElementId(-element.Id.IntegerValue), Name = element.Name, Category = element.Category, Document = this, Family = new Family { Name = element.Name } };
					foreach (var p in element.parameters)
						fixture.Symbol.parameters[p.Key] = p.Value;
					elements.Add(fixture.Symbol);
				}
			}

			foreach (XElement v in root.Elements("views").Elements("view3d"))
			{
				double[] outline = ((string)v.Attribute("outline") ?? "-1 -0.75 1 0.75").Split(' ').Select(Number).ToArray();
				var view = new View3D
				{
					Id = new ElementId((int)v.Attribute("id")),
					Name = (string)v.Attribute("name"),
					Category = Settings.Categories[BuiltInCategory.OST_Views],
					Document = this,
					IsTemplate = (bool?)v.Attribute("template") ?? false,
					IsPerspective = (bool?)v.Attribute("perspective") ?? true,
					EyePosition = XYZ.Parse((string)v.Attribute("eye")),
					ViewDirection = XYZ.Parse((string)v.Attribute("direction")),
					UpDirection = XYZ.Parse((string)v.Attribute("up")),
					Outline = new BoundingBoxUV { Min = new UV(outline[0], outline[1]), Max = new UV(outline[2], outline[3]) },
					SectionBox = new BoundingBoxXYZ { Enabled = false },
					SunAndShadowSettings = new SunAndShadowSettings { Altitude = Number((string)v.Attribute("sun-altitude") ?? "0.7"), Azimuth = Number((string)v.Attribute("sun-azimuth") ?? "2.4") },
				};
				view.Origin = view.EyePosition;
				elements.Add(view);
			}

			Selection = ((string)root.Element("selection") ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(id => new ElementId(int.Parse(id))).ToList();
		}

		internal View3D AddView3D(XYZ direction)
		{
			var view = new View3D { Id = new ElementId(elements.Max(e => e.Id.IntegerValue) + 1), Name = "{3D}", Document = this, Category = Settings.Categories[BuiltInCategory.OST_Views], ViewDirection = direction, EyePosition = direction, UpDirection = new XYZ(0, 0, 1), IsPerspective = false };
			elements.Add(view);
			return view;
		}

		/// <summary>The ids the model file lists as selected; the stand-in UI reads them.</summary>
		public IList<ElementId> Selection { get; private set; }

		/// <summary>
		/// A null id gives null here, where Revit throws an ArgumentNullException.
		/// </summary>
		public Element GetElement(ElementId id) { return id == null ? null : elements.FirstOrDefault(e => e.Id.Equals(id)); }
		public Element get_Element(ElementId id) { return GetElement(id); }
		public string PathName { get; private set; }
		public string Title { get; private set; }
		public bool IsFamilyDocument { get; private set; }
		public Settings Settings { get; private set; }
		public BindingMap ParameterBindings { get; private set; }
		public Creation.Document Create { get; private set; }
		public ProjectInfo ProjectInformation { get { return projectInformation; } }
		public FamilyManager FamilyManager { get { return IsFamilyDocument ? new FamilyManager() : null; } }

		public FamilySymbolSet LightingFixtureTypes
		{
			get { var set = new FamilySymbolSet(); set.AddRange(elements.OfType<FamilySymbol>().Where(s => s.Category != null && s.Category.Id.IntegerValue == (int)BuiltInCategory.OST_LightingFixtures)); return set; }
		}

		/// <summary>The family opened as a document of its own, with nothing in it.</summary>
		public Document EditFamily(Family family)
		{
			var doc = new Document { PathName = "" };
			doc.Load(new XElement("model", new XAttribute("title", family.Name ?? ""), new XAttribute("family", true)));
			return doc;
		}

		/// <summary>
		/// Nothing is closed or saved here, and the result is always true; Revit closes the
		/// document, saving it first when asked to.
		/// </summary>
		public bool Close(bool saveModified) { return true; }

		public void Dispose() { }

		/// <summary>
		/// No open transaction is needed, and only this element is removed and its id returned;
		/// Revit requires a transaction and also deletes and returns the elements that depend on
		/// it.
		/// </summary>
		public ICollection<ElementId> Delete(Element element) { elements.Remove(element); return new List<ElementId> { element.Id }; }

		/// <summary>The model's one location: project north is true north.</summary>
		public ProjectLocation ActiveProjectLocation { get { return new ProjectLocation(); } }
	}

	public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed }

	/// <summary>Undoes the document's element changes on RollBack.</summary>
	public class Transaction
	{
		readonly Document document;
		List<Element> before;

		public Transaction(Document document) { this.document = document; }

		public TransactionStatus Start(string name) { before = new List<Element>(document.elements); return TransactionStatus.Started; }

		/// <summary>
		/// Only the element list is put back, so parameter values set after Start stay; Revit
		/// undoes every change.
		/// </summary>
		public TransactionStatus RollBack()
		{
			document.elements.Clear();
			document.elements.AddRange(before);
			return TransactionStatus.RolledBack;
		}
	}

	public class ProjectLocation : Element
	{
		public ProjectPosition get_ProjectPosition(XYZ point) { return new ProjectPosition(); }
	}

	public class ProjectPosition
	{
		/// <summary>
		/// Always 0 here, where Revit gives the angle between project north and true north.
		/// </summary>
		public double Angle { get { return 0; } }
	}

	public static class ElementTransformUtils
	{
		/// <summary>Copies a 3D view (the one element the exporters copy) under a new id.</summary>
		public static ICollection<ElementId> CopyElement(Document document, ElementId elementId, XYZ translation)
		{
			// The translation is ignored, and an element other than a View3D throws
			// InvalidCastException; Revit copies any copyable element and moves the copy.
			var view = (View3D)document.GetElement(elementId);
			var copy = new View3D { Id = new ElementId(document.elements.Max(e => e.Id.IntegerValue) + 1), Name = view.Name + " Copy 1", Category = view.Category, Document = document, IsPerspective = view.IsPerspective, EyePosition = view.EyePosition, ViewDirection = view.ViewDirection, UpDirection = view.UpDirection, Origin = view.Origin, Outline = view.Outline, SectionBox = view.SectionBox, SunAndShadowSettings = view.SunAndShadowSettings };
			document.elements.Add(copy);
			return new List<ElementId> { copy.Id };
		}
	}

	public class ProjectInfo : Element { }
}

namespace Autodesk.Revit.DB.Lighting
{
	/// <summary>The light of a lighting fixture family, placed at the family's origin.</summary>
	public class LightFamily : IDisposable
	{
		public static LightFamily GetLightFamily(Document document) { return new LightFamily(); }
		public Transform GetLightSourceTransform() { return Transform.Identity; }
		public void Dispose() { }
	}
}
