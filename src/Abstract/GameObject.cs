using System;

using Microsoft.DirectX;



namespace YASG.Abstract
{
	/// <summary>
	/// GameObject Class
	/// At this class we are handling objects by the _Location (Vector) and _Angle (Vector)
	/// Not the 2D Vector, but this Vector is describing a 3D location and it's angles (where the object is staring)
	/// By this 2 properties we can make a Transform Matrix
	/// We can also know if the object has the probability to interact with the player or other objects in the map
	/// </summary>
	public abstract partial class GameObject
	{
		protected GameObject()
		{
			Angles = new float[3];
		}

		#region _Location [Vector]
		//Definition of the _Location Vector
		private Vector3 _Location; //The Vector that is holding the location

		/// <summary>
		/// Property Method for accessing to the private _Location vector
		/// </summary>
		public Vector3 Location
		{
			get
			{
				return _Location;
			}
			set
			{
				_Location = value;
			}
		}
		#endregion


		#region State flags
		protected bool CanFly; //If true the transform matrix is calculated using the camera angles
		/// <summary>
		/// Set only by the HP setter when HP goes from above zero to zero. Fly reads it once to
		/// capture the speed at death, then clears it.
		/// </summary>
		protected bool HasDied; //Becomes true when the object goes from living to dead
		#endregion


		#region _HP
		//Definition of _HP variable
		protected int _HP;

		/// <summary>
		/// Property Method for accessing to the protected _HP
		/// </summary>
		public int HP
		{
			get
			{
				return _HP;
			}
			// Negative values are clamped to 0, so the -1 "gone" state can only be reached by
			// writing _HP directly.
			set
			{
				//Negative HP is not acceptable (:
				if(value < 0) 
					value = 0;

				//If it was living and now it is dead we should change "HasDied" property to true
				if(_HP > 0 && value <= 0)
					HasDied = true;

				_HP = value;
			}
		}
		#endregion
		

		#region LocationToString
		/// <summary>
		/// Method that returns a string that describes the current location
		/// </summary>
		/// <returns></returns>
		protected string LocationToString()
		{
			return String.Format("X: {0} Y: {1} Z: {2}", _Location.X,_Location.Y,_Location.Z);
		}
		#endregion


		#region ResetAngles
		/// <summary>
		/// Method that resets all angles to Zero Radian and Zero Degree
		/// </summary>
		protected void ResetAngles()
		{
			//Resetting _Angles
			for(int i=0; i<3; i++)
				_Angles[i] = 0.0f;

			//Resetting CameraAngles
			for(int i=0; i<3; i++)
				CameraAngles[i] = 0.0f;
		}
		#endregion


		#region _Angles [array]
		/// <summary>
		/// Definition of Angles list
		/// _Angles[0] = Desired X (Pitch)
		/// _Angles[1] = Desired Y (Yaw)
		/// _Angles[2] = Desired Z (Roll)
		/// </summary>
		private float[] _Angles; //The Array of Angles
		private float[] CameraAngles;

		/// <summary>
		/// Property Method for accessing to the private _Angles 
		/// </summary>
		public float[] Angles //like Angles[0] = 52.5 degree Angles[1] = 52.5 degree Angles[2] = 52.5 degree
		{
			get
			{
				return _Angles;
			}
			set
			{
				// Both fields end up pointing at the same array, so later writes through
				// AngleX/AngleY/AngleZ also change the angles TransformMatrix reads for flying
				// objects.
				_Angles = CameraAngles = value;
			}
		}
		#endregion
		

		#region AngleX[Pitch], AngleY[Yaw], AngleZ[Roll]
		/// <summary>
		/// Property method for handling AngleX, AngleY, AngleZ
		/// Using these methods we can make sure that numbers will make sense :)
		/// </summary>
		public float AngleX
		{
			get
			{
				return _Angles[0];
			}
			set
			{
				_Angles[0] = value;
				RoundTurn(0);
			}
		}
		public float AngleY
		{
			get
			{
				return _Angles[1];
			}
			set
			{
				_Angles[1] = value;
				RoundTurn(1);
			}
		}
		public float AngleZ
		{
			get
			{
				return _Angles[2];
			}
			set
			{
				_Angles[2] = value;
				RoundTurn(2);
			}
		}

		/// <summary>
		/// Keeps the angle at the given index within one turn (-2π..2π), with its sign
		/// </summary>
		/// <param name="Index"></param>
		private void RoundTurn(int Index)
		{
			_Angles[Index] = _Angles[Index] % (2.0f * (float)Math.PI);
		}
		#endregion


		#region AnglesToString
		/// <summary>
		/// Method that returns a string that describes the angles
		/// </summary>
		/// <returns></returns>
		protected string AnglesToString()
		{
			return String.Format("X: {0} Y: {1} Z: {2}", _Angles[0],_Angles[1],_Angles[2]);
		}
		#endregion


		#region TransformMatrix
		/// <summary>
		/// Property method that returns the Transform Matrix of this Object
		/// </summary>
		public Matrix TransformMatrix
		{
			// Rotation comes first, then translation, so the object turns about its own origin
			// before it is moved to Location.
			get
			{
				//If CanFly is true and the object still have HP, 
				if(CanFly && _HP > 0)
					return Matrix.RotationYawPitchRoll(CameraAngles[1],CameraAngles[0],CameraAngles[2]) * Matrix.Translation(Location); //calculating the transformation matrix (Translate * Rotation)
				else //else just calculte it using usual angles
					return Matrix.RotationYawPitchRoll(_Angles[1],_Angles[0],_Angles[2]) * Matrix.Translation(Location); //calculating the transformation matrix (Translate * Rotation)
			}
		}
		#endregion


		#region Bounding Box Related methods
		/// <summary>
		/// Method that will check if the given object is intersecting this object (Comparing the BoundingBoxes or Spheres)
		/// </summary>
		/// <param name="ProbedObject"></param>
		/// <returns></returns>
		public bool Intersects(GameObject ProbedObject)
		{
			// This is a cheap sphere pre-test before the corner test. With dimensions (2,2,2) on
			// both objects, the sum is (4,4,4), its length is about 6.93, and the centres must be
			// closer than about 3.46.
			Vector3 Subtract = _Location - ProbedObject.Location;
			Vector3 Sum = _BoundingBox.Dimensions + ProbedObject.BoundingBox.Dimensions;
			if(Subtract.Length() < Sum.Length() / 2 && 
				_BoundingBox.Intersects(_Location,ProbedObject.Location,this.TransformMatrix,ProbedObject.TransformMatrix,ProbedObject.BoundingBox)) 
				return true;
			else 
				return false;
		}
		/// <summary>
		/// Method that will check if a given Ray is intersecting with this object
		/// </summary>
		/// <param name="GunLocation"></param>
		/// <param name="GunDirection"></param>
		/// <returns></returns>
		public bool IntersectsRay(Vector3 GunLocation, Vector3 GunDirection)
		{
			// Location is used as the sphere centre for the quick test, and the transform places
			// the corners for the exact test.
			return _BoundingBox.RayIntersects(_Location,this.TransformMatrix, GunLocation, GunDirection);
		}
		/// <summary>
		/// Property method for accessing BoundingBox file 
		/// </summary>
		public YASG.Objects.BoundingBox BoundingBox
		{
			get
			{
				return _BoundingBox;
			}
			set
			{
				_BoundingBox = value;
			}
		}
		private YASG.Objects.BoundingBox _BoundingBox;
		#endregion


	}
}
