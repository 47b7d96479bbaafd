using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

using System.Runtime.InteropServices; //For Marshaling


namespace YASG.Abstract
{
	/// <summary>
	/// ObjectMesh Class
	/// In DirectX you have to reformat every 3D Mesh to make it usable,
	/// So we will handle models in this class
	/// By this class we are able to Create, Load and Render meshes (models)
	/// </summary>
	public partial class ObjectMesh
	{
		//Vertex Structure
		private struct Vertex
		{
	  
			public Vector3 Position;
			public Vector3 Normal;
			public float Tu, Tv;
			/// <summary>
			/// The flags must list the same fields, in the same order, as the struct above:
			/// position, normal, one texture coordinate set.
			/// </summary>
			public static readonly VertexFormats Format = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture1;
		};


		private Mesh _Mesh; //The Mesh :)
		private Material[] _Materials; //The material that is being used for this mesh (is taken from the mesh .x file)
		private Texture[] _Textures; //The Textures that will be applied to the mesh (is taken from the mesh .x file)

		private YASG.Objects.BoundingBox _BoundingBox;
		public YASG.Objects.BoundingBox BoundingBox
		{
			get
			{
				return _BoundingBox;
			}
		}


		#region Constructor
		/// <summary>
		/// Loads the model from the .x file with its materials and textures, reformats it to Vertex.Format,
		/// applies the scaling ((0,0,0) keeps its size) and makes its bounding box
		/// </summary>
		/// <param name="File"></param>
		/// <param name="Device3D"></param>
		/// <param name="Scaling"></param>
		public ObjectMesh(string File, ref Device Device3D, Vector3 Scaling)
		{
			ExtendedMaterial[] ExtendedMaterials;
			Mesh LoadedMesh = Mesh.FromFile(File, MeshFlags.SystemMemory, Device3D, out ExtendedMaterials);
			_Mesh = LoadedMesh.Clone(MeshFlags.Managed, Vertex.Format, Device3D);
			LoadedMesh.Dispose();

			//One material and one texture per subset, the texture names being relative to the model's folder
			string Folder = File.Substring(0, File.LastIndexOfAny(new char[] {'\\', '/'}) + 1);
			_Materials = new Material[ExtendedMaterials.Length];
			_Textures = new Texture[ExtendedMaterials.Length];
			for (int i = 0; i < ExtendedMaterials.Length; i++)
			{
				_Materials[i] = ExtendedMaterials[i].Material3D;
				if (ExtendedMaterials[i].TextureFilename != null && ExtendedMaterials[i].TextureFilename != "")
					_Textures[i] = TextureLoader.FromFile(Device3D, Folder + ExtendedMaterials[i].TextureFilename);
			}

			//Scaling the vertices, then taking the bounding box from them
			Vertex[] Vertices = (Vertex[])_Mesh.LockVertexBuffer(typeof(Vertex), LockFlags.None, _Mesh.NumberVertices);
			if (Scaling.Length() != 0)
			{
				for (int i = 0; i < Vertices.Length; i++)
					Vertices[i].Position = new Vector3(Vertices[i].Position.X * Scaling.X, Vertices[i].Position.Y * Scaling.Y, Vertices[i].Position.Z * Scaling.Z);
			}
			Vector3 Min, Max;
			Geometry.ComputeBoundingBox(Vertices, Marshal.SizeOf(typeof(Vertex)), out Min, out Max);
			_Mesh.UnlockVertexBuffer();
			_BoundingBox = new YASG.Objects.BoundingBox(Max, Min);
		} //end Constructor

		#endregion


		#region Render
		/// <summary>
		/// Method for rendering the model using the given transform matrix
		/// </summary>
		/// <param name="Device3D"></param>
		/// <param name="TransformMatrix"></param>
		public void Render(ref Device Device3D, Matrix TransformMatrix) 
		{
			
			//Now that we have a device, we can tell the device to copy data from our video memory,
			//to the display backbuffer.
			//That is what the DrawSubset does.

			Device3D.Transform.World = TransformMatrix;


			// There is one material and one texture per subset. _Textures must be at least as long
			// as _Materials, and index i must match subset id i.
			for (int i = 0; i < _Materials.Length; i++)
			{
				Device3D.Material = _Materials[i];
				Device3D.SetTexture(0, _Textures[i]);
				_Mesh.DrawSubset(i);
			}
			

		} //end Render

		#endregion

	} //end ObjectMesh
}
