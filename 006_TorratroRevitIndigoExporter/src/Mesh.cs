/*
 * Collects a triangle mesh in public lists and writes it to a binary file at mPath, plus an XML
 * <mesh> element that points to that file. Callers fill vert_positions, vert_normals, uv_pairs and
 * triangles, and use addUsedMaterial to get the material index for each triangle. writeToFile
 * first checks that the list sizes are consistent and then writes a fixed sequence: header, string
 * lists, vertex data and triangles. Each list is written as a uint count followed by its items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO; 

using RevigoMeshExport;
using Torratro.Revit.IndigoExporter.NewExport;
using Torratro.Revit.IndigoExporter.IndigoMath;
using Torratro.Revit.IndigoExporter.Utils;


namespace Torratro.Revit.IndigoExporter
{
	/// <summary>
	/// One face: three vertex indices, three UV indices and a material index, written to the file
	/// as seven uints (28 bytes).
	/// </summary>
	class Triangle
	{
		public Triangle(uint v0_, uint v1_, uint v2_, uint uv0_, uint uv1_, uint uv2_, uint tri_mat_index_)
		{
			v0 = v0_;
			v1 = v1_;
			v2 = v2_;
			uv0 = uv0_;
			uv1 = uv1_;
			uv2 = uv2_;
			tri_mat_index = tri_mat_index_;
		}
		public uint v0;
		public uint v1;
		public uint v2;
		public uint uv0;
		public uint uv1;
		public uint uv2;
		public uint tri_mat_index;
	};

	/// <summary>
	/// Gives a UV set a name; it is written as a length-prefixed string followed by its uint index.
	/// </summary>
	class UVSetExposition
	{
		public UVSetExposition(string n, uint i) { uv_set_name = n; uv_set_index = i; }

		public string uv_set_name;
		public uint uv_set_index;
	};

	class IndigoMesh : IHasSceneNodeUID, IMesh
	{
		public SceneNodeUID UniqueID { get; set; }

		/// <summary>
		/// These two constants are the first two uints in every file, written before any mesh data.
		/// </summary>
		const uint MAGIC_NUMBER = 5456751;
		const uint FORMAT_VERSION = 1;

		/// <summary>
		/// This limit counts UTF-8 bytes, not characters.
		/// </summary>
		const uint MAX_STRING_LENGTH = 1024; // For sanity checking

		public uint num_uv_mappings; // Number of UV sets for each vertex.
		private List<string> used_materials;
		public List<SceneNodeUID> used_material_uids;
		public List<UVSetExposition> uv_set_expositions;
		public List<Vec3f> vert_positions;
		public List<Vec3f> vert_normals;
		public List<Vec2f> uv_pairs; // Vector of UV pairs for each vertex.  Size must be a multiple of num_uv_mappings
		public List<Triangle> triangles;

		public string mPath;
		public string mName;

		public IndigoMesh(string path_, string name_)
		{
			UniqueID = new SceneNodeUID();

			mPath = path_;
			mName = name_;

			used_materials = new List<string>();
			used_material_uids = new List<SceneNodeUID>();
			uv_set_expositions = new List<UVSetExposition>();
			vert_positions = new List<Vec3f>();
			vert_normals = new List<Vec3f>();
			uv_pairs = new List<Vec2f>();
			triangles = new List<Triangle>();

			// Each mesh starts with one UV set, named "default", at index 0.
			num_uv_mappings = 1;
			// Add the default UV set name
			uv_set_expositions.Add(new UVSetExposition("default", 0));
		}

		void write(BinaryWriter writer, Vec2f v)
		{
			writer.Write(v.x);
			writer.Write(v.y);
		}
		void write(BinaryWriter writer, Vec3f v)
		{
			writer.Write(v.x);
			writer.Write(v.y);
			writer.Write(v.z);
		}

		void write(BinaryWriter writer, Triangle t)
		{
			writer.Write(t.v0);
			writer.Write(t.v1);
			writer.Write(t.v2);
			writer.Write(t.uv0);
			writer.Write(t.uv1);
			writer.Write(t.uv2);
			writer.Write(t.tri_mat_index);
		}

		void write(BinaryWriter writer, UVSetExposition exp)
		{
			write(writer, exp.uv_set_name);
			writer.Write(exp.uv_set_index);
		}

		/// <summary>
		/// The string is written as a uint byte count followed by its UTF-8 bytes. For example, "é"
		/// has a length of 2. A string longer than 1024 bytes throws before anything of it is
		/// written.
		/// </summary>
		void write(BinaryWriter writer, string s)
		{
			byte[] str_bytes = System.Text.UTF8Encoding.UTF8.GetBytes(s);
			uint str_len = (uint)str_bytes.Length;
			if (str_len > MAX_STRING_LENGTH)
				throw new System.InvalidOperationException("String too long.");
			writer.Write((uint)str_len);
			writer.Write(str_bytes);
		}

		void writeVectorVec2f(BinaryWriter writer, List<Vec2f> v)
		{ 
			writer.Write((uint)v.Count);
			for (int i = 0; i < v.Count; i++)
				write(writer, v[i]);
		}
		void writeVectorVec3f(BinaryWriter writer, List<Vec3f> v)
		{
			writer.Write((uint)v.Count);
			for (int i = 0; i < v.Count; i++)
				write(writer, v[i]);
		}
		void writeVectorTriangle(BinaryWriter writer, List<Triangle> v)
		{
			writer.Write((uint)v.Count);
			for (int i = 0; i < v.Count; i++)
				write(writer, v[i]);
		}
		void writeVectorString(BinaryWriter writer, List<string> v)
		{
			writer.Write((uint)v.Count);
			for (int i = 0; i < v.Count; i++)
				write(writer, v[i]);
		}
		void writeVectorUVSetExposition(BinaryWriter writer, List<UVSetExposition> v)
		{
			writer.Write((uint)v.Count);
			for (int i = 0; i < v.Count; i++)
				write(writer, v[i]);
		}

		/// <summary>
		/// Materials are deduplicated as matched by IndexOf. Adding A, B and then A again returns
		/// 0, 1 and 0, so the returned value can be stored directly as a triangle's material index.
		/// </summary>
		public int addUsedMaterial(SceneNodeUID material_uid)
		{
			int matindex =  used_material_uids.IndexOf(material_uid);
			if(matindex >=0)
				return matindex;
			used_material_uids.Add(material_uid);
			return used_material_uids.Count - 1;
		}

		public void writeToFile()
		{		
			// With zero mappings the check is skipped, which avoids a modulo by zero. With 2
			// mappings, 6 UV pairs pass but 5 pairs throw before the file is opened.
			if (num_uv_mappings > 0 && (uv_pairs.Count % num_uv_mappings) != 0)
				throw new System.InvalidOperationException("Mesh uv_pairs.size() must be a multiple of mesh.num_uv_mappings");

			// Normals are all-or-nothing, one per vertex. For example, 3 verts with 0 normals
			// passes, while 3 verts with 2 normals throws.
			if (vert_normals.Count != 0 && vert_normals.Count != vert_positions.Count)
				throw new System.InvalidOperationException("Must be zero normals, or normals.size() must equal verts.size()");
			
			// The write order below is the file layout, so any change to it changes the format
			// that FORMAT_VERSION labels.
			BinaryWriter writer = new BinaryWriter(File.Open(mPath, FileMode.Create));

			//write magic number
			writer.Write(MAGIC_NUMBER);
			//write format version
			writer.Write(FORMAT_VERSION);
			//write num uv mappings
			writer.Write(num_uv_mappings);
			//write used materials
			writeVectorString(writer, used_materials);
			//write exposed uv sets
			writeVectorUVSetExposition(writer, uv_set_expositions);
			//write verts
			writeVectorVec3f(writer, vert_positions);
			//write normals
			writeVectorVec3f(writer, vert_normals);
			//write uv pairs
			writeVectorVec2f(writer, uv_pairs);
			//write triangles
			writeVectorTriangle(writer, triangles);

			writer.Close();
		}

		public void writeMeshXMLElement(TextWriter tw)
		{
			IndigoXMLwriter.writeOpenElement(tw,"mesh",1);

			IndigoXMLwriter.writeString(tw,"uid",UniqueID.ToString(),2);
			IndigoXMLwriter.writeString(tw,"name", SerialisationUtils.serialiseStringXml(mName),2);

			// Smoothing is switched on only when per-vertex normals exist, which matches what
			// writeToFile puts in the file.
			IndigoXMLwriter.writeBoolean(tw,"normal_smoothing",vert_normals.Count != 0,2);
			IndigoXMLwriter.writeScalar(tw,"scale",1.0f,2);

			IndigoXMLwriter.writeOpenElement(tw,"external",2);
			// The element points to the same mPath that writeToFile writes, so both methods have
			// to use the same path.
			IndigoXMLwriter.writeString(tw,"path",SerialisationUtils.serialiseStringXml(mPath),3);
		
			IndigoXMLwriter.writeCloseElement(tw,"external",2);

			IndigoXMLwriter.writeCloseElement(tw,"mesh",1);
			tw.WriteLine();
		}

		public int triangleCount()
		{
			return triangles.Count;
		}
	}
}
