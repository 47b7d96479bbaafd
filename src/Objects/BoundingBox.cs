using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace YASG.Objects
{
	/// <summary>
	/// Bounding Box is a class that will handle the Bounding Box of your object
	/// It is built from the given Max and Min vectors and keeps the 8 corner vectors of the box,
	/// which are transformed by the object's transform matrix when they are needed.
	/// This class have some other methods, usually for helping methods like intersect and such :-)
	/// </summary>
	public class BoundingBox
	{
		//Methods
		public BoundingBox(Vector3 _Max, Vector3 _Min)
		{
			//Assigning vectors
			Max = _Max;
			Min = _Min;
			_Dimensions = Max - Min;

			//Create the 8 corner vectors
			_CornerVectors = new Vector3[8];
			// Corners 1–3 take one coordinate of Max from Min, and corners 5–7 take one coordinate of Min from Max.
			// For example, Max (1,2,3) and Min (0,0,0) give corner 1 = (0,2,3).
			_CornerVectors[0] = Max;
			_CornerVectors[1] = Max-new Vector3(_Dimensions.X,0,0);
			_CornerVectors[2] = Max-new Vector3(0,_Dimensions.Y,0);
			_CornerVectors[3] = Max-new Vector3(0,0,_Dimensions.Z);

			_CornerVectors[4] = Min;
			_CornerVectors[5] = Min+new Vector3(_Dimensions.X,0,0);
			_CornerVectors[6] = Min+new Vector3(0,_Dimensions.Y,0);
			_CornerVectors[7] = Min+new Vector3(0,0,_Dimensions.Z);
		}

		/// <summary>
		/// This Method will check for intersection with the given object, then return True or False
		/// Note: this method will NOT work with Planes and other non-complete finite objects (this method is only for 
		/// easy bounding box implementation).
		/// </summary>
		/// <param name="ProbedBox"></param>
		/// <returns></returns>
		public bool Intersects(Vector3 ThisLocation, Vector3 ProbedLocation, Matrix ThisMatrix,  Matrix ProbedMatrix, BoundingBox ProbedBox)
		{
			//Calculating the transform (location u rotation info since the object was created) corner vectors
			Vector3[] ThisBoxCorners = CornerVectors(ThisMatrix);
			Vector3[] ProbedBoxCorners = ProbedBox.CornerVectors(ProbedMatrix);

			//Calculating the transform vectors for the Min and Max Vectors
			Vector3 b1Min = ProbedBox.VectorMin(ProbedMatrix);
			Vector3 b1Max = ProbedBox.VectorMax(ProbedMatrix);

			Vector3 b0Min = VectorMin(ThisMatrix);
			Vector3 b0Max = VectorMax(ThisMatrix);


			


			//Use the Ray_Calculation method, but first check if the corners are in direction correct location
			foreach(Vector3 EachVectorThis in ThisBoxCorners)
			{
				// A corner is only tested when it lies on the side of this box facing the other
				// object, meaning the dot product is positive.
				if(AngleLessThan90(ThisLocation-ProbedLocation, ThisLocation - EachVectorThis))
				{
					// A ray is cast from the corner toward this box's own centre and tested
					// against the other box's triangles.
					if(RayIntersects(ProbedBoxCorners, EachVectorThis, ThisLocation - EachVectorThis))
					{
						//If return true
						return true;
					}
				}
			}
			// This is the same test run the other way, so a hit is found whichever box has a
			// corner inside the other.
			foreach(Vector3 EachVectorProbed in ProbedBoxCorners)
			{
				if(AngleLessThan90(ProbedLocation-ThisLocation, ProbedLocation - EachVectorProbed)) //If angle between two vectors was 90 or less
				{
					if(RayIntersects(ThisBoxCorners, EachVectorProbed, ProbedLocation - EachVectorProbed))
					{
						//If return true
						return true;
					}
				}
			}

			//If return false
			return false;
		}


		/// <summary>
		/// This Method will check if a given ray is crossed this bounding box or not
		/// </summary>
		/// <returns></returns>
		public bool RayIntersects(Vector3 Location, Matrix TransformMatrix, Vector3 RayPosition, Vector3 RayDirection)
		{
			//First apply sphere tuning
			if(Geometry.SphereBoundProbe(Location, (float)Dimensions.Length()/2.0f, RayPosition, RayDirection))
			{
				// The twelve-triangle test runs only when the ray passes the bounding sphere of
				// radius |Dimensions|/2.
				return RayIntersects(CornerVectors(TransformMatrix),RayPosition,RayDirection);
			}
			else
				return false;
		}
		/// <summary>
		/// The fixed index triples depend on the corner order set in the constructor. Changing that
		/// order breaks these faces.
		/// </summary>
		private bool RayIntersects(Vector3[] _Vectors, Vector3 RayPosition, Vector3 RayDirection)
		{
			//Using IntersectTri to check if ray is intersecting a trinagle which is composed from 3 points from a cube
			//We pass three vectors constant

			if(IntersectTri(_Vectors,0,1,2,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,7,1,2,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}
			if(IntersectTri(_Vectors,0,3,2,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,5,3,2,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,3,6,5,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,4,6,5,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}



			if(IntersectTri(_Vectors,6,1,4,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,7,1,4,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}
			if(IntersectTri(_Vectors,0,1,3,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,6,1,3,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}


			if(IntersectTri(_Vectors,2,7,5,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}

			if(IntersectTri(_Vectors,4,7,5,RayPosition,RayDirection))
			{
				//If return true
				return true;
			}


			return false;
		}


		public bool IsUnderground(Matrix ThisMatrix)
		{
			//Check If any of the corner vectors are under the ground
			Vector3[] ThisBoxCorners = CornerVectors(ThisMatrix);
			foreach(Vector3 EachVectorThis in ThisBoxCorners)
			{
				// A single corner below Y = 0 is enough to count the box as underground.
				if(EachVectorThis.Y < 0)
					return true;
			}

			//If got out the foreach and didn't return true, so return false
			return false;
		}

		/// <summary>
		/// This method will multiply the Max and Min Vectors for the given TransformMatrix
		/// </summary>
		/// <param name="TransformMatrix"></param>
		/// <returns></returns>
		private Vector3 VectorMin(Matrix TransformMatrix)
		{
			// TransformCoordinate applies the full matrix, translation included, and divides by w.
			Vector3 Result = Min;
			Result.TransformCoordinate(TransformMatrix);
			return Result;
		}
		private Vector3 VectorMax(Matrix TransformMatrix)
		{
			Vector3 Result = Max;
			Result.TransformCoordinate(TransformMatrix);
			return Result;
		}


		//Property Methods
		public Vector3 Dimensions
		{
			get
			{
				return _Dimensions;
			}
		}


		/// <summary>
		/// Multiplies a list of Vectors by the given transform matrix and returns a list of multiplied vectors
		/// </summary>
		/// <param name="Vectors"></param>
		/// <param name="TransformMatrix"></param>
		/// <returns></returns>
		private Vector3[] TransformVectors(Vector3[] Vectors, Matrix TransformMatrix)
		{
			// Cloning an array of structs copies the values, so the stored corners never change.
			Vector3[] Cloned = (Vector3[])Vectors.Clone();
			for(int I=0; I<Cloned.Length; I++)
			{
				Cloned[I].TransformCoordinate(TransformMatrix);
			}
			return Cloned;
		}

		/// <summary>
		/// Returns a list of corner vectors calculated by a given matrix
		/// This method will resize the corner vectors according to the transform vectors of the given transform matrix
		/// </summary>
		/// <param name="TransformMatrix"></param>
		/// <returns></returns>
		private Vector3[] CornerVectors(Matrix TransformMatrix)
		{
			return TransformVectors(_CornerVectors, TransformMatrix);
		}

		/// <summary>
		/// If angle between these two vectors was less than 90 it will return true
		/// </summary>
		/// <param name="Vector1"></param>
		/// <param name="Vector2"></param>
		/// <returns></returns>
		private bool AngleLessThan90(Vector3 Vector1, Vector3 Vector2)
		{
			// The dot product must be strictly positive, so vectors at exactly 90° return false.
			return (Vector1.X*Vector2.X + Vector1.Y*Vector2.Y + Vector1.Z*Vector2.Z) > 0;
		}


		/// <summary>
		/// This method will intersect a given ray with three given vectors [three corners of a triangle]
		/// </summary>
		/// <param name="One"></param>
		/// <param name="Two"></param>
		/// <param name="Three"></param>
		/// <param name="RayPosition"></param>
		private bool IntersectTri(Vector3[] _Vectors, int One, int Two, int Three, Vector3 RayPosition, Vector3 RayDirection)
		{
			IntersectInformation Info;

			// A null array falls back to the untransformed corners.
			if(_Vectors == null)
				_Vectors = this._CornerVectors;

			bool Result = Geometry.IntersectTri(_Vectors[One],_Vectors[Two],_Vectors[Three], RayPosition, RayDirection, out Info);
			return Result;
		}

	

		//Definitions
		private Vector3 Max;
		private Vector3 Min;

		//This variable contains the dimensions that bounding box wraps
		private Vector3 _Dimensions;

		//Private Array that contains all corner vectors
		private Vector3[] _CornerVectors;

	}
}
