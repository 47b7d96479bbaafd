using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using YASG.Objects;

namespace YASG.Abstract
{
	/// <summary>
	/// Target Objects are living targets in the battlefield. Yes they can attack the player and die if they are shooted or crashed by the enemies
	/// This class is derived from GameObject abstract class
	/// </summary>
	public class TargetObject : GameObject
	{
		#region Variables
		private ObjectMesh _ObjectMesh;

		private int _ScoreForKilling; //The Score for destroying this object
		private float Height; //The height, because things that are really high will die
		private bool CanShoot; //If this object has the capability for shooting a gun
		private int _GunDamage; //Gun Damage
		private int _CollisionDamage; //When this object interects with something it would cause this.
		private DateTime NextTimeShootGun; //The next time this object may shoot its gun
		#endregion


		#region Constructor
		/// <summary>
		/// The angles come in degrees and are converted to radians. Any length other than 3 leaves
		/// the angles as they are.
		/// </summary>
		public TargetObject(Vector3 _Location, float[] Angles, int __ScoreForKilling, bool __CanShoot, int __HP, 
			int __GunDamage, int __CollisionDamage, ref ObjectMesh __ObjectMesh)
		{
			//Location
			Location = _Location;

			//Angles
			if(Angles.Length == 3)
			{
				AngleX = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(Angles[0]);
				AngleY = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(Angles[1]);
				AngleZ = Microsoft.DirectX.Direct3D.Geometry.DegreeToRadian(Angles[2]);
			}

			//Score for killing
			_ScoreForKilling = __ScoreForKilling;

			//Can Shoot
			CanShoot = __CanShoot;

			//Object Mesh
			_ObjectMesh = __ObjectMesh;

			//Bounding Box
			BoundingBox = _ObjectMesh.BoundingBox;

			//Height
			Height = System.Math.Abs(BoundingBox.Dimensions.Y);

			//Gun Damage
			_GunDamage = __GunDamage;

			//Gun Ray
			GunRayLength =  50;

			//SopwithTargetData List
			SopwithData = new System.Collections.ArrayList();

			//Collision Damage
			_CollisionDamage = __CollisionDamage;

			//HP
			_HP = __HP;
		}
		#endregion


		#region Render [overload]
		/// <summary>
		/// The render method that will control the movement of the target and checks if this object died or not
		/// </summary>
		/// <param name="Device3D"></param>
		public void Render(ref Device Device3D)
		{
			//If this object is totally dead and it is above the ground then it should drop to the ground
			if(HP == 0 && !YASG.Config.GamePaused) //Gravity will accelerate the object!
			{
				//If it hasn't been on the floor yet
				if(System.Math.Abs(Location.Y) < Height)
				{
					// A dead target sinks 0.02 units per elapsed millisecond. A 40 ms frame moves
					// it 0.8 units, until |Y| reaches its own height.
					Vector3 Gravity = new Vector3(0.0f, -1.0f, 0.0f);
					Gravity.Multiply((float)System.DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds*0.02f);
					Location += Gravity;
				}
				else //This item is far enough under the ground.. see ya!
				{
					// -1 means fully removed: it is no longer rendered, and it fails every HP > 0
					// check.
					_HP = -1;
				}
				
			}


			//If it is completly dead (-1), do not render it :)
			if(HP != -1)
			{
				//Render it
				_ObjectMesh.Render(ref Device3D, TransformMatrix);
			}
			
		}
		#endregion


		#region BulletVisible
		
		struct SopwithTargetData
		{
			//Variables
			public Vector3 GunDirection;
			public Matrix RayMatrix;
			public DateTime ShotTime;
		}
		//Variables
		private int GunRayLength; //The lenght of the Gun Ray (50)
		private bool SopwithIsNear;
		private System.Collections.ArrayList SopwithData; //SopwithTargetData data (each bullet has one own data)


