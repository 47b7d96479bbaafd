using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using YASG.Abstract;

namespace YASG.Objects
{
	/// <summary>
	/// This Object will provide a bomb for Sopwith :D
	/// </summary>
	public class Bomb : FlyingObject
	{
		#region Private Members
		private int _CollisionDamage; //The damage this bomb causes when it hits something
		#endregion


		#region Public Members


		/// <summary>
		/// Constructor
		/// </summary>
		public Bomb(Vector3 _Location, float[] _Angles, float __Speed, BoundingBox __BoundingBox)
		{
			Location = _Location;
			// Starting at HP 0 sends Fly into its falling branch right away. HasDied is set by hand,
			// because HP was never above zero, so that Fly takes the release speed as V0 and the
			// bomb's nose tilts down as it falls.
			HP = 0; //0x0 is ON well, X means nothing
			HasDied = true;

			// The array is cloned so the bomb's angles do not share the Sopwith's array, which
			// Angles would otherwise alias.
			Angles = (float[])_Angles.Clone(); //Angles mean nothing, uses TransformMatrix
			_Speed = __Speed; //This speed is the speed that everything should have, nothing can be out of space in this world :>, so we don't need to accelerate it :)

			//Collision Damage
			_CollisionDamage = 50;


			BoundingBox = __BoundingBox;

			// With HP at 0, TransformMatrix takes its non-flying branch anyway. Both branches read
			// the same array here.
			CanFly = true;
		}

		/// <summary>
		/// A bomb can cause the targets to be killed, this methos will return the collision damage of this object
		/// </summary>
		/// <returns></returns>
		public int CollisionDamage()
		{
			return _CollisionDamage;
		}
		#endregion
	}
}
