/*
 * Hosts the game in a Windows Forms window. Construction stores the presentation parameters and
 * adapter number, then calls InitGFX, which shows the window, builds the plane and battlefield,
 * creates the Direct3D device, loads models and the status font, acquires the mouse and runs the
 * game loop until the form is destroyed, so the constructor does not return while the game runs.
 * Each pass renders a frame and then, unless paused or game over, turns relative mouse movement
 * and buttons into steering, shooting and bombing. Key and focus events change the shared
 * Config.GamePaused flag or reset the game.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using YASG.Objects;

namespace YASG
{
	public class MainWindow : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private PresentParameters _PresentParameters;

		//Direct3D
		private Microsoft.DirectX.Direct3D.Device Device3D = null; 
		/// <summary>
		/// Adapter index, used both for reading caps and for creating the device.
		/// </summary>
		private int Device3DNumber;
		/// <summary>
		/// Set from the caps in InitD3D; it gates the fog states in SetDXProperties and the
		/// per-frame fog range in Render.
		/// </summary>
		private bool DeviceSupportsFog;
		//DirectInput
		private Microsoft.DirectX.DirectInput.Device DeviceMouse = null;
		//Fonts
		private Microsoft.DirectX.Direct3D.Font StatusFont;

		//Game
		private Sopwith _Sopwith;
		private Battlefield _Battlefield;

		public MainWindow(PresentParameters PresentParams, int DeviceNumber)
		{
			InitializeComponent();
			InitMainWindow(PresentParams, DeviceNumber);
		}

		/// <summary>
		/// The size is applied before InitMainWindow because that call enters the game loop and
		/// only returns once the window is gone.
		/// </summary>
		public MainWindow(PresentParameters PresentParams, int DeviceNumber, Size WindowDimensions)
		{
			InitializeComponent();
			this.Width = WindowDimensions.Width;
			this.Height = WindowDimensions.Height;
			InitMainWindow(PresentParams, DeviceNumber);
		}

		public void InitMainWindow(PresentParameters PresentParams, int DeviceNumber)
		{
			// The window keeps the size it was given; AutoScale would scale it by the font on Show.
			this.AutoScale = false;
			SetHandlers();

			_PresentParameters = PresentParams;
			Device3DNumber = DeviceNumber;

			_PresentParameters = PresentParams;

			InitGFX();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The font is created from the 3D device, so it is released first; the mouse is
			// unacquired before disposal.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(StatusFont != null)
					StatusFont.Dispose();
				if(DeviceMouse != null)
				{
					DeviceMouse.Unacquire();
					DeviceMouse.Dispose();
				}
				if(Device3D != null)
					Device3D.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainWindow));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(722, 384);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "YASG - Ещё один Сопвич";
		}
		#region Main
		private void SetHandlers()
		{
			KeyPress +=new KeyPressEventHandler(MainWindow_KeyPress);
			LostFocus +=new EventHandler(MainWindow_LostFocus);
		}
		

		#region DirectD

		/// <summary>
		/// Returns false on any DirectXException, and InitGFX then skips the mouse and the loop.
		/// The device type is always Hardware; only vertex processing varies, becoming hardware
		/// only when the vertex shader version is at least 1.1 and hardware transform and lighting
		/// are present, so a 2.0 card without T&amp;L keeps software processing.
		/// </summary>
		private bool InitD3D()
		{
			try
			{        
				//Find the hardware caps.
				Caps DevCaps = Microsoft.DirectX.Direct3D.Manager.GetDeviceCaps(Device3DNumber, Microsoft.DirectX.Direct3D.DeviceType.Hardware);
				
				CreateFlags Flags = CreateFlags.SoftwareVertexProcessing;
				Microsoft.DirectX.Direct3D.DeviceType devType = Microsoft.DirectX.Direct3D.DeviceType.Hardware;


				//Use hardware vertex processing if available.
				if(DevCaps.VertexShaderVersion >= new Version(1,1))
				{
					if(DevCaps.DeviceCaps.SupportsHardwareTransformAndLight)
					{
						Flags = CreateFlags.HardwareVertexProcessing;
					}
				}

				//Check if the device supports fog.
				DeviceSupportsFog = DevCaps.RasterCaps.SupportsFogTable;
				Device3D = new Microsoft.DirectX.Direct3D.Device(Device3DNumber, devType, this, Flags, _PresentParameters);
				// Render states are set here and again after a device Reset, because a reset drops
				// them.
				SetDXProperties();

				// Needs both the new device and the objects made by InitObjects, which InitGFX
				// runs first.
				Init3DData();
				//Keep the full-screen device from being resized.
				Device3D.DeviceResizing +=new System.ComponentModel.CancelEventHandler(Device3D_DeviceResizing);
			}

			catch(Microsoft.DirectX.DirectXException)
			{
				return false;
			}

			return true;

		}

		private void SetDXProperties()
		{
			Device3D.RenderState.ZBufferEnable = true;
			Device3D.RenderState.Ambient = System.Drawing.Color.White;

			if (DeviceSupportsFog)
			{

				Device3D.RenderState.FogEnable = true;
				Device3D.RenderState.FogColor = System.Drawing.Color.LightBlue;
				Device3D.RenderState.FogTableMode = FogMode.Linear;
			}
		}



		private void InitObjects()
		{
			_Sopwith = new Sopwith();
			_Battlefield = new Battlefield();
			// The battlefield receives the plane by reference, so both share the same Sopwith
			// instance.
			_Battlefield.SetSopwith(ref _Sopwith);
		}

		private void InitMouse()
		{
			DeviceMouse = new Microsoft.DirectX.DirectInput.Device(SystemGuid.Mouse);
			// Relative mode makes X, Y and Z report movement since the last read rather than a
			// position.
			DeviceMouse.Properties.AxisModeAbsolute = false;
			// Background and non-exclusive: the mouse can be read without focus and stays usable
			// by other programs.
			DeviceMouse.SetCooperativeLevel(this, CooperativeLevelFlags.Background | CooperativeLevelFlags.NonExclusive);
			DeviceMouse.Acquire();
		}

		private void Init3DData()
		{
			_Sopwith.LoadModels(ref Device3D);
			_Battlefield.LoadModels(ref Device3D);
			StatusFont = new Microsoft.DirectX.Direct3D.Font(Device3D, new System.Drawing.Font("Tahoma", 9, System.Drawing.FontStyle.Bold));

		}
		#endregion
		#region GFX
		private void InitGFX()
		{
			this.Show();
			System.Windows.Forms.Cursor.Hide();
			InitObjects();	//Initialise all objects, models, surfaces and whatnot
			if(InitD3D())	//Initialises all DirectD stuff.
			{
				InitMouse();
				// Created turns false once Close destroys the form, which ends the loop.
				while(this.Created)
				{
					Render();
					// HP of -1 is the state Render reports as game over.
					if(!Config.GamePaused && _Sopwith.HP > -1)
					{
						MouseState MouseInfo = DeviceMouse.CurrentMouseState;

						// Index 0 is the left button and index 1 the right; any nonzero byte
						// counts as pressed.
						byte[] Buttons = MouseInfo.GetMouseButtons();
						//left 
						if(Buttons[0] != 0x00)
							_Sopwith.Shoot();

						if(Buttons[1] != 0x00)
							_Sopwith.Bomb();

						_Sopwith.Turn(MouseInfo.X, MouseInfo.Y, MouseInfo.Z);
						// Pulls the hidden cursor back so it does not leave the window while
						// steering.
						System.Windows.Forms.Cursor.Position = this.PointToScreen(new Point(Width/2, Height/2));
					}
					else
					{
						//Paused or game over: keep polling the mouse but ignore it.
						MouseState MouseInfo = DeviceMouse.CurrentMouseState;
					}
					// Lets the key, focus and close events run between frames.
					Application.DoEvents();
				}
			}

		}


		/// <summary>
		/// Windowed rendering uses the viewport; full screen uses the back buffer size.
		/// </summary>
		int RenderWidth
		{
			get
			{
				if (_PresentParameters.Windowed)
				{
					return Device3D.Viewport.Width;
				}
				return _PresentParameters.BackBufferWidth;
			}
		}

		int RenderHeight
		{
			get
			{
				if (_PresentParameters.Windowed)
				{
					return Device3D.Viewport.Height;
				}
				return _PresentParameters.BackBufferHeight;
			}
		}

		float AspectRatio
		{
			get
			{
				// For example an 800 by 600 target gives 1.333.
				return (float)RenderWidth / RenderHeight;
			}
		}


		void SetupCameraMatrices()
		{

			// The camera looks from CameraPosition at the plane, with the plane's top vector as
			// up.
			Device3D.Transform.View = Matrix.LookAtLH(_Sopwith.CameraPosition, _Sopwith.Location, _Sopwith.TopVector);

			// The far plane sits 150 units above the plane's height: at Y = 50, clipping happens
			// at 200, beyond the fog end of 150.
			Device3D.Transform.Projection = Matrix.PerspectiveFovLH(Geometry.DegreeToRadian(45.0f),
				this.AspectRatio, 4f, _Sopwith.Location.Y + 150f);
		}

		public void Render()
		{
		    if (Device3D == null) 
			{
				return;
		    }
		    
		    try 
			{
				string StatusInfo = null;
				Device3D.Clear(ClearFlags.ZBuffer | ClearFlags.Target, Color.LightBlue, 1.0f, 0);
				if (DeviceSupportsFog) 
				{
					// Fog follows altitude: at Y = 30 it runs linearly from 30 to 130.
					Device3D.RenderState.FogStart = _Sopwith.Location.Y;
					Device3D.RenderState.FogEnd = _Sopwith.Location.Y + 100f;
				}
				Device3D.BeginScene();

				SetupCameraMatrices();
				_Battlefield.Render(ref Device3D);
				
				if(_Sopwith.HP == -1)
					StatusInfo = "GAME OVER\nНажмите R, чтобы начать сначала";
				// Checked after game over, so the pause text wins when both apply.
				if(Config.GamePaused)
					StatusInfo = "GAME PAUSED\nНажмите P, чтобы продолжить игру";


				if(StatusInfo != null)
					StatusFont.DrawText(null, StatusInfo, new Rectangle( 0, RenderHeight/2 - 20 , RenderWidth, RenderHeight),
						DrawTextFormat.Center | DrawTextFormat.WordBreak, Color.Crimson);


				// The plane's status text is drawn in the top-left corner every frame.
				StatusFont.DrawText(null, _Sopwith.ToString(), new Rectangle( 0, 0, RenderWidth, RenderHeight),
					DrawTextFormat.WordBreak, Color.OrangeRed);


				Device3D.EndScene();
              
				Device3D.Present();


		    } catch (Microsoft.DirectX.Direct3D.DeviceLostException) 
			{
				try 
				{
					// If the device is still lost this throws DeviceLostException again and the
					// frame is skipped; once it can be reset, DeviceNotResetException leads to
					// Reset and restoring the render states.
					Device3D.TestCooperativeLevel();
				} 
				catch (DeviceNotResetException) 
				{        
					Device3D.Reset(_PresentParameters);
					SetDXProperties();
				}

				catch (Microsoft.DirectX.Direct3D.DeviceLostException) 
				{
				}  
		   }
		}
		#endregion
		#endregion

		#region UI Events
		private void MainWindow_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{

			// Closing the window ends the game loop and so the program; Application.Exit here,
			// inside the loop's DoEvents, lets Mono's message loop swallow the quit.
			if(e.KeyChar == 27)
				Close();

			// Only lowercase r and p are handled, so with Caps Lock on the keys do nothing.
			if(e.KeyChar == 'r')
			{
				_Sopwith.Reset();
				_Battlefield.Reset();
			};			

			if(e.KeyChar == 'p')
			{
				Config.GamePaused = (Config.GamePaused == false) ? true : false;
			}
		}

		private void Device3D_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// In windowed mode resizing goes ahead; in full screen it is cancelled.
			if (!_PresentParameters.Windowed)
				e.Cancel = true;
		}



		#endregion
		private void MainWindow_LostFocus(object sender, System.EventArgs e)
		{
			// Losing focus pauses the game; only P resumes it.
			Config.GamePaused = true;
		}
	}
}
