using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using YASG.Abstract;
using System.Data;
using System.Collections;

namespace YASG.Objects
{
	public class Battlefield : GameObject
	{
		#region Public Methods


		public Battlefield()
		{
			YASG.Config.LastTimeMoved = System.DateTime.Now;

			//Setting a culture that uses "." as decimal separator so the map values like 7.5 are read the same on every locale
			YASG.Config.Culture = new System.Globalization.CultureInfo("",true);
			YASG.Config.Culture.NumberFormat.NumberDecimalSeparator = ".";
		}

		/// <summary>
		/// This method will load every model in the battle
		/// </summary>
		/// <param name="Device3D"></param>
		public void LoadModels(ref Device Device3D)
		{	
			#region Load Map, DimensionX, DimensionY, DimensionZ, Mesh
			
			DataSet MapData = new DataSet();
			// Map.xml is read here for dimensions and meshes, and read again by Reset for the
			// objects themselves.
			MapData.ReadXml("Resources\\Map.xml");

			//Dimensions
			DimensionX = Convert.ToInt32(MapData.Tables["MapData"].Rows[0]["DimensionX"]);
			DimensionY = Convert.ToInt32(MapData.Tables["MapData"].Rows[0]["DimensionY"]);
			DimensionZ = Convert.ToInt32(MapData.Tables["MapData"].Rows[0]["DimensionZ"]);

			//Meshes
			TargetMeshes = new ObjectMesh[MapData.Tables["ObjectTypes"].Rows.Count];
			// Mesh index follows the row order of ObjectTypes. Reset walks the same rows with K,
			// so the two orders must stay aligned.
			int I = 0;
			foreach(DataRow ObjectType in MapData.Tables["ObjectTypes"].Rows)
			{
				//Loading the Mesh
				TargetMeshes[I] = new ObjectMesh("Resources\\" + ObjectType["Mesh"].ToString(), 
					ref Device3D, 
					new Vector3(Convert.ToSingle(ObjectType["ScalingX"],Config.Culture), Convert.ToSingle(ObjectType["ScalingY"],Config.Culture), Convert.ToSingle(ObjectType["ScalingZ"],Config.Culture)));
				I++;

			}

			MapData.Dispose();
			#endregion

			#region BulletMesh
			//Loading Bullet Mesh
			BulletMesh = new ObjectMesh("Resources\\\\Bullet.x",ref Device3D, new Vector3(0.0f,0.0f,0.0f));
			#endregion

			#region Bomb
			BombMesh = new ObjectMesh("Resources\\\\Bomb.x",ref Device3D, new Vector3(0.0f,0.0f,0.0f));
			#endregion


			//Calling reset for reading other variables
			Reset();
		}



		/// <summary>
		/// This Method will assign a Sopwith to this battle :S hahahaha
		/// </summary>
		/// <param name="NewSopwith"></param>
		public void SetSopwith(ref Sopwith NewSopwith)
		{
			_Sopwith = NewSopwith;
			// Each call adds another handler, so calling this twice with the same Sopwith would
			// add two bombs per release.
			_Sopwith.BombReleased += new YASG.Objects.Sopwith.BombReleasedDelegate(this._Sopwith_BombReleased);
		}

		/// <summary>
		/// Resetting the map
		/// </summary>
		public void Reset()
		{

			#region TargetObjects
			DataSet MapData = new DataSet();
			MapData.ReadXml("Resources\\Map.xml");

			TargetObjects = new TargetObject[MapData.Tables["Objects"].Rows.Count];

			int K=0, P=0;
			foreach(DataRow ObjectType in MapData.Tables["ObjectTypes"].Rows)
			{
				//Foreach Row, find it's relations : Objects
				foreach(DataRow ObjectData in ObjectType.GetChildRows(MapData.Tables["ObjectTypes"].ChildRelations["ObjectTypes_Objects"]))
				{
					//Creating the angles
					float[] Angles = {Convert.ToSingle(ObjectData["RotationX"],Config.Culture), Convert.ToSingle(ObjectData["RotationY"],Config.Culture), Convert.ToSingle(ObjectData["RotationZ"],Config.Culture)}; 

					//Creating the location
					Vector3 Location = new Vector3(Convert.ToSingle(ObjectData["PositionX"],Config.Culture), Convert.ToSingle(ObjectData["PositionY"],Config.Culture), Convert.ToSingle(ObjectData["PositionZ"],Config.Culture));

					//Creating the target
					TargetObjects[P] = new TargetObject(Location, Angles, Convert.ToInt32(ObjectType["ScoreForKilling"]), Convert.ToBoolean(ObjectType["CanShoot"]), Convert.ToInt32(ObjectType["HP"]), Convert.ToInt32(ObjectType["GunDamage"]), Convert.ToInt32(ObjectType["CollisionDamage"]), ref TargetMeshes[K]);
					P++;
				}
				//When done, continue with the next object type
				K++;

			}
			MapData.Dispose();
			#endregion

			#region Bombs
			Bombs = new ArrayList();
			#endregion

		}

		

