// Stand-in for the Revit API (RevitAPI.dll): elements, categories, parameters, materials, views
// and the element collector, as the model file describes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Utility;

namespace Autodesk.Revit.DB
{
	public class ElementId : IEquatable<ElementId>
	{
		public ElementId(int id) { IntegerValue = id; }
		public int IntegerValue { get; private set; }
		public static ElementId InvalidElementId { get { return new ElementId(-1); } }
		public bool Equals(ElementId other) { return other != null && other.IntegerValue == IntegerValue; }
		public override bool Equals(object obj) { return Equals(obj as ElementId); }
		public override int GetHashCode() { return IntegerValue; }
		public override string ToString() { return IntegerValue.ToString(); }
	}

	public enum BuiltInCategory
	{
		INVALID = -1,
		OST_Walls = -2000011,
		OST_Windows = -2000014,
		OST_Doors = -2000023,
		OST_Floors = -2000032,
		OST_Roofs = -2000035,
		OST_Furniture = -2000080,
		OST_Topography = -2001340,
		OST_Materials = -2000700,
		OST_LightingFixtures = -2001120,
		OST_ProjectInformation = -2003101,
		OST_Views = -2000279,
		OST_StackedWalls = -2000013,
		OST_ElectricalFixtures = -2001060,
	}

	public enum BuiltInParameter
	{
		INVALID = -1,
		TOPOGRAPHY_MATERIAL = -1001,
		STRUCTURAL_MATERIAL_PARAM = -1002,
		MATERIAL_ID_PARAM = -1003,
		LIGHT_TEMPERATURE = -1101,
		LIGHT_LUMINOUS_FLUX = -1102,
		LIGHT_LENS_COLOR = -1103,
		FAM_LIGHTING_FIXTURE_FILE_NAME = -1104,
		LIGHT_SOURCE_DEFINITION = -1105,
		LIGHT_TEXTURE_COLOR = -1106,
		LIGHT_IES_FILE = -1107,
		LIGHT_IES_DATA = -1108,
		LIGHT_COLOR_TEMPERATURE = -1109,
		LIGHT_FLUX = -1110,
		LIGHT_COLOR_FILTER = -1111,
		IES_FILE_NAME = -1112,
		TYPE_NAME = -1113,
		LIGHT_DISTRIBUTION = -1114,
		LIGHT_WIDTH = -1115,
		LIGHT_LENGTH = -1116,
		LIGHT_HOTSPOT_ANGLE = -1117,
		LIGHT_FALLOFF_ANGLE = -1118,
		FBX_LIGHT_INITIAL_COLOR_TEMPERATURE = -1119,
		FBX_LIGHT_LIMUNOUS_FLUX = -1120,
		FBX_LIGHT_COLOR_FILTER = -1121,
		FBX_LIGHT_PHOTOMETRIC_FILE = -1122,
		FBX_LIGHT_PHOTOMETRIC_FILE_CACHE = -1123,
	}

	public enum StorageType { None, Integer, Double, String, ElementId }

	public partial class Category
	{
		public ElementId Id { get; internal set; }
		public string Name { get; internal set; }
		public Material Material { get; internal set; }
		public Category Parent { get { return null; } }
		public bool get_AllowsVisibilityControl(View view) { return true; }
	}

	public class Parameter
	{
		object value;
		internal Parameter(string name, object value) { Definition = new InternalDefinition(name); this.value = value; }
		public Definition Definition { get; private set; }
		/// <summary>
		/// Every parameter gives -1 here, where Revit gives the id of the parameter's definition.
		/// </summary>
		public ElementId Id { get { return new ElementId(-1); } }
		public StorageType StorageType
		{
			get { return value is int ? StorageType.Integer : value is double ? StorageType.Double : value is ElementId ? StorageType.ElementId : StorageType.String; }
		}
		public string AsString() { return value as string; }
		public double AsDouble() { return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
		public int AsInteger() { return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); }
		public ElementId AsElementId() { return value as ElementId ?? new ElementId(AsInteger()); }
		public bool HasValue { get { return value != null; } }
		public string AsValueString() { return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
		/// <summary>
		/// Any parameter takes the text, with no read-only or transaction check, and its
		/// StorageType then reads String; Revit keeps a parameter's storage type fixed.
		/// </summary>
		public bool Set(string text) { value = text; return true; }
	}

