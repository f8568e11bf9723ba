// Stand-in for the Revit API (RevitAPI.dll): points, transforms, colours and the geometry that
// the model file gives each element (solids made of planar triangulated faces).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
	/// <summary>A direction or colour triple of the older API, read like an XYZ.</summary>
	public class Vector : XYZ
	{
		public Vector(double x, double y, double z) : base(x, y, z) { }
	}

	public class XYZ
	{
		public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
		public double X { get; private set; }
		public double Y { get; private set; }
		public double Z { get; private set; }
		public static XYZ operator +(XYZ a, XYZ b) { return new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static XYZ operator -(XYZ a, XYZ b) { return new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static XYZ operator *(double s, XYZ a) { return new XYZ(s * a.X, s * a.Y, s * a.Z); }
		public static XYZ operator *(XYZ a, double s) { return s * a; }
		public double DotProduct(XYZ b) { return X * b.X + Y * b.Y + Z * b.Z; }
		public XYZ CrossProduct(XYZ b) { return new XYZ(Y * b.Z - Z * b.Y, Z * b.X - X * b.Z, X * b.Y - Y * b.X); }
		public XYZ Normalize() { double l = Math.Sqrt(DotProduct(this)); return l == 0 ? this : (1 / l) * this; }
		public static XYZ Parse(string text)
		{
			double[] v = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			return new XYZ(v[0], v[1], v[2]);
		}
	}

	public class UV
	{
		public UV(double u, double v) { U = u; V = v; }
		public double U { get; private set; }
		public double V { get; private set; }
		public static UV operator *(UV a, double s) { return new UV(a.U * s, a.V * s); }
	}

	public class BoundingBoxUV
	{
		public UV Min { get; set; }
		public UV Max { get; set; }
	}

	public class BoundingBoxXYZ
	{
		public bool Enabled { get; set; }
		public XYZ Min { get; set; }
		public XYZ Max { get; set; }
	}

	public class Transform
	{
		public XYZ Origin { get; set; }
		public XYZ BasisX { get; set; }
		public XYZ BasisY { get; set; }
		public XYZ BasisZ { get; set; }

		public static Transform Identity
		{
			get { return new Transform { Origin = new XYZ(0, 0, 0), BasisX = new XYZ(1, 0, 0), BasisY = new XYZ(0, 1, 0), BasisZ = new XYZ(0, 0, 1) }; }
		}

		public XYZ OfPoint(XYZ p) { return Origin + OfVector(p); }
		public XYZ OfVector(XYZ v) { return v.X * BasisX + v.Y * BasisY + v.Z * BasisZ; }

		public Transform Multiply(Transform right)
		{
			return new Transform { Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ) };
		}

		public static Transform operator *(Transform left, Transform right) { return left.Multiply(right); }
	}

	public class Color
	{
		public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
		public byte Red { get; set; }
		public byte Green { get; set; }
		public byte Blue { get; set; }
		/// <summary>
		/// Always true in this stub, unlike Revit, where a Color holding no value reports false.
		/// </summary>
		public bool IsValid { get { return true; } }
	}

	public class DoubleArray : List<double>
	{
		public double get_Item(int index) { return this[index]; }
		public void Append(ref double value) { Add(value); }
		public int Size { get { return Count; } }
	}

	public enum Visibility { Visible, Invisible, Unknown, NotVisible }

	public class Options
	{
		public View View { get; set; }
		public bool IncludeNonVisibleObjects { get; set; }
		public bool ComputeReferences { get; set; }
	}

	public abstract class GeometryObject
	{
		/// <summary>
		/// Always Visible in this stub, whereas Revit reports each object's own visibility, which
		/// can be Invisible for objects fetched with IncludeNonVisibleObjects.
		/// </summary>
		public Visibility Visibility { get { return Visibility.Visible; } }
	}

	public class GeometryObjectArray : List<GeometryObject>
	{
		public int Size { get { return Count; } }
	}

	public class GeometryElement : GeometryObject
	{
		public GeometryObjectArray Objects { get; } = new GeometryObjectArray();
	}

	public class GeometryInstance : GeometryObject
	{
		public Transform Transform { get; set; }
		public FamilySymbol Symbol { get; set; }
		public GeometryElement SymbolGeometry { get; set; }
	}

	public class MeshTriangle
	{
		readonly XYZ[] vertices;
		internal MeshTriangle(XYZ[] vertices) { this.vertices = vertices; }
		public XYZ get_Vertex(int index) { return vertices[index]; }
	}

	public class Mesh : GeometryObject
	{
		internal readonly List<XYZ[]> triangles = new List<XYZ[]>();
		public int NumTriangles { get { return triangles.Count; } }
		public MeshTriangle get_Triangle(int index) { return new MeshTriangle(triangles[index]); }
		/// <summary>
		/// Lists each triangle's corners in turn in this stub, so a vertex shared by triangles
		/// repeats, whereas Revit's Mesh.Vertices holds each vertex once and its triangles index
		/// into it.
		/// </summary>
		public IList<XYZ> Vertices { get { return triangles.SelectMany(t => t).ToList(); } }
		public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
	}

	public class Edge
	{
		readonly XYZ start, end;
		readonly Face face;
		internal Edge(XYZ start, XYZ end, Face face) { this.start = start; this.end = end; this.face = face; }
		public IList<XYZ> Tessellate() { return new List<XYZ> { start, end }; }
		public IList<UV> TessellateOnFace(Face onFace) { return new List<UV> { onFace.Project(start), onFace.Project(end) }; }
	}

	public class EdgeArray : List<Edge>
	{
		public int Size { get { return Count; } }
	}

	public class EdgeArrayArray : List<EdgeArray>
	{
		public int Size { get { return Count; } }
	}

	/// <summary>A planar face: its triangles, its material, and UVs in feet along two axes of its plane.</summary>
	public class Face : GeometryObject
	{
		internal readonly Mesh mesh = new Mesh();
		internal Document document;
		internal ElementId materialId;

		public Mesh Triangulate() { return mesh; }

		public Material MaterialElement { get { return document.GetElement(materialId) as Material; } }
		public ElementId MaterialElementId { get { return materialId ?? ElementId.InvalidElementId; } }

		/// <summary>
		/// Gives one three-edge loop per triangle in this stub, interior triangle edges included,
		/// whereas Revit's EdgeLoops holds only the face's boundary loops.
		/// </summary>
		public EdgeArrayArray EdgeLoops
		{
			get
			{
				var loops = new EdgeArrayArray();
				foreach (XYZ[] t in mesh.triangles)
				{
					var loop = new EdgeArray();
					for (int i = 0; i < 3; i++)
						loop.Add(new Edge(t[i], t[(i + 1) % 3], this));
					loops.Add(loop);
				}
				return loops;
			}
		}

		internal UV Project(XYZ p)
		{
			XYZ[] t = mesh.triangles[0];
			XYZ normal = (t[1] - t[0]).CrossProduct(t[2] - t[0]).Normalize();
			XYZ u = Math.Abs(normal.Z) > 0.9 ? new XYZ(1, 0, 0) : new XYZ(0, 0, 1).CrossProduct(normal).Normalize();
			XYZ v = normal.CrossProduct(u);
			return new UV(p.DotProduct(u), p.DotProduct(v));
		}
	}

	public class FaceArray : List<Face>
	{
		public int Size { get { return Count; } }
	}

	public class Solid : GeometryObject
	{
		public FaceArray Faces { get; } = new FaceArray();
	}
}
