/*
 * Tests for the WelcomeScreen form that find its child controls by name and check what they show.
 * Windowed tests check a fixed list of three sizes. Full-screen tests build the expected adapter
 * and mode lists from the Direct3D Manager, leaving out P8 modes. StartGame clicks Start and uses
 * a timer tick to record the game window's bounds and close it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
using Xunit;
using YASG;

public class WelcomeScreenTests
{
	/// <summary>
	/// Looks only in the form's direct Controls collection, so a control nested inside a container
	/// would come back null.
	/// </summary>
	static T Get<T>(Form screen, string name) where T : Control { return (T)screen.Controls[name]; }

	/// <summary>
	/// Turns the items into strings so Assert.Equal can compare them with plain string arrays.
	/// </summary>
	static string[] Items(ComboBox list) { return list.Items.Cast<object>().Select(i => i.ToString()).ToArray(); }

	[Fact]
	public void WindowedChoiceOffersThreeSizesWith800x400Chosen()
	{
		using (var screen = new WelcomeScreen())
		{
			Assert.Equal(new[] { "320x240", "400x300", "800x400" }, Items(Get<ComboBox>(screen, "ModesList")));
			Assert.Equal("800x400", Get<ComboBox>(screen, "ModesList").Text);
			Assert.False(Get<ComboBox>(screen, "AdaptersList").Enabled);
			// Each row must be at least as tall as a sample item's rendered text.
			foreach (var list in new[] { Get<ComboBox>(screen, "ModesList"), Get<ComboBox>(screen, "AdaptersList") })
				Assert.True(list.ItemHeight >= TextRenderer.MeasureText("800x400", list.Font).Height, "drop-down rows too low to show their text");
		}
	}

	[Fact]
	public void FullScreenChoiceListsTheAdaptersAnd16And32BitModes()
	{
		using (var screen = new WelcomeScreen())
		{
			var adapters = Get<ComboBox>(screen, "AdaptersList");
			var modes = Get<ComboBox>(screen, "ModesList");
			Get<CheckBox>(screen, "Fullscreen").Checked = true;

			Assert.True(adapters.Enabled);
			Assert.Equal(Manager.Adapters.Select(a => a.Information.Description), Items(adapters));
			// Any format other than R5G6B5 is labelled 32 bit, so a 1024x768 R5G6B5 mode at 60 Hz
			// reads "1024x768 @16 бит 60 Гц".
			var expected = Manager.Adapters[0].SupportedDisplayModes.Where(m => m.Format != Format.P8)
				.Select(m => string.Format("{0}x{1} @{2} бит {3} Гц", m.Width, m.Height, m.Format == Format.R5G6B5 ? 16 : 32, m.RefreshRate));
			Assert.Equal(expected, Items(modes));
			// The expected default selection is count/5+1, so with 12 modes the index is 3.
			Assert.Equal(modes.Items.Count / 5 + 1, modes.SelectedIndex);

			// The list is emptied so that the count check shows the handler filled it again.
			// Setting an index that is already selected raises no change event, so with a single
			// adapter the handler is called directly by reflection.
			modes.Items.Clear();
			adapters.SelectedIndex = adapters.Items.Count - 1;
			if (adapters.Items.Count == 1)
				screen.GetType().GetMethod("AdaptersList_SelectedIndexChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(screen, new object[] { adapters, EventArgs.Empty });
			Assert.Equal(Manager.Adapters.Last().SupportedDisplayModes.Count(m => m.Format != Format.P8), modes.Items.Count);

			Get<CheckBox>(screen, "Fullscreen").Checked = false;
			Assert.False(adapters.Enabled);
			Assert.Equal(new[] { "320x240", "400x300", "800x400" }, Items(modes));
		}
	}

	/// <summary>Clicks Start and, from inside the game loop, reads the game window and closes it.</summary>
	static Rectangle StartGame(WelcomeScreen screen, out bool dialogShown)
	{
		Rectangle bounds = Rectangle.Empty;
		bool shown = true;
		var timer = new Timer { Interval = 300 };
		timer.Tick += delegate
		{
			timer.Stop();
			Form game = Application.OpenForms["MainWindow"];
			bounds = game.Bounds;
			// Records whether the welcome screen was still visible while the game window was open.
			shown = screen.Visible;
			game.Close();
		};
		screen.Show();
		timer.Start();
		Get<Button>(screen, "GoSopwith").PerformClick();
		// The local is copied to the out parameter only after the click, because the tick is what
		// sets it.
		dialogShown = shown;
		return bounds;
	}

	[Fact]
	public void StartOpensTheGameWindowAtTheChosenSizeAndClosingItEndsTheDialog()
	{
		var screen = new WelcomeScreen();
		// Index 1 in the windowed list is 400x300.
		Get<ComboBox>(screen, "ModesList").SelectedIndex = 1;
		bool dialogShown;
		Rectangle bounds = StartGame(screen, out dialogShown);
		Assert.Equal(new Size(400, 300), bounds.Size);
		Assert.False(dialogShown);
		Assert.True(screen.IsDisposed);
	}

	[Fact]
	public void StartInFullScreenCoversTheScreenInTheChosenMode()
	{
		var screen = new WelcomeScreen();
		Get<CheckBox>(screen, "Fullscreen").Checked = true;
		// Picks the mode at the form's default index among adapter 0's non-P8 modes, which is the
		// same list the form shows.
		var mode = Manager.Adapters[0].SupportedDisplayModes.Where(m => m.Format != Format.P8).ElementAt(Get<ComboBox>(screen, "ModesList").SelectedIndex);
		bool dialogShown;
		Rectangle bounds = StartGame(screen, out dialogShown);
		Assert.Equal(new Rectangle(Screen.PrimaryScreen.Bounds.Location, new Size(mode.Width, mode.Height)), bounds);
		Assert.True(screen.IsDisposed);
	}
}