	public class ParameterSet : List<Parameter>
	{
		public int Size { get { return Count; } }
		public ParameterSetIterator ForwardIterator() { return new ParameterSetIterator(this); }
	}

	public class ParameterMap : List<Parameter> { }

	public class Iterator<T> : IEnumerator
	{
		readonly IList<T> items;
		int index = -1;
		internal Iterator(IList<T> items) { this.items = items; }
		public bool MoveNext() { return ++index < items.Count; }
		public void Reset() { index = -1; }
		public object Current { get { return items[index]; } }
	}

	public class ParameterSetIterator : Iterator<Parameter> { internal ParameterSetIterator(IList<Parameter> items) : base(items) { } }
	public class ElementSetIterator : Iterator<Element> { internal ElementSetIterator(IList<Element> items) : base(items) { } }
	public class MaterialSetIterator : Iterator<Material> { internal MaterialSetIterator(IList<Material> items) : base(items) { } }
	public class FamilySymbolSetIterator : Iterator<FamilySymbol> { internal FamilySymbolSetIterator(IList<FamilySymbol> items) : base(items) { } }
	public class CategoryNameMapIterator : Iterator<Category> { internal CategoryNameMapIterator(IList<Category> items) : base(items) { } }
	public class FamilyParameterSetIterator : Iterator<FamilyParameter> { internal FamilyParameterSetIterator(IList<FamilyParameter> items) : base(items) { } }
	public class ViewSetIterator : Iterator<View> { internal ViewSetIterator(IList<View> items) : base(items) { } }

	public partial class ElementSet
	{
		public ElementSetIterator ForwardIterator() { return new ElementSetIterator(this); }
	}

	public class MaterialSet : List<Material>
	{
		public void Insert(Material material) { if (!Contains(material)) Add(material); }
		public int Size { get { return Count; } }
		public MaterialSetIterator ForwardIterator() { return new MaterialSetIterator(this); }
	}

	public partial class CategorySet
	{
		public void Insert(Category category) { Add(category); }
		public int Size { get { return Count; } }
	}

	public partial class Element
	{
		internal readonly Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();
		internal Solid solid;
		internal Transform placement;

		public ElementId Id { get; internal set; }
		public string Name { get; internal set; }
		public Category Category { get; internal set; }
		public Document Document { get; internal set; }

		public Parameter get_Parameter(string name)
		{
			Parameter p;
			return parameters.TryGetValue(name, out p) ? p : null;
		}

		/// <summary>
		/// Looked up by the enum member's name, so it finds only a parameter the model file names
		/// exactly so, such as TYPE_NAME; Revit finds built-in parameters by their id.
		/// </summary>
		public Parameter get_Parameter(BuiltInParameter parameter) { return get_Parameter(parameter.ToString()); }

		public ParameterSet Parameters { get { var set = new ParameterSet(); set.AddRange(parameters.Values); return set; } }
		public ParameterMap ParametersMap { get { var map = new ParameterMap(); map.AddRange(parameters.Values); return map; } }

		public MaterialSet Materials
		{
			get
			{
				var set = new MaterialSet();
				if (solid != null)
					foreach (Face face in solid.Faces)
						if (face.MaterialElement != null) set.Insert(face.MaterialElement);
				return set;
			}
		}

