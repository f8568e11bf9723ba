/*
 * IndigoMesh collects positions, normals, UV pairs, triangles and material UIDs in public lists.
 * writeToFile then checks the counts and streams everything through BinaryWriter, and
 * writeMeshXMLElement emits scene XML that points at that file through mPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// writeToFile stores the seven uints in field order, 28 bytes per triangle.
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
    /// Pairs a UV set name with its index. It is written as a length-prefixed UTF-8 name followed
    /// by the uint index.
    /// </summary>
    class UVSetExposition
    {
        public UVSetExposition(string n, uint i)
        {
            uv_set_name = n;
            uv_set_index = i;
        }

        public string uv_set_name;
        public uint uv_set_index;
    };



    /// <summary>
    /// The caller fills the public lists and then calls writeToFile for the binary geometry and
    /// writeMeshXMLElement for the scene reference.
    /// </summary>
    class IndigoMesh : IHasSceneNodeUID, RevigoMeshExport.IMesh
    {
        private const uint MAGIC_NUMBER = 5456751;
        private const uint FORMAT_VERSION = 1;
        private const uint MAX_STRING_LENGTH = 1024;

        public IndigoMesh(string path_, string name_)
        {
            mPath = path_;
            mName = name_;

            used_materials = new List<string>();
            used_material_uids = new List<SceneNodeUID>();
            uv_set_expositions = new List<UVSetExposition>();
            vert_positions = new List<Vec3f>();
            vert_normals = new List<Vec3f>();
            uv_pairs = new List<Vec2f>();
            triangles = new List<Triangle>();

            // One mapping by default, which lets the multiple-of check in writeToFile pass for any
            // uv_pairs count.
            num_uv_mappings = 1;

            // Default uv set, used when writing out textures
            uv_set_expositions.Add(new UVSetExposition("default", 0));
            // This UID becomes the <uid> of the mesh element.
            UniqueID = new SceneNodeUID();
        }


        //write various data types to the file, low-endian
        private void write(BinaryWriter writer, Vec2f v)
        {
            // BinaryWriter writes each float as four bytes, so a Vec2f takes 8 bytes and a Vec3f
            // 12.
            writer.Write(v.x);
            writer.Write(v.y);
        }

        private void write(BinaryWriter writer, Vec3f v)
        {
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
        }

        private void write(BinaryWriter writer, Triangle t)
        {
            writer.Write(t.v0);
            writer.Write(t.v1);
            writer.Write(t.v2);
            writer.Write(t.uv0);
            writer.Write(t.uv1);
            writer.Write(t.uv2);
            writer.Write(t.tri_mat_index);
        }

        private void write(BinaryWriter writer, UVSetExposition exp)
        {
            write(writer, exp.uv_set_name);
            writer.Write(exp.uv_set_index);
        }

        /// <summary>
        /// Writes a uint byte count followed by the raw UTF-8 bytes, with no terminator. The limit
        /// counts bytes, not characters, so 400 three-byte characters (1200 bytes) would throw.
        /// </summary>
        private void write(BinaryWriter writer, string s)
        {
            byte[] utf8_bytes = System.Text.Encoding.UTF8.GetBytes(s);
            uint byte_size = (uint)utf8_bytes.Length;

            // Disallow saving overly long strings.
            // Also if we allow too long strings, when the string is read, we might run out of memory (when creating a std::string with a ridiculously high length)
            if (byte_size > MAX_STRING_LENGTH)
            {
                throw new InvalidOperationException("String too long.");
            }

            writer.Write(byte_size);
            writer.Write(utf8_bytes);
        }


        /// <summary>
        /// Each list writer emits a uint count and then the elements; an empty list writes only a
        /// zero count.
        /// </summary>
        private void writeVectorVec2f(BinaryWriter writer, List<Vec2f> v)
        {
            writer.Write((uint)v.Count);
            for (int i = 0; i != v.Count; ++i)
                write(writer, v[i]);
        }

        private void writeVectorVec3f(BinaryWriter writer, List<Vec3f> v)
        {
            writer.Write((uint)v.Count);
            for (int i = 0; i != v.Count; ++i)
                write(writer, v[i]);
        }

        private void writeVectorTriangle(BinaryWriter writer, List<Triangle> v)
        {
            writer.Write((uint)v.Count);
            for (int i = 0; i != v.Count; ++i)
                write(writer, v[i]);
        }

        private void writeVectorString(BinaryWriter writer, List<string> v)
        {
            writer.Write((uint)v.Count);
            for (int i = 0; i != v.Count; ++i)
                write(writer, v[i]);
        }

        private void writeVectorUVSetExposition(BinaryWriter writer, List<UVSetExposition> v)
        {
            writer.Write((uint)v.Count);
            for (int i = 0; i != v.Count; ++i)
                write(writer, v[i]);
        }

        // returns index of mesh material for scene material index
        public int addUsedMaterial(SceneNodeUID material_uid)
        {
            // search for this material in already used materials
            int index = used_material_uids.IndexOf(material_uid);
            // IndexOf compares with SceneNodeUID's Equals, so a UID seen before returns its
            // earlier position; adding A, B, A returns 0, 1, 0.
            if (index >= 0)
                return index;

            used_material_uids.Add(material_uid);

            // A new UID's index is the count before it was added, i.e. its position at the end of
            // the list.
            return used_material_uids.Count - 1;
        }


        public void writeToFile()
        {
            // With one mapping any count passes; with two, 6 pairs pass and 5 throw. The
            // num_uv_mappings > 0 test avoids a modulo by zero.
            if (num_uv_mappings > 0 && uv_pairs.Count % num_uv_mappings != 0)//modulo function
                throw new InvalidOperationException("Mesh uv_pairs.size() must be a multiple of mesh.num_uv_mappings");
            // Normals are optional, but when present there must be exactly one per position.
            if (vert_normals.Count != 0 && vert_normals.Count != vert_positions.Count)
                throw new InvalidOperationException("Must be zero normals, or normals.size() must equal verts.size()");

            // Both checks run before the file is opened, so a failed check leaves the file
            // untouched.
            var writer = new BinaryWriter(File.Open(mPath, FileMode.OpenOrCreate));

            // The header is three uints, magic number, format version and num_uv_mappings,
            // followed by the lists in this fixed order. Reordering these calls changes the file
            // layout.
            writer.Write((uint)MAGIC_NUMBER);
            writer.Write((uint)FORMAT_VERSION);
            writer.Write((uint)num_uv_mappings);
            writeVectorString(writer, used_materials);
            writeVectorUVSetExposition(writer, uv_set_expositions);
            writeVectorVec3f(writer, vert_positions);
            writeVectorVec3f(writer, vert_normals);
            writeVectorVec2f(writer, uv_pairs);
            writeVectorTriangle(writer, triangles);
            // Close also closes the underlying FileStream.
            writer.Close();
        }

        /// <summary>
        /// Writes the scene &lt;mesh&gt; element, which references the binary file by mPath instead
        /// of embedding geometry. The trailing integers grow by one with each nesting level.
        /// </summary>
        public int triangleCount()
        {
            return triangles.Count;
        }

        public void writeMeshXMLElement(TextWriter tw)
        {
            IndigoXMLwriter.writeOpenElement(tw, "mesh", 1);
            IndigoXMLwriter.writeString(tw, "uid", UniqueID.ToString(), 2);
            IndigoXMLwriter.writeString(tw, "name", mName, 2);
            // Smoothing is turned on exactly when normals were supplied.
            IndigoXMLwriter.writeBoolean(tw, "normal_smoothing", vert_normals.Count != 0, 2);
            IndigoXMLwriter.writeScalar(tw, "scale", 1.0f, 2);
            IndigoXMLwriter.writeOpenElement(tw, "external", 2);
            IndigoXMLwriter.writeString(tw, "path", mPath, 3);
            IndigoXMLwriter.writeCloseElement(tw, "external", 2);
            IndigoXMLwriter.writeCloseElement(tw, "mesh", 1);
            tw.WriteLine();
        }

        #region IHasSceneNodeUID implementation

        public SceneNodeUID UniqueID { get; set; }

        #endregion


        #region additional fields

        /// <summary>
        /// Number of UV mappings in uv_pairs; writeToFile requires uv_pairs.Count to be a multiple
        /// of it.
        /// </summary>
        public uint num_uv_mappings;
        private List<string> used_materials;
        public List<SceneNodeUID> used_material_uids;//contains all referenced material UIDs
        public List<UVSetExposition> uv_set_expositions;//contains all different name of texcoordsets (usually only one named 'default')
        public List<Vec3f> vert_positions;
        public List<Vec3f> vert_normals;
        public List<Vec2f> uv_pairs;
        public List<Triangle> triangles;

        public string mPath;//path to .bmesh file on disk
        /// <summary>
        /// Written as the &lt;name&gt; of the mesh element.
        /// </summary>
        public string mName;

        #endregion

    }
}
