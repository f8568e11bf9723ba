// RevigoMeshExport: collects the triangles of one mesh and writes them as an Indigo binary mesh
// file (.igmesh), plus the scene's <mesh> element that points at that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RevigoMeshExport
{
	/// <summary>A mesh the exporters write: this one and the exporters' own.</summary>
	public interface IMesh
	{
		int triangleCount();
		void writeToFile();
		void writeMeshXMLElement(TextWriter tw);
	}

	public class ManagedIndigoMesh : IMesh
	{
		private const uint MagicNumber = 5456751;
		private const uint FormatVersion = 1;

		public string mPath;
		public string mName;
		/// <summary>The scene node id of the mesh element, where the exporter gives it one.</summary>
		public uint? UniqueID;

		private readonly List<string> usedMaterials = new List<string>();
		private readonly List<float> positions = new List<float>();
		private readonly List<float> uvs = new List<float>();
		private readonly List<uint> triangles = new List<uint>();

		public ManagedIndigoMesh(string path, string name)
		{
			mPath = path;
			mName = name;
		}

		public int triangleCount()
		{
			return triangles.Count / 7;
		}

		/// <summary>Index of the material name in this mesh, added the first time it is used.</summary>
		public int addUsedMaterial(string name)
		{
			int index = usedMaterials.IndexOf(name);
			if (index >= 0)
				return index;
			usedMaterials.Add(name);
			return usedMaterials.Count - 1;
		}

		/// <summary>A material named by its scene node id.</summary>
		public int addUsedMaterial(uint materialUid)
		{
			return addUsedMaterial(materialUid.ToString());
		}

		/// <summary>
		/// Adds numTris triangles of nine coordinates each. uvAndVerts holds numUvVerts points as
		/// x, y, z, u, v; each triangle corner takes the UV of the nearest of those points, or
		/// (0, 0) when there are none.
		/// </summary>
		public void addTris(double[] uvAndVerts, uint numUvVerts, double[] triVerts, uint numTris, uint matIndex)
		{
			uint zeroUv = 0;
			if (numUvVerts == 0)
			{
				zeroUv = (uint)(uvs.Count / 2);
				uvs.Add(0);
				uvs.Add(0);
			}
			uint firstUv = (uint)(uvs.Count / 2);
			for (int i = 0; i < numUvVerts; i++)
			{
				uvs.Add((float)uvAndVerts[i * 5 + 3]);
				uvs.Add((float)uvAndVerts[i * 5 + 4]);
			}
			for (int t = 0; t < numTris; t++)
			{
				uint[] corners = new uint[3];
				uint[] cornerUvs = new uint[3];
				for (int c = 0; c < 3; c++)
				{
					int o = t * 9 + c * 3;
					corners[c] = (uint)(positions.Count / 3);
					positions.Add((float)triVerts[o]);
					positions.Add((float)triVerts[o + 1]);
					positions.Add((float)triVerts[o + 2]);
					cornerUvs[c] = numUvVerts == 0 ? zeroUv : firstUv + Nearest(uvAndVerts, numUvVerts, triVerts, o);
				}
				triangles.AddRange(corners);
				triangles.AddRange(cornerUvs);
				triangles.Add(matIndex);
			}
		}

		private static uint Nearest(double[] uvAndVerts, uint count, double[] triVerts, int o)
		{
			uint best = 0;
			double bestDistance = double.MaxValue;
			for (uint i = 0; i < count; i++)
			{
				double dx = uvAndVerts[i * 5] - triVerts[o], dy = uvAndVerts[i * 5 + 1] - triVerts[o + 1], dz = uvAndVerts[i * 5 + 2] - triVerts[o + 2];
				double distance = dx * dx + dy * dy + dz * dz;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = i;
				}
			}
			return best;
		}

		/// <summary>
		/// Header (magic number, version, one UV mapping), material names, the "default" UV set,
		/// positions, no normals, UV pairs, then seven uints per triangle: corners, corner UVs and
		/// material index.
		/// </summary>
		public void writeToFile()
		{
			using (BinaryWriter writer = new BinaryWriter(File.Create(mPath)))
			{
				writer.Write(MagicNumber);
				writer.Write(FormatVersion);
				writer.Write(1u);
				writer.Write((uint)usedMaterials.Count);
				foreach (string name in usedMaterials)
					WriteString(writer, name);
				writer.Write(1u);
				WriteString(writer, "default");
				writer.Write(0u);
				writer.Write((uint)(positions.Count / 3));
				positions.ForEach(writer.Write);
				writer.Write(0u);
				writer.Write((uint)(uvs.Count / 2));
				uvs.ForEach(writer.Write);
				writer.Write((uint)triangleCount());
				triangles.ForEach(writer.Write);
			}
		}

		private static void WriteString(BinaryWriter writer, string s)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(s);
			writer.Write((uint)bytes.Length);
			writer.Write(bytes);
		}

		public void writeMeshXMLElement(TextWriter tw)
		{
			tw.WriteLine("\t<mesh>");
			if (UniqueID.HasValue)
				tw.WriteLine("\t\t<uid>" + UniqueID + "</uid>");
			tw.WriteLine("\t\t<name>" + mName + "</name>");
			tw.WriteLine("\t\t<normal_smoothing>false</normal_smoothing>");
			tw.WriteLine("\t\t<external><path>" + mPath + "</path></external>");
			tw.WriteLine("\t</mesh>");
		}
	}
}