		/// <summary>
		/// The options are ignored, where Revit uses them to pick detail level and view. An element
		/// with no solid, such as a material or a view here, gives null.
		/// </summary>
		public GeometryElement get_Geometry(Options options)
		{
			if (solid == null)
				return null;
			var geometry = new GeometryElement();
			if (placement == null)
				geometry.Objects.Add(solid);
			else
			{
				var symbolGeometry = new GeometryElement();
				symbolGeometry.Objects.Add(solid);
				geometry.Objects.Add(new GeometryInstance { Transform = placement, Symbol = new FamilySymbol { Id = new ElementId(-Id.IntegerValue), Name = Name, Category = Category }, SymbolGeometry = symbolGeometry });
			}
			return geometry;
		}

		public Location Location { get { return placement == null ? null : new LocationPoint { Point = placement.Origin }; } }
	}

	public class Location { }

	public class LocationPoint : Location
	{
		public XYZ Point { get; internal set; }
		/// <summary>
		/// Always 0 here, where Revit gives the instance's rotation about its point.
		/// </summary>
		public double Rotation { get { return 0; } }
	}

	public class ElementType : Element { }

	public class FamilySymbol : ElementType
	{
		public Family Family { get; internal set; }
	}

	public class Family : Element { }

	public class FamilySymbolSet : List<FamilySymbol>
	{
		public int Size { get { return Count; } }
		public FamilySymbolSetIterator ForwardIterator() { return new FamilySymbolSetIterator(this); }
	}

	public class FamilyInstance : Element
	{
		public FamilySymbol Symbol { get; internal set; }
		public Transform GetTransform() { return placement ?? Transform.Identity; }
	}

	public class FamilyManager
	{
		public FamilyParameterSet Parameters { get; } = new FamilyParameterSet();
	}

	public class FamilyParameter
	{
		public Definition Definition { get; internal set; }
		public ElementId Id { get { return new ElementId(-1); } }
		public StorageType StorageType { get { return StorageType.String; } }
	}

	public class FamilyParameterSet : List<FamilyParameter>
	{
		public FamilyParameterSetIterator ForwardIterator() { return new FamilyParameterSetIterator(this); }
	}

	public class Material : Element
	{
		public Color Color { get; internal set; }
		public int Transparency { get; internal set; }
		public int Shininess { get; internal set; }
		public int Smoothness { get; internal set; }
		public Asset RenderAppearance { get; internal set; }
	}

	public class View : Element
	{
		public bool IsTemplate { get; internal set; }
		public BoundingBoxUV Outline { get; internal set; }
		public XYZ ViewDirection { get; internal set; }
		public XYZ UpDirection { get; internal set; }
		public XYZ Origin { get; internal set; }
		public SunAndShadowSettings SunAndShadowSettings { get; internal set; }
		public int Scale { get; internal set; } = 100;
		internal readonly HashSet<int> hiddenCategories = new HashSet<int>();
		public void setVisibility(Category category, bool visible)
		{
			if (visible) hiddenCategories.Remove(category.Id.IntegerValue); else hiddenCategories.Add(category.Id.IntegerValue);
		}
	}

	public class View3D : View
	{
		public bool IsPerspective { get; internal set; }
		public XYZ EyePosition { get; internal set; }
		public BoundingBoxXYZ SectionBox { get; internal set; }
		/// <summary>ViewDirection points from the model toward the viewer; forwards is its opposite.</summary>
		public ViewOrientation3D GetOrientation() { return new ViewOrientation3D(EyePosition, UpDirection, -1 * ViewDirection); }
	}

	public class ViewOrientation3D
	{
		public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection) { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
		public XYZ EyePosition { get; private set; }
		public XYZ UpDirection { get; private set; }
		public XYZ ForwardDirection { get; private set; }
	}

	public class ViewSet : List<View>
	{
		public void Insert(View view) { Add(view); }
		public int Size { get { return Count; } }
		public bool IsEmpty { get { return Count == 0; } }
		public ViewSetIterator ForwardIterator() { return new ViewSetIterator(this); }
	}

