// Stand-in for Managed DirectX 1.1 (the D3DX part of Microsoft.DirectX.Direct3D): the geometry
// tests, and meshes loaded from text .x files (vertices, faces, materials and texture names).
// Vertices are kept as floats in the mesh's vertex format; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using N = System.Numerics;

namespace Microsoft.DirectX.Direct3D
{
	[Flags] public enum VertexFormats { Position = 0x002, Normal = 0x010, Texture1 = 0x100 }
	[Flags] public enum MeshFlags { Managed = 0x220, SystemMemory = 0x110 }
	[Flags] public enum LockFlags { None = 0 }

	public struct IntersectInformation
	{
		public int FaceIndex;
		public float U, V, Dist;
	}

	public static class Geometry
	{
		public static float DegreeToRadian(float degree) { return degree * (float)Math.PI / 180f; }

		/// <summary>Whether the ray from rayPosition along rayDirection passes within radius of center.</summary>
		public static bool SphereBoundProbe(Vector3 center, float radius, Vector3 rayPosition, Vector3 rayDirection)
		{
			N.Vector3 d = rayDirection.ToNumerics(), m = rayPosition.ToNumerics() - center.ToNumerics();
			float t = Math.Max(0f, -N.Vector3.Dot(m, d) / d.LengthSquared());
			return (m + t * d).Length() <= radius;
		}

		/// <summary>Whether the ray from rayPosition along rayDirection (not behind it) meets the triangle.</summary>
		public static bool IntersectTri(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 rayPosition, Vector3 rayDirection, out IntersectInformation intersectInformation)
		{
			intersectInformation = new IntersectInformation();
			N.Vector3 a = p0.ToNumerics(), d = rayDirection.ToNumerics();
			N.Vector3 e1 = p1.ToNumerics() - a, e2 = p2.ToNumerics() - a;
			N.Vector3 p = N.Vector3.Cross(d, e2);
			float det = N.Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-9f)
				return false;
			N.Vector3 s = rayPosition.ToNumerics() - a, q = N.Vector3.Cross(s, e1);
			float u = N.Vector3.Dot(s, p) / det, v = N.Vector3.Dot(d, q) / det, t = N.Vector3.Dot(e2, q) / det;
			if (u < 0 || v < 0 || u + v > 1 || t < 0)
				return false;
			intersectInformation.U = u;
			intersectInformation.V = v;
			intersectInformation.Dist = t;
			return true;
		}