		/// <summary>
		/// Yes Yes.. This is the render method
		/// </summary>
		/// <param name="Device3D"></param>
		public void Render(ref Device Device3D)
		{
			#region Variables

			int TargetTracked = -1; //This will be -1 if we don't have any object under ray spot

			int I = 0;
			// This is sampled once, so every target in this frame sees the same trigger state.
			bool GunShot = _Sopwith.IsShootingGun();
			#endregion
			
			#region Foreach TagetObjects
			foreach(TargetObject O in TargetObjects)
			{
				//Render it
				O.Render(ref Device3D);

				//Check BulletVisible.. The BulletVisible will manage all targets guns and rays and will return true if 
				//this target has a Ray (Bullet) and if it needs to be rendered
				if(O.BulletVisible(ref _Sopwith) && O.HP > 0)
				{
					BulletMesh.Render(ref Device3D, O.BulletMatrix);
				}

				//Check for collision if object is not dead
				if(O.HP > 0)
				{
					// Ramming destroys the target outright, costs the Sopwith the collision
					// damage, and still awards the kill score.
					if(_Sopwith.Intersects(O)) //Intersect
					{
						//Target will die :)
						O.HP = 0;

						//Sopwith will lose some HP
						_Sopwith.HP -= O.CollisionDamage();

						//Sopwith will take it's score :(
						_Sopwith.AddScore(O.ScoreForKilling());
					}


					//Check for intersecting with Sopwith (if Sopwith is shooting a gun)
					if(GunShot && O.IntersectsRay(_Sopwith.GunLocation, _Sopwith.ForwardVector))
					{
						// Only the nearest target hit by the gun ray takes damage. Targets further
						// along the same ray are not hit.
						if(TargetTracked == -1)
							TargetTracked = I;
						else if((O.Location - _Sopwith.Location).Length() < (TargetObjects[TargetTracked].Location - _Sopwith.Location).Length()) //This one has a shorter distance
							TargetTracked = I;
					}

					//Check if any bomb will collide with this object
					for(int BombI=0; BombI<Bombs.Count; BombI++)
					{
						Bomb BombRef = (Bomb)Bombs[BombI];
						if(O.Intersects(BombRef))
						{
							O.HP -= BombRef.CollisionDamage();
							// The index is stepped back after RemoveAt, so the bomb that moved
							// into this slot is not skipped.
							Bombs.RemoveAt(BombI);
							BombI--;
						}
					}
				}

				//Increase I
				I++;
			}
			#endregion


			#region If Ray of Gun crossed a Target, kill it :)
			// The HP setter clamps to 0, so any killing shot reads exactly 0 here. A target
			// already at 0 cannot reach this point, because it fails the HP > 0 check.
			if(TargetTracked != -1)
			{
				TargetObject TargetRef = TargetObjects[TargetTracked]; //Just to make it shorter
				TargetRef.HP -= _Sopwith.GunDamage(); //Decreasing the gun damage from the shooted target
				if(TargetRef.HP == 0) //If this object died add its score to Sopwith
				{
					_Sopwith.AddScore(TargetRef.ScoreForKilling());
				}
			}
			#endregion


			#region Render Bombs
			for(int BombI=0; BombI<Bombs.Count; BombI++)
			{
				Bomb BombRef = (Bomb)Bombs[BombI]; //Just to make shorter! :)

				BombMesh.Render(ref Device3D, BombRef.TransformMatrix);

				//Check collision with sopwith
				if(_Sopwith.Intersects(BombRef))
				{
					_Sopwith.HP -= BombRef.CollisionDamage();
					Bombs.RemoveAt(BombI);
					BombI--;
				}

				//Fly the Bomb
				BombRef.Fly();
			}
			#endregion


			#region Render Sopwith
			_Sopwith.Render(ref Device3D);
			if(_Sopwith.IsGunVisible())
			{
				BulletMesh.Render(ref Device3D, _Sopwith.BulletMatrix());
			}
			// This is updated last, so every elapsed-time calculation in this frame used the same
			// starting time.
			YASG.Config.LastTimeMoved = System.DateTime.Now;
			#endregion
		}


		#endregion


		#region Private Members


		#region _Sopwith_BombReleased [Event]
		private void _Sopwith_BombReleased()
		{
			//Bomb at 3 units back from Sopwith :D
			Vector3 TopVector = -_Sopwith.TopVector;
			// The bomb is placed 3 units below the plane, measured along the plane's own up
			// vector.
			TopVector.Multiply(3.0f);
			Bombs.Add(new Bomb(_Sopwith.Location + TopVector, _Sopwith.Angles, _Sopwith.Speed, BombMesh.BoundingBox) );

			//Done!
		}
		#endregion



		#endregion


		#region Private Variables
		//Definitions
		private TargetObject[] TargetObjects;
		private ObjectMesh[] TargetMeshes;
		private ObjectMesh BulletMesh; //There is only one Bullet Mesh for all targets


		private Sopwith _Sopwith;

		private int DimensionX; //X dimension of the map
		private int DimensionY; //Y dimension of the map
		private int DimensionZ; //Z dimension of the map


		
		//Bombs
		private ObjectMesh BombMesh;
		private ArrayList Bombs;

		#endregion
	}
}
