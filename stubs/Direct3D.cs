// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D): adapters, caps and a device that
// draws no 3D. Clear, Font.DrawText and Present paint a back buffer onto the window with
// System.Drawing, so the game's text can be read; meshes are not drawn.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>
	/// Imitates the Direct3D device, adapters and caps, drawing only the cleared colour and text
	/// into a bitmap that Present copies onto the window.
	/// </summary>
	public enum Format { Unknown, P8, R5G6B5, X8R8G8B8 }
	public enum SwapEffect { Discard = 1 }
	public enum DepthFormat { D16 = 80 }
	public enum DeviceType { Hardware = 1 }
	[Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
	public enum FogMode { None, Exponent, ExponentSquared, Linear }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	[Flags] public enum DrawTextFormat { Center = 1, WordBreak = 16 }

	public class GraphicsException : DirectXException
	{
		public GraphicsException(string message) : base(message) { }
	}
	public class DeviceLostException : GraphicsException
	{
		public DeviceLostException() : base("The device is lost.") { }
	}
	public class DeviceNotResetException : GraphicsException
	{
		public DeviceNotResetException() : base("The device can be reset.") { }
	}

	public class PresentParameters
	{
		public bool Windowed;
		public SwapEffect SwapEffect;
		public bool EnableAutoDepthStencil;
		public DepthFormat AutoDepthStencilFormat;
		public Format BackBufferFormat;
		public int BackBufferCount;
		public int BackBufferWidth;
		public int BackBufferHeight;
	}

	public struct DisplayMode
	{
		public int Width, Height, RefreshRate;
		public Format Format;
	}

	public struct AdapterDetails
	{
		public string Description;
	}

	/// <summary>One adapter for each screen, offering the common sizes that fit it in each format.</summary>
	public class AdapterInformation
	{
		/// <summary>
		/// Display modes come from this fixed list at 60 Hz, in three formats, wherever the size
		/// fits the screen, unlike Direct3D, which reports the modes the adapter's driver offers.
		/// </summary>
		static readonly Size[] Sizes = { new Size(640, 480), new Size(800, 600), new Size(1024, 768), new Size(1280, 1024), new Size(1600, 1200) };
		readonly Screen screen;

		internal AdapterInformation(Screen screen, int number)
		{
			this.screen = screen;
			Information = new AdapterDetails { Description = "Adapter " + number + " (" + screen.DeviceName + ")" };
		}

		public AdapterDetails Information { get; private set; }

		public DisplayMode[] SupportedDisplayModes
		{
			get
			{
				var modes = new System.Collections.Generic.List<DisplayMode>();
				foreach (Format format in new[] { Format.P8, Format.R5G6B5, Format.X8R8G8B8 })
					foreach (Size size in Sizes)
						if (size.Width <= screen.Bounds.Width && size.Height <= screen.Bounds.Height)
							modes.Add(new DisplayMode { Width = size.Width, Height = size.Height, RefreshRate = 60, Format = format });
				return modes.ToArray();
			}
		}
	}

	public struct DeviceCaps
	{
		public bool SupportsHardwareTransformAndLight { get { return false; } }
	}

	public struct RasterCaps
	{
		public bool SupportsFogTable { get { return true; } }
	}

	public struct Caps
	{
		public Version VertexShaderVersion { get { return new Version(0, 0); } }
		public DeviceCaps DeviceCaps { get { return new DeviceCaps(); } }
		public RasterCaps RasterCaps { get { return new RasterCaps(); } }
	}

	public static class Manager
	{
		public static AdapterInformation[] Adapters
		{
			get
			{
				Screen[] screens = Screen.AllScreens;
				var adapters = new AdapterInformation[screens.Length];
				for (int i = 0; i < screens.Length; i++)
					adapters[i] = new AdapterInformation(screens[i], i);
				return adapters;
			}
		}

		/// <summary>
		/// These caps are fixed whatever the adapter: no hardware transform and lighting, table fog
		/// supported and vertex shader version 0.0, unlike Direct3D, which reads them from the
		/// hardware.
		/// </summary>
		public static Caps GetDeviceCaps(int adapter, DeviceType deviceType) { return new Caps(); }
	}

	public class RenderStates
	{
		public bool ZBufferEnable { get; set; }
		public Color Ambient { get; set; }
		public bool FogEnable { get; set; }
		public Color FogColor { get; set; }
		public FogMode FogTableMode { get; set; }
		public float FogStart { get; set; }
		public float FogEnd { get; set; }
	}

	public class Transforms
	{
		public Matrix World { get; set; }
		public Matrix View { get; set; }
		public Matrix Projection { get; set; }
	}

	public struct Viewport
	{
		public int Width, Height;
	}

	public struct Material
	{
		public Color Diffuse;
	}

	public class BaseTexture { }
	public class Texture : BaseTexture { }
	public class Sprite { }

	public class Device
	{
		readonly Control window;
		readonly Screen screen;
		bool notReset;
		internal Bitmap BackBuffer;

		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
		{
			window = renderWindow;
			screen = Screen.AllScreens[adapter];
			Reset(presentationParameters);
			window.Resize += Window_Resize;
		}

		public event CancelEventHandler DeviceResizing;
		public RenderStates RenderState { get; private set; }
		public Transforms Transform { get; private set; }
		public Material Material { get; set; }
		public Viewport Viewport { get { return new Viewport { Width = BackBuffer.Width, Height = BackBuffer.Height }; } }

		bool Minimized
		{
			get { Form form = window.FindForm(); return form != null && form.WindowState == FormWindowState.Minimized; }
		}

		void Window_Resize(object sender, EventArgs e)
		{
			if (Minimized || window.ClientSize == BackBuffer.Size)
				return;
			var args = new CancelEventArgs();
			if (DeviceResizing != null)
				DeviceResizing(this, args);
			if (!args.Cancel)
				BackBuffer = new Bitmap(window.ClientSize.Width, window.ClientSize.Height);
		}

		/// <summary>Sets the device up anew: default render states and a new back buffer.</summary>
		public void Reset(PresentParameters presentationParameters)
		{
			Size size = window.ClientSize;
			if (!presentationParameters.Windowed)
			{
				size = new Size(presentationParameters.BackBufferWidth, presentationParameters.BackBufferHeight);
				Form form = window.FindForm();
				form.FormBorderStyle = FormBorderStyle.None;
				form.MinimumSize = form.MaximumSize = size;
				form.Bounds = new Rectangle(screen.Bounds.Location, size);
			}
			BackBuffer = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
			RenderState = new RenderStates();
			Transform = new Transforms();
			notReset = false;
		}

		/// <summary>Throws DeviceLostException while the window is minimized, then DeviceNotResetException until Reset.</summary>
		public void TestCooperativeLevel()
		{
			if (Minimized)
			{
				notReset = true;
				throw new DeviceLostException();
			}
			if (notReset)
				throw new DeviceNotResetException();
		}

		/// <summary>
		/// Only the colour target is cleared here; the depth and stencil arguments are ignored,
		/// since this stub keeps no depth buffer, unlike Direct3D, which clears the depth buffer
		/// too.
		/// </summary>
		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
		{
			if ((flags & ClearFlags.Target) != 0)
				using (Graphics g = Graphics.FromImage(BackBuffer))
					g.Clear(color);
		}

		/// <summary>
		/// BeginScene, EndScene and SetTexture do nothing in this stub, where Direct3D records and
		/// renders the scene.
		/// </summary>
		public void BeginScene() { }
		public void EndScene() { }
		public void SetTexture(int stage, BaseTexture texture) { }

		public void Present()
		{
			if (Minimized || notReset)
			{
				notReset = true;
				throw new DeviceLostException();
			}
			using (Graphics g = window.CreateGraphics())
				g.DrawImageUnscaled(BackBuffer, 0, 0);
		}

		public void Dispose()
		{
			window.Resize -= Window_Resize;
			BackBuffer.Dispose();
		}
	}

	public class Font
	{
		readonly Device device;
		readonly System.Drawing.Font font;

		public Font(Device device, System.Drawing.Font font)
		{
			this.device = device;
			this.font = font;
		}

		/// <summary>Writes the text into the device's back buffer and returns its height.</summary>
		public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
		{
			using (Graphics g = Graphics.FromImage(device.BackBuffer))
			using (var layout = new StringFormat())
			using (var brush = new SolidBrush(color))
			{
				if ((format & DrawTextFormat.WordBreak) == 0)
					layout.FormatFlags |= StringFormatFlags.NoWrap;
				if ((format & DrawTextFormat.Center) != 0)
					layout.Alignment = StringAlignment.Center;
				g.DrawString(text, font, brush, rect, layout);
				return (int)g.MeasureString(text, font, rect.Width, layout).Height;
			}
		}

		public void Dispose() { }
	}
}