		/// <summary>Smallest and largest position of an array of vertices that begin with their position.</summary>
		public static void ComputeBoundingBox(Array points, int stride, out Vector3 min, out Vector3 max)
		{
			N.Vector3 lo = new N.Vector3(float.MaxValue), hi = new N.Vector3(float.MinValue);
			float[] position = new float[3];
			GCHandle handle = GCHandle.Alloc(points, GCHandleType.Pinned);
			try
			{
				for (int i = 0; i < points.Length; i++)
				{
					Marshal.Copy(handle.AddrOfPinnedObject() + i * stride, position, 0, 3);
					lo = N.Vector3.Min(lo, new N.Vector3(position[0], position[1], position[2]));
					hi = N.Vector3.Max(hi, new N.Vector3(position[0], position[1], position[2]));
				}
			}
			finally { handle.Free(); }
			min = new Vector3(lo);
			max = new Vector3(hi);
		}
	}

	public struct ExtendedMaterial
	{
		public Material Material3D;
		public string TextureFilename;
	}

	public static class TextureLoader
	{
		public static Texture FromFile(Device device, string srcFile)
		{
			File.OpenRead(srcFile).Dispose();
			return new Texture();
		}
	}

	public class Mesh : IDisposable
	{
		readonly VertexFormats format;
		readonly float[] vertices; // NumberVertices runs of Floats(format) floats
		Array locked;

		Mesh(VertexFormats format, float[] vertices)
		{
			this.format = format;
			this.vertices = vertices;
		}

		public int NumberVertices { get { return vertices.Length / Floats(format); } }

		static int Floats(VertexFormats f)
		{
			return ((f & VertexFormats.Position) != 0 ? 3 : 0) + ((f & VertexFormats.Normal) != 0 ? 3 : 0) + ((f & VertexFormats.Texture1) != 0 ? 2 : 0);
		}

		/// <summary>Where a part of the vertex starts, in floats, or -1 where the format lacks it.</summary>
		static int Offset(VertexFormats f, VertexFormats part)
		{
			return (f & part) == 0 ? -1 : Floats(f & (part - 1));
		}

		/// <summary>Loads the first mesh of a text .x file with its material list.</summary>
		public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials)
		{
			var reader = new XFileReader(File.ReadAllText(filename));
			materials = new ExtendedMaterial[0];
			while (reader.Next() != "Mesh")
				;
			reader.SkipTo("{");
			float[] positions = new float[reader.Int() * 3];
			for (int i = 0; i < positions.Length; i++)
				positions[i] = reader.Float();
			for (int faces = reader.Int(); faces > 0; faces--)
				for (int corners = reader.Int(); corners > 0; corners--)
					reader.Int();
			for (string token = reader.Next(); token != "}"; token = reader.Next())
			{
				reader.SkipTo("{");
				if (token == "MeshMaterialList")
					materials = ReadMaterialList(reader);
				else
					reader.SkipBlock();
			}
			return new Mesh(VertexFormats.Position, positions);
		}

		static ExtendedMaterial[] ReadMaterialList(XFileReader reader)
		{
			var materials = new ExtendedMaterial[reader.Int()];
			for (int faces = reader.Int(); faces > 0; faces--)
				reader.Int();
			for (int i = 0; i < materials.Length; i++)
			{
				if (reader.Next() != "Material")
					throw new InvalidDataException("Only materials written inside the material list are read.");
				reader.SkipTo("{");
				float r = reader.Float(), g = reader.Float(), b = reader.Float(), a = reader.Float();
				materials[i].Material3D.Diffuse = Color.FromArgb(Channel(a), Channel(r), Channel(g), Channel(b));
				for (int skipped = 0; skipped < 7; skipped++) // power, specular and emissive colours
					reader.Float();
				for (string token = reader.Next(); token != "}"; token = reader.Next())
				{
					reader.SkipTo("{");
					if (token == "TextureFilename")
					{
						materials[i].TextureFilename = reader.Next().Trim('"');
						reader.SkipTo("}");
					}
					else
						reader.SkipBlock();
				}
			}
			reader.SkipBlock();
			return materials;
		}

		static int Channel(float value) { return (int)(Math.Max(0f, Math.Min(1f, value)) * 255); }

		/// <summary>A copy in another vertex format; parts the source lacks are zero.</summary>
		public Mesh Clone(MeshFlags options, VertexFormats vertexFormat, Device device)
		{
			int from = Floats(format), to = Floats(vertexFormat);
			float[] copy = new float[NumberVertices * to];
			foreach (VertexFormats part in new[] { VertexFormats.Position, VertexFormats.Normal, VertexFormats.Texture1 })
				if (Offset(format, part) >= 0 && Offset(vertexFormat, part) >= 0)
					for (int v = 0; v < NumberVertices; v++)
						Array.Copy(vertices, v * from + Offset(format, part), copy, v * to + Offset(vertexFormat, part), Floats(part));
			return new Mesh(vertexFormat, copy);
		}

		/// <summary>The vertices as an array of the given struct, which must match the vertex format.</summary>
		public Array LockVertexBuffer(Type typeVertex, LockFlags flags, params int[] ranks)
		{
			if (Marshal.SizeOf(typeVertex) != Floats(format) * sizeof(float))
				throw new GraphicsException(typeVertex + " does not match the vertex format " + format);
			locked = Array.CreateInstance(typeVertex, NumberVertices);
			GCHandle handle = GCHandle.Alloc(locked, GCHandleType.Pinned);
			Marshal.Copy(vertices, 0, handle.AddrOfPinnedObject(), vertices.Length);
			handle.Free();
			return locked;
		}

		/// <summary>Writes the locked array back into the vertices.</summary>
		public void UnlockVertexBuffer()
		{
			GCHandle handle = GCHandle.Alloc(locked, GCHandleType.Pinned);
			Marshal.Copy(handle.AddrOfPinnedObject(), vertices, 0, vertices.Length);
			handle.Free();
			locked = null;
		}

		public void DrawSubset(int attributeID) { }
		public void Dispose() { }
	}

	/// <summary>Splits a text .x file into words, numbers, strings and braces.</summary>
	class XFileReader
	{
		readonly List<string> tokens = new List<string>();
		int position;

		public XFileReader(string text)
		{
			if (!text.StartsWith("xof ") || text.Substring(8, 3) != "txt")
				throw new InvalidDataException("Not a text .x file.");
			foreach (string line in text.Substring(text.IndexOf('\n') + 1).Split('\n'))
			{
				string code = line;
				int comment = code.IndexOf("//");
				if (comment >= 0) code = code.Substring(0, comment);
				if (code.Contains("#")) code = code.Substring(0, code.IndexOf('#'));
				foreach (string word in code.Replace("{", " { ").Replace("}", " } ").Split(new[] { ' ', '\t', '\r', ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
					tokens.Add(word);
			}
		}

		public string Next()
		{
			if (position == tokens.Count)
				throw new InvalidDataException("The .x file ends too soon.");
			string token = tokens[position++];
			if (token == "template")
			{
				SkipTo("{");
				SkipBlock();
				return Next();
			}
			return token;
		}

		public void SkipTo(string token) { while (Next() != token) ; }

		/// <summary>Skips to the end of the block whose opening brace was read.</summary>
		public void SkipBlock()
		{
			for (int depth = 1; depth > 0; )
			{
				string token = Next();
				if (token == "{") depth++;
				if (token == "}") depth--;
			}
		}

		public float Float() { return float.Parse(Next(), CultureInfo.InvariantCulture); }
		public int Int() { return int.Parse(Next(), CultureInfo.InvariantCulture); }
	}
}