	public class SunAndShadowSettings : Element
	{
		public double Altitude { get; internal set; }
		public double Azimuth { get; internal set; }
		public double ActiveFrame { get { return 1; } }
		/// <summary>
		/// Every frame counts as invalid here, and the frame getters ignore their argument and give
		/// the one altitude and azimuth read from the file; Revit accepts the frames of the active
		/// study.
		/// </summary>
		public bool IsFrameValid(double frame) { return false; }
		public double GetFrameAltitude(double frame) { return Altitude; }
		public double GetFrameAzimuth(double frame) { return Azimuth; }
	}

	public class TopographySurface : Element { }

	public abstract class ElementFilter
	{
		internal abstract bool Passes(Element element);
	}

	public class ElementCategoryFilter : ElementFilter
	{
		readonly BuiltInCategory category;
		public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
		internal override bool Passes(Element element) { return element.Category != null && element.Category.Id.IntegerValue == (int)category; }
	}

	public class ElementClassFilter : ElementFilter
	{
		readonly Type type;
		public ElementClassFilter(Type type) { this.type = type; }
		internal override bool Passes(Element element) { return type.IsInstanceOfType(element); }
	}

	public class FilteredElementIterator : Iterator<Element>
	{
		internal FilteredElementIterator(IList<Element> items) : base(items) { }
		public new Element Current { get { return (Element)base.Current; } }
	}

	public class FilteredElementCollector : IEnumerable<Element>
	{
		IEnumerable<Element> elements;

		public FilteredElementCollector(Document document) { elements = document.elements; }

		public FilteredElementCollector(Document document, ElementId viewId)
		{
			var view = (View)document.GetElement(viewId);
			// Only categories hidden with setVisibility are left out here, along with views,
			// materials and elements without a category; Revit also drops elements hidden one by
			// one or cut off by the view's crop and section box.
			elements = document.elements.Where(e => !(e is View) && !(e is Material) && e.Category != null && !view.hiddenCategories.Contains(e.Category.Id.IntegerValue));
		}

		public FilteredElementCollector WherePasses(ElementFilter filter) { var before = elements; elements = before.Where(filter.Passes).ToList(); return this; }
		public FilteredElementCollector OfClass(Type type) { return WherePasses(new ElementClassFilter(type)); }
		public FilteredElementCollector OfCategory(BuiltInCategory category) { return WherePasses(new ElementCategoryFilter(category)); }
		public FilteredElementCollector WhereElementIsNotElementType() { elements = elements.Where(e => !(e is ElementType)).ToList(); return this; }
		public FilteredElementCollector WhereElementIsElementType() { elements = elements.Where(e => e is ElementType).ToList(); return this; }
		/// <summary>
		/// No filter has to be applied first here, unlike Revit, which throws when a collector
		/// without one is iterated or listed.
		/// </summary>
		public IList<Element> ToElements() { return elements.ToList(); }
		public FilteredElementIterator GetElementIterator() { return new FilteredElementIterator(elements.ToList()); }
		public IEnumerator<Element> GetEnumerator() { return elements.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class Categories : IEnumerable
	{
		internal readonly List<Category> list = new List<Category>();
		[System.Runtime.CompilerServices.IndexerName("Entry")]
		public Category this[BuiltInCategory category] { get { return list.FirstOrDefault(c => c.Id.IntegerValue == (int)category); } }
		public Category get_Item(BuiltInCategory category) { return this[category]; }
		public CategoryNameMapIterator ForwardIterator() { return new CategoryNameMapIterator(list); }
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class Settings
	{
		public Categories Categories { get; internal set; }
	}

	public class FBXExportOptions { }
}

namespace Autodesk.Revit.DB.Architecture
{
	public class Room : Element { }
}

namespace Autodesk.Revit.DB.Analysis
{
	public class AnalysisDisplayStyle : Element { }
}

namespace Revit.Geometry
{
	/// <summary>Marks the older geometry namespace that some commands still import.</summary>
	public static class GeometryNamespace { }
}
