/*
 * Holds game-wide tuning values as mutable static fields that the plane code reads each frame, and
 * adds helpers for a back-buffer format's bits per pixel, default windowed Direct3D parameters,
 * and an angle from two axis projections.
 */
using System;
using Microsoft.DirectX.Direct3D;

namespace YASG
{
	public class Config
	{
		/// <summary>
		/// Only X8R8G8B8 and R5G6B5 are known, so 0 marks any other format.
		/// </summary>
		public static int BitFormat(Microsoft.DirectX.Direct3D.Format _Format)
		{
			switch (_Format)
			{
				case Format.X8R8G8B8:
					return 32;
				case Format.R5G6B5:
					return 16;
				default:
					return 0;
			}
		}

		public static PresentParameters DefaultParams()
		{
			PresentParameters _Params = new PresentParameters();
			_Params.Windowed = true;
			_Params.SwapEffect = SwapEffect.Discard;
			_Params.EnableAutoDepthStencil = true;
			_Params.AutoDepthStencilFormat = DepthFormat.D16;
			return _Params;
		}

		public static bool ShowWelcomeScreen { get { return true; } }

		public static float MouseSensivity = 0.01F;
		public static float WheelSensivity = 0.05F;
		public static int FPSTimer = 500;
		public static int MinSpeed = 20;
		public static int MaxSpeed = 100;
		public static System.DateTime LastTimeMoved;
		public static bool GamePaused = false;
		public static float Inertion = 0.004F;
		public static float g = 20;
		public static float GunSpeed = 10; //bullets in second
		public static int GunDelay = 200; //milleseconds gun is disabled after bullet goes
		public static int GunDisplayTime = 40; //millesecongs gun would be visible
		public static System.Globalization.CultureInfo Culture;
		public static int BombDelay = 1000; //bomb delay in mellisecconds :)

		public static float AxisAngle(float AxisProjection1, float AxisProjection2, bool NegativeDirection)
		{
			double angle;

			// The sine of the angle is the first projection over the vector's length. For (1, 1)
			// that is asin(0.707) = π/4, and with NegativeDirection it becomes π − π/4 = 3π/4. If
			// both projections are zero, 0/0 makes the result NaN.
			angle = Math.Asin(AxisProjection1 / Math.Sqrt(Math.Pow(AxisProjection1, 2) + Math.Pow(AxisProjection2, 2)));
			if (NegativeDirection)
				angle = Math.PI - angle;
			return (float)angle;
		}
	}
}
