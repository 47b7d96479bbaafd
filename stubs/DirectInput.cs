// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectInput): the mouse, read from the
// Windows Forms cursor, wheel and buttons of the window it was given.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	[Flags] public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }

	public static class SystemGuid
	{
		public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
	}

	public class DeviceProperties
	{
		public bool AxisModeAbsolute { get; set; }
	}

	public struct MouseState
	{
		public int X, Y, Z;
		internal byte[] Buttons;

		/// <summary>Left, right and middle button: 0x80 while held.</summary>
		public byte[] GetMouseButtons() { return Buttons; }
	}

	public class Device
	{
		Control window;
		int wheel;

		public Device(Guid deviceGuid)
		{
			Properties = new DeviceProperties();
		}

		public DeviceProperties Properties { get; private set; }

		public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags)
		{
			window = parent;
			window.MouseWheel += delegate(object sender, MouseEventArgs e) { wheel += e.Delta; };
		}

		public void Acquire() { }
		public void Unacquire() { }
		public void Dispose() { }

		/// <summary>X and Y: the cursor's distance from the window's centre; Z: the wheel's turn since the last read.</summary>
		public MouseState CurrentMouseState
		{
			get
			{
				Point centre = window.PointToScreen(new Point(window.Width / 2, window.Height / 2));
				MouseButtons held = Control.MouseButtons;
				var state = new MouseState
				{
					X = Cursor.Position.X - centre.X,
					Y = Cursor.Position.Y - centre.Y,
					Z = wheel,
					Buttons = new byte[] { Held(held, MouseButtons.Left), Held(held, MouseButtons.Right), Held(held, MouseButtons.Middle) }
				};
				wheel = 0;
				return state;
			}
		}

		static byte Held(MouseButtons held, MouseButtons button) { return (byte)((held & button) != 0 ? 0x80 : 0); }
	}
}
