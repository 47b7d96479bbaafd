using System;
using Microsoft.DirectX;

using YASG;

namespace YASG.Abstract
{
	/// <summary>
	/// FlyingObject Clas (abstract) is the class for the objects that should be able to fly. Like, GameObject class shows
	/// "Things" that really exist, FlyingObject shows the "Status" those objects can have (=NOT Flying, Flying or Dead)
	/// </summary>
	public abstract class FlyingObject : GameObject
	{
		#region _Speed 
		//Definition of the _Speed variable
		protected float _Speed; //Speed
		
		/// <summary>
		/// Property Method for accessing to the _Speed variable
		/// Note: we don't provide a set method, because we will be adding speed in the Fly method
		/// </summary>
		public float Speed
		{
			get
			{
				return _Speed;
			}
		}
		#endregion


		#region Constructor
		public FlyingObject()
		{
			//No speed and zero angles at the beginning
			_Speed = 0.0f;
			ResetAngles();
		}
		#endregion
		

		#region Fly
		//Definition for V0
		private float V0;
		/// <summary>
		/// Method that will fly an object toward the direction of transform matrix, if the speed, new location and angles are adequate
		/// </summary>
		public void Fly()
		{
			//If game is paused or the object is dead (HP = -1) do not continue
			if((Config.GamePaused) || (HP == -1)) 
				return;

			//restoring speed
			if(HasDied)
			{
				// V0 keeps the speed at the moment of death and is later the divisor of the tilt
				// angle. A speed of 0 gives an infinite ratio, which makes Atan return π/2.
				V0 = _Speed;
				HasDied = false; //The game engine hasn't realized this yet!
			}

			//Definitions
			Vector3 Direction = new Vector3(0.0f,0.0f,-1.0f); //The beginning direction vector
			//Transforming Direction vector using Matrix to know the new Direction
			Direction.TransformNormal(TransformMatrix);
			// The whole elapsed time counts. For example, a 40 ms frame at speed 50 moves
			// 40*50/1000 = 2 units.
			Direction.Multiply((float)System.DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds * _Speed/1000.0f); //Multiply Vector for speed

			//Add this new Vector to the current Vector (To make the object fly)
			Location += Direction;

			//The object is alive.. so just check if it is underground
			if(HP > 0)
			{
				// The cheap height check runs first, so the eight corners are only transformed
				// when the object is close to the ground.
				if(Location.Y <= BoundingBox.Dimensions.Length()/2 && BoundingBox.IsUnderground(TransformMatrix))
				{
					HP = 0; //This object is crashed!
				}
			}
			else
			{
				//In this situation it means that the object is crashed.. so do the following things
				//Gravity will change the Speed
				//Consider the Direction vector as the direction vector of the speed, so transform this vector using rotation 
				//matrix (not transform matrix, rotate matrix) then calculate a temporary vector "Speed" using gravity
				//at the end, use Speed as a vector to calculate it's length and assigning it to _Speed

				//Also gravity has changing Angles to make the object rotate over ground!
				Vector3 newSpeed = new Vector3(0.0f,0.0f,-1.0f); 
				newSpeed.TransformNormal(TransformMatrix);
				newSpeed.Multiply(_Speed);
				// Only the vertical part loses g*dt, and the new scalar speed is the length of the
				// result. For example, speed 10 straight ahead with g 9.8 over 100 ms gives
				// sqrt(100 + 0.96) ≈ 10.05.
				_Speed = new Vector3(newSpeed.X, newSpeed.Y - YASG.Config.g*(float)System.DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds/1000.0f, newSpeed.Z).Length();

				//Calculating a simulating angle X
				//Total angle of X is 90 degree and now the _Speed is not horizontal, so do the following things
				//We simulate angle X using this equation (Tan)
				float TempAngleX = (float)System.Math.Atan(Config.g*(float)System.DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds/(V0*1000));
				// The nose is not tilted past about -90°, so it never wraps around.
				if(AngleX > (-System.Math.PI/2+TempAngleX) )//Avoiding -270 degree
					AngleX -= TempAngleX;
			}


			//If it is landing (Y < 0) then just stop everything (: (Crash! or Just Landing)
			if(Location.Y < 0)
				_HP = -1; //Stop Stop Stop I dont wanna live anymore

		}
		#endregion
	}
}
