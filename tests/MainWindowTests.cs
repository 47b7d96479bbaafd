/*
 * Drives the real MainWindow from inside its own message loop. Play queues steps on a Windows
 * Forms timer that ticks every 200 ms and closes the window after the last step or the first
 * failure. Play relies on the MainWindow constructor returning only after the window has closed,
 * then rethrows any failure. Keys are sent as real presses through xdotool, and the plane, device
 * and map are reached through private fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Xunit;
using YASG;
using YASG.Abstract;
using YASG.Objects;

/// <summary>The game window itself, played from inside its own loop.</summary>
public class MainWindowTests
{
	/// <summary>
	/// Opens the game window and, from inside its loop, runs one step every 200 ms; closes the window
	/// after the last step. Returns whether a step ended the game before that.
	/// </summary>
	static bool Play(PresentParameters parameters, params Action<MainWindow>[] steps)
	{
		Config.GamePaused = false;
		// An exception thrown in Tick would surface inside the window's loop, so it is kept here
		// and rethrown after the loop, with ExceptionDispatchInfo keeping its stack trace.
		Exception failure = null;
		var timer = new Timer { Interval = 200 };
		int next = 0;
		timer.Tick += delegate
		{
			var window = (MainWindow)Application.OpenForms["MainWindow"];
			try
			{
				if (next < steps.Length)
				{
					steps[next++](window);
					return;
				}
			}
			catch (Exception e) { failure = e; }
			timer.Stop();
			window.Close();
		};
		timer.Start();
		if (parameters.Windowed)
			new MainWindow(parameters, 0, new Size(400, 300));
		else
			new MainWindow(parameters, 0);
		// The timer is still running only if the window closed before every step had run, for
		// example after Esc.
		bool endedByStep = timer.Enabled;
		timer.Dispose();
		if (failure != null)
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
		return endedByStep;
	}

	static bool Play(params Action<MainWindow>[] steps) { return Play(Config.DefaultParams(), steps); }

	/// <summary>Presses a key on the X keyboard, as a player does, with the window active.</summary>
	static void Key(Form window, string key)
	{
		window.Activate();
		// WaitForExit lets the key arrive before the step ends, so the next tick sees its effect.
		System.Diagnostics.Process.Start("xdotool", "key " + key).WaitForExit();
	}

	static Sopwith Plane(MainWindow window) { return (Sopwith)GameTests.Private(window, "_Sopwith"); }
	static Device Device3D(MainWindow window) { return (Device)GameTests.Private(window, "Device3D"); }
	static TargetObject FirstTarget(MainWindow window) { return ((TargetObject[])GameTests.Private(GameTests.Private(window, "_Battlefield"), "TargetObjects"))[0]; }

	[Fact]
	public void PPausesAndResumesAndNothingMovesMeanwhile()
	{
		float z = 0;
		// The plane's Z is recorded while paused, must stay the same one tick later, and must have
		// decreased after the game resumes.
		Play(w => w.Activate(), w => Key(w, "p"),
			w => { Assert.True(Config.GamePaused); z = Plane(w).Location.Z; },
			w => { Assert.Equal(z, Plane(w).Location.Z); Key(w, "p"); },
			w => { Assert.False(Config.GamePaused); Assert.True(Plane(w).Location.Z < z); });
	}

	[Fact]
	public void LosingFocusPauses()
	{
		var other = new Form();
		Play(w => { w.Activate(); },
			w => { Assert.False(Config.GamePaused); other.Show(); other.Activate(); },
			w => { Assert.True(Config.GamePaused); other.Close(); });
	}

	[Fact]
	public void RRestartsThePlaneAndTheMapAfterGameOver()
	{
		Play(w => w.Activate(), w =>
			{
				// The plane is put below the ground, with a score and a dead target, so the
				// restart must reset all three.
				Plane(w).Location = new Microsoft.DirectX.Vector3(0, -1, 0);
				Plane(w).AddScore(100);
				FirstTarget(w).HP = 0;
			},
			w => { Assert.Equal(-1, Plane(w).HP); Key(w, "r"); },
			w =>
			{
				Assert.Equal(100, Plane(w).HP);
				Assert.Contains("Очки: 0", Plane(w).ToString());
				Assert.Equal(50, FirstTarget(w).HP);
			});
	}

	[Fact]
	public void EscEndsTheGame()
	{
		Assert.True(Play(w => w.Activate(), w => Key(w, "Escape")));
	}

	[Fact]
	public void LostDeviceSkipsFramesUntilItIsResetWithItsFogAndZBufferStates()
	{
		RenderStates before = null;
		// Minimizing loses the device; once restored, it must have been reset with new render
		// states, and those states must have fog and the Z buffer enabled again, since a new
		// RenderStates starts with both off.
		Play(w => { before = Device3D(w).RenderState; w.WindowState = FormWindowState.Minimized; },
			w => Assert.Throws<DeviceLostException>(() => Device3D(w).TestCooperativeLevel()),
			w => w.WindowState = FormWindowState.Normal,
			w =>
			{
				Device3D(w).TestCooperativeLevel();
				Assert.NotSame(before, Device3D(w).RenderState);
				Assert.True(Device3D(w).RenderState.FogEnable);
				Assert.True(Device3D(w).RenderState.ZBufferEnable);
			});
	}

	[Fact]
	public void FullScreenDeviceRefusesResizing()
	{
		PresentParameters parameters = Config.DefaultParams();
		parameters.Windowed = false;
		parameters.BackBufferWidth = 640;
		parameters.BackBufferHeight = 480;
		// In full screen the form's size limits are cleared before resizing, so the client size
		// changes, while the viewport stays at 640 because the resize is cancelled through
		// DeviceResizing.
		Play(parameters, w => { w.MinimumSize = w.MaximumSize = Size.Empty; w.ClientSize = new Size(300, 200); },
			w =>
			{
				Assert.Equal(new Size(300, 200), w.ClientSize);
				Assert.Equal(640, Device3D(w).Viewport.Width);
			});
	}

	[Fact]
	public void FogFollowsThePlanesAltitude()
	{
		// The fog must start at the plane's height and end 100 units above it, within one decimal
		// place.
		Play(w => Plane(w).Location = new Microsoft.DirectX.Vector3(0, 20, -50),
			w =>
			{
				Assert.True(Device3D(w).RenderState.FogEnable);
				Assert.Equal(Plane(w).Location.Y, Device3D(w).RenderState.FogStart, 1);
				Assert.Equal(Plane(w).Location.Y + 100, Device3D(w).RenderState.FogEnd, 1);
			});
	}
}