		/// <summary>
		/// This Method will make Ray Trackers for every bullet fired (from sopwith), then return true if any enemy has
		/// got a shoot and a gun ray to it, then you can provide BulletMatrix to find the transform matrix of the ray :)
		/// </summary>
		/// <param name="_Sopwith"></param>
		/// <returns></returns>
		public bool BulletVisible(ref Sopwith _Sopwith)
		{
			//Check if we can shoot!
			if(CanShoot && HP > 0)
			{
				//Check if he is in range
				Vector3 Subtract = Location - _Sopwith.Location;
				// The target only fires, and only hits, while the Sopwith is alive and within
				// GunRayLength units.
				SopwithIsNear = (Subtract.Length() < GunRayLength && _Sopwith.HP > 0);

				//Check if the data list is not empty, if so check if the first one has reached it's life or not.. if so remove it.
				if(SopwithData.Count != 0)
				{
					SopwithTargetData TargetData = (SopwithTargetData)SopwithData[0];
					DateTime ShotTime = TargetData.ShotTime;
					// The oldest shot is resolved only after GunDisplayTime has passed since its
					// ShotTime. Damage is applied once, at that point, and the shot is then
					// dropped. At most one shot is resolved per call.
					if(ShotTime.AddMilliseconds(YASG.Config.GunDisplayTime) < System.DateTime.Now)
					{
						//Also if it is the first time reaching this, check if Sopwith is here..
						if(_Sopwith.IntersectsRay(Location, ((SopwithTargetData)SopwithData[0]).GunDirection) && SopwithIsNear)
						{
							_Sopwith.HP -= _GunDamage;
						}
						SopwithData.RemoveAt(0);
					}
				}


				//If can shoot and we are in shoot time
				if(NextTimeShootGun < System.DateTime.Now && SopwithIsNear)
				{
					//Next time we should shoot our gun
					NextTimeShootGun = System.DateTime.Now.AddMilliseconds(1000.0f/Config.GunSpeed);

					//Decelaring a SopwithTargetData
					SopwithTargetData Data = new SopwithTargetData();
					// This vector is not normalized. Its length is the distance to the Sopwith
					// when the shot is fired.
					Data.GunDirection = _Sopwith.Location - Location;
					Vector3 Direction = (Vector3)Data.GunDirection;
					// The unit bullet mesh is stretched along Z to the ray length, then turned
					// toward the Sopwith, then moved to this target.
					Data.RayMatrix = Matrix.Scaling(1,1,GunRayLength) * Matrix.RotationY(-YASG.Config.AxisAngle((float)Direction.X, (float)Direction.Z, false)) * Matrix.RotationX(YASG.Config.AxisAngle((float)Direction.Y, (float)Direction.Z, (Direction.Z > 0))) * Matrix.Translation(this.Location);
					// The shot becomes visible GunDelay ms after the next allowed shot time, not
					// after the current moment.
					Data.ShotTime = NextTimeShootGun.AddMilliseconds(YASG.Config.GunDelay);

					//Adding it to the Array
					this.SopwithData.Add(Data);
				}
			}

			//If the first one has died
			if(SopwithData.Count != 0)
			{
				// The ray is drawn only between its ShotTime and its removal, which is
				// GunDisplayTime later.
				if( ((SopwithTargetData)SopwithData[0]).ShotTime < System.DateTime.Now )
					return true;
			}

			//We don't need to render!
			return false;
		}

		public Matrix BulletMatrix
		{
			get
			{
				// This is meaningful only right after BulletVisible returned true, which
				// guarantees a queued shot.
				if(SopwithData.Count != 0)
					return ((SopwithTargetData)SopwithData[0]).RayMatrix;
				else //Should be never happen.. if so, return zero matrix
					return Matrix.Zero;
			}
		}
		#endregion


		#region ScoreForKilling
		/// <summary>
		/// Method for providing how much this target worth
		/// </summary>
		/// <returns></returns>
		public int ScoreForKilling()
		{
			return _ScoreForKilling;
		}
		#endregion


		#region CollisionDamage
		/// <summary>
		/// Method for getting the collision damage of this target
		/// </summary>
		/// <returns></returns>
		public int CollisionDamage()
		{
			return _CollisionDamage;
		}
		#endregion
	}
}
