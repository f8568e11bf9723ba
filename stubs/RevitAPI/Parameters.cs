// Stand-in for the Revit API (RevitAPI.dll): the application, shared parameter files, parameter
// bindings and render appearance assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB
{
	public enum ParameterType { Invalid, Text, Integer, Number, Length, YesNo, Material }

	public enum DisplayUnitType { DUT_UNDEFINED, DUT_METERS, DUT_CENTIMETERS, DUT_MILLIMETERS, DUT_DECIMAL_FEET, DUT_DECIMAL_INCHES }

	public abstract class Definition
	{
		public string Name { get; protected set; }
	}

	public class InternalDefinition : Definition
	{
		internal InternalDefinition(string name) { Name = name; }
		/// <summary>
		/// Found here by parsing the name as a BuiltInParameter member, whereas Revit gives the
		/// built-in parameter whatever its display name, so a built-in whose display name differs
		/// from its enum name yields INVALID only in this stub.
		/// </summary>
		public BuiltInParameter BuiltInParameter { get { BuiltInParameter p; return Enum.TryParse(Name, out p) ? p : BuiltInParameter.INVALID; } }
	}

	public class ExternalDefinition : Definition
	{
		internal ExternalDefinition(string name, Guid guid, ParameterType type) { Name = name; GUID = guid; ParameterType = type; }
		public Guid GUID { get; private set; }
		public ParameterType ParameterType { get; private set; }
		public DefinitionGroup OwnerGroup { get; internal set; }
	}

	/// <summary>A shared parameter file: lines "group name guid type" kept in a text file.</summary>
	public class DefinitionFile
	{
		internal string path;
		public string Filename { get { return path; } }
		public DefinitionGroups Groups { get; internal set; }

		/// <summary>
		/// Reads tab-separated four-field lines and skips any others in this stub, whereas Revit's
		/// shared parameter files use their own header and GROUP and PARAM records, which this stub
		/// neither reads nor writes.
		/// </summary>
		internal static DefinitionFile Open(string path)
		{
			var file = new DefinitionFile { path = path };
			file.Groups = new DefinitionGroups(file);
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 4) continue;
				DefinitionGroup group = file.Groups[parts[0]] ?? file.Groups.Add(parts[0]);
				group.Definitions.list.Add(new ExternalDefinition(parts[1], new Guid(parts[2]), (ParameterType)Enum.Parse(typeof(ParameterType), parts[3])) { OwnerGroup = group });
			}
			return file;
		}

		internal void Save()
		{
			File.WriteAllLines(path, Groups.list.SelectMany(g => g.Definitions.list.Select(d => g.Name + "\t" + d.Name + "\t" + d.GUID + "\t" + d.ParameterType)));
		}
	}

	public class DefinitionGroups : IEnumerable<DefinitionGroup>
	{
		readonly DefinitionFile file;
		internal readonly List<DefinitionGroup> list = new List<DefinitionGroup>();
		internal DefinitionGroups(DefinitionFile file) { this.file = file; }
		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public DefinitionGroup this[string name] { get { return list.FirstOrDefault(g => g.Name == name); } }
		public DefinitionGroup get_Item(string name) { return this[name]; }
		internal DefinitionGroup Add(string name) { var group = new DefinitionGroup(file, name); list.Add(group); return group; }
		public DefinitionGroup Create(string name) { DefinitionGroup group = Add(name); file.Save(); return group; }
		public IEnumerator<DefinitionGroup> GetEnumerator() { return list.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class DefinitionGroup
	{
		internal DefinitionGroup(DefinitionFile file, string name) { Name = name; Definitions = new Definitions(file, this); }
		public string Name { get; private set; }
		public Definitions Definitions { get; private set; }
	}

	public class Definitions : IEnumerable<Definition>
	{
		readonly DefinitionFile file;
		readonly DefinitionGroup group;
		internal readonly List<ExternalDefinition> list = new List<ExternalDefinition>();
		internal Definitions(DefinitionFile file, DefinitionGroup group) { this.file = file; this.group = group; }
		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public Definition this[string name] { get { return list.FirstOrDefault(d => d.Name == name); } }
		public Definition get_Item(string name) { return this[name]; }
		/// <summary>
		/// The visible argument is ignored in this stub, whereas in Revit it decides whether the
		/// parameter shows in the user interface.
		/// </summary>
		public Definition Create(string name, ParameterType type, bool visible)
		{
			var definition = new ExternalDefinition(name, Guid.NewGuid(), type) { OwnerGroup = group };
			list.Add(definition);
			file.Save();
			return definition;
		}
		public IEnumerator<Definition> GetEnumerator() { return list.Cast<Definition>().GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public abstract class Binding { }

	public class InstanceBinding : Binding
	{
		internal InstanceBinding(CategorySet categories) { Categories = categories; }
		public CategorySet Categories { get; private set; }
	}

	/// <summary>Binding a definition to a category adds a parameter of its name to that category's elements.</summary>
	public class BindingMap
	{
		readonly Document document;
		readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>();
		internal BindingMap(Document document) { this.document = document; }
		public bool Contains(Definition definition) { return bindings.ContainsKey(definition.Name); }
		public Binding this[Definition definition] { get { Binding b; return bindings.TryGetValue(definition.Name, out b) ? b : null; } }

		public bool Insert(Definition definition, Binding binding)
		{
			bindings[definition.Name] = binding;
			var categories = ((InstanceBinding)binding).Categories.Select(c => c.Id.IntegerValue).ToList();
			foreach (Element element in document.elements.Where(e => e.Category != null && categories.Contains(e.Category.Id.IntegerValue)))
				if (!element.parameters.ContainsKey(definition.Name))
					element.parameters[definition.Name] = new Parameter(definition.Name, "");
			return true;
		}
	}
}

namespace Autodesk.Revit.ApplicationServices
{
	public class Application
	{
		string sharedParametersFilename = "";
		public Creation.Application Create { get; } = new Creation.Application();
		/// <summary>
		/// Fixed in this stub, unlike Revit, which reports the version of the running application.
		/// </summary>
		public string VersionNumber { get { return "2014"; } }
		public string VersionName { get { return "Autodesk Revit (stand-in)"; } }

		public string SharedParametersFilename
		{
			get { return sharedParametersFilename; }
			set { sharedParametersFilename = value; }
		}

		public DefinitionFile OpenSharedParameterFile()
		{
			return File.Exists(sharedParametersFilename) ? DefinitionFile.Open(sharedParametersFilename) : null;
		}
	}
}

namespace Autodesk.Revit.Creation
{
	public class Application
	{
		public CategorySet NewCategorySet() { return new CategorySet(); }
		public InstanceBinding NewInstanceBinding(CategorySet categories) { return new InstanceBinding(categories); }
		public Options NewGeometryOptions() { return new Options(); }
		public XYZ NewXYZ(double x, double y, double z) { return new XYZ(x, y, z); }
	}

	public class Document
	{
		readonly DB.Document document;
		internal Document(DB.Document document) { this.document = document; }
		public View3D NewView3D(XYZ viewDirection) { return document.AddView3D(viewDirection); }
	}
}

namespace Autodesk.Revit.Utility
{
	public enum AssetPropertyType { APT_Unknown, APT_Boolean, APT_Enumerated, APT_Integer, APT_Double, APT_Float, APT_Distance, APT_String, APT_DoubleArray2d, APT_DoubleArray3d, APT_DoubleArray4d, APT_Double44, APT_Asset, APT_APPEARANCE }

	public class AssetProperty
	{
		public string Name { get; internal set; }
		public AssetPropertyType Type { get; internal set; }
	}

	public class AssetPropertyString : AssetProperty
	{
		public string Value { get; internal set; }
	}

	public class AssetPropertyDouble : AssetProperty
	{
		public double Value { get; internal set; }
	}

	public class AssetPropertyFloat : AssetProperty
	{
		public float Value { get; internal set; }
	}

	public class AssetPropertyDoubleArray4d : AssetProperty
	{
		public DoubleArray Value { get; internal set; }
	}

	public class AssetPropertyDoubleArray3d : AssetProperty
	{
		public DoubleArray Value { get; internal set; }
	}

	public class AssetPropertyBoolean : AssetProperty
	{
		public bool Value { get; internal set; }
	}

	public class AssetPropertyInteger : AssetProperty
	{
		public int Value { get; internal set; }
	}

	public class AssetPropertyEnum : AssetProperty
	{
		public int Value { get; internal set; }
	}

	public class AssetPropertyDistance : AssetPropertyDouble
	{
		public DisplayUnitType DisplayUnitType { get; internal set; }
	}

	/// <summary>A material's render appearance: named values from the model file.</summary>
	public class AssetProperties : AssetProperty
	{
		internal readonly List<AssetProperty> properties = new List<AssetProperty>();
		public string LibraryName { get; internal set; }
		public string Title { get; internal set; }
		public int Size { get { return properties.Count; } }
		public AssetProperty this[int index] { get { return properties[index]; } }
		public AssetProperty this[string name] { get { return properties.FirstOrDefault(p => p.Name == name); } }
	}

	/// <summary>The render appearance asset of a material (its class in later API versions).</summary>
	public class Asset : AssetProperties { }
}

namespace Autodesk.Revit.Exceptions
{
	/// <summary>Base of the exceptions the API throws.</summary>
	public class ApplicationException : System.ApplicationException { }
}
