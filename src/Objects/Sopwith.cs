/*
 * Models the player's plane on top of FlyingObject. LoadModels must run before Render, since only
 * it creates the mesh that Render draws. Each Render then runs Bug, which counts frames for the
 * FPS readout and moves the plane, through Takeoff while on the ground and Fly once airborne.
 * Firing is time-gated: Shoot arms a one-shot flag that IsShootingGun consumes, and the same
 * deadline drives IsGunVisible.
 */
using System;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;


namespace YASG.Objects
{
	public class Sopwith: YASG.Abstract.FlyingObject
	{
		private int FramesCount = 0;
		private float CurrentFPS = 0;
		private int CurrentScore = 0;

		private DateTime NextUpdateTime;
		private YASG.Abstract.ObjectMesh SopwithMesh;
		private bool Airborne;
		private DateTime NextTimeShootGun;
		private int GunRayLength;
		private Vector3 GunSideMovement;
		private int _GunDamage;
		private bool CanShoot;
		private DateTime NextTimeBomb;
		public delegate void BombReleasedDelegate();
		
		public Sopwith()
		{
			Reset();
		}

		public void Reset()
		{
			// Puts the plane back at rest on the ground at the start; the loaded model and its
			// box stay. The model's box is 2 units high around its origin, so it stands at Y = 1.
			CanFly = true;
			HP = 100;
			_Speed = 0;
			ResetAngles();
			Location = new Vector3(0, 1, 0);
			Airborne = false;
			CurrentScore = 0;
			FramesCount = 0;
			// Two guns, one on each side; Shoot flips X before each bullet.
			GunSideMovement = new Vector3(1, 0, 0);
			SetGunRayLength(50);
			_GunDamage = 10;
			CanShoot = false;
			NextTimeShootGun = DateTime.Now;
			NextTimeBomb = DateTime.Now;
		}

		public void LoadModels(ref Device Device3D)
		{
			SopwithMesh = new Abstract.ObjectMesh("Resources\\\\Sopwith.x", ref Device3D, new Vector3(0, 0, 0));
			this.BoundingBox = SopwithMesh.BoundingBox;
		}

		public Vector3 CameraPosition
		{
			get
			{
				// Offset 5 up and 15 behind (the plane faces −Z), taken into world space and
				// clamped so the camera never drops below Y = 0.
				Vector3 result = new Vector3(0, 5, 15);
				result.TransformCoordinate(TransformMatrix);
				if (result.Y < 0) result.Y = 0;
				return result;
			}
		}

		public Vector3 TopVector
		{
			get
			{
				Vector3 result = new Vector3(0, 1, 0);
				result.TransformNormal(TransformMatrix);
				return result;
			}
		}

		public Vector3 ForwardVector
		{
			get
			{
				Vector3 result = new Vector3(0, 0, -1);
				result.TransformNormal(TransformMatrix);
				return result;
			}
		}

		public void Render(ref Device Device3D)
		{
			SopwithMesh.Render(ref Device3D, TransformMatrix);

			Bug();
			
		}

		private void Bug()
		{
			if (DateTime.Now < NextUpdateTime)
			{
				FramesCount++;
			}
			else
			{
				NextUpdateTime = DateTime.Now.AddMilliseconds(Config.FPSTimer);
				// Frames counted over one period scale to a per-second rate: 30 frames in 500 ms
				// give 1000·30/500 = 60 FPS.
				CurrentFPS = 1000f * FramesCount / Config.FPSTimer;
				FramesCount = 0;
			}

			if (HP == -1) return;

			if (Airborne)
				Fly();
			else
				Takeoff();
		}

		private void Takeoff()
		{
			if (!Config.GamePaused)
			{
				// Both grow with the whole elapsed time in milliseconds.
				float ChangeSpeed = ((float)DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds) / 150.0f;
				float ChangeHeight = ((float)DateTime.Now.Subtract(Config.LastTimeMoved).TotalMilliseconds) / 200.0f;
				// Accelerates until MinSpeed, then holds that speed and climbs until Y passes 7,
				// when the plane becomes airborne; for example, 30 ms elapsed adds 0.2 to speed or
				// 0.15 to height.
				if (Speed < Config.MinSpeed)
				{
					_Speed += ChangeSpeed;
					Fly();
				}
				else
				{
					_Speed = Config.MinSpeed;
					if (Location.Y > 7.0F)
					{
						Airborne = true;
						Fly();
					}
					else
					{
						Location += new Microsoft.DirectX.Vector3(0, ChangeHeight, 0);
						Fly();
					}
				}
			}
		}

		public bool IsGunVisible()
		{
			// True only in the last GunDisplayTime ms before the next shot is allowed: with
			// GunSpeed 10 and a 40 ms display, that is from 60 to 100 ms after the shot.
			if (DateTime.Now < NextTimeShootGun && DateTime.Now > NextTimeShootGun.AddMilliseconds(-Config.GunDisplayTime))
				return true;
			else
				return false;
		}

		public bool IsShootingGun()
		{
			// Clearing the flag means each accepted Shoot yields at most one true here.
			if (CanShoot)
			{
				CanShoot = false;
				return true;
			}
			return false;
		}

		public Matrix BulletMatrix()
		{
			// Stretches a unit ray along Z to GunRayLength, moves it to the current gun side, then
			// into world space; Direct3D applies these left to right.
			return (Matrix.Scaling(1, 1, GunRayLength) * Matrix.Translation(GunSideMovement) * TransformMatrix);
		}

		public void Shoot()
		{
			if (DateTime.Now > NextTimeShootGun)
			{
				// 1000 / GunSpeed is the gap between shots in ms, 100 ms at 10 bullets a second.
				NextTimeShootGun = DateTime.Now.AddMilliseconds(1000 / Config.GunSpeed);
				GunSideMovement.X = -GunSideMovement.X; //2 gun - one for one bulet
				CanShoot = true;
			}
		}

		public void SetGunRayLength(int _GunRayLength)
		{
			GunRayLength = _GunRayLength;
		}

		public Vector3 GunLocation
		{
			get
			{
				Vector3 v = GunSideMovement;
				v.TransformCoordinate(TransformMatrix);
				return v;
			}
		}

		public int GunDamage()
		{
			return _GunDamage;
		}

		public void Bomb()
		{
			if (NextTimeBomb < DateTime.Now)
			{
				BombReleased();
				NextTimeBomb = DateTime.Now.AddMilliseconds(Config.BombDelay);
			}
		}

		public event BombReleasedDelegate BombReleased;

		public void AddScore(int ScoreToAdd)
		{
			CurrentScore += ScoreToAdd;
		}

		public void Turn(int X, int Y, int Z)
		{
			if (Airborne && (!Config.GamePaused) && (HP > 0))
			{
				AngleY += (X * Config.MouseSensivity);
				AngleX -= (Y * Config.MouseSensivity);
				float NewSpeed = Speed + Z * Config.WheelSensivity;
				// An out-of-range result leaves speed unchanged rather than clamping it: at 99, a
				// wheel step of 120 would give 105 and is dropped.
				if ((NewSpeed >= Config.MinSpeed) && (NewSpeed <= Config.MaxSpeed))
				{
					_Speed = NewSpeed;
				}
			}
		}

		public override string ToString()
		{
			return string.Format("{0} FPS\nКоординаты:\n{1}\nУглы\n{2}\nСкорость: {3}\n{4}\nХелса: {5}\nОчки: {6}",
					CurrentFPS, LocationToString(), AnglesToString(), Speed, (Airborne ? "В воздухе" : "Взлетаем"), HP, CurrentScore);
		}
	}
}
