using System;
using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;
using YASG;
using YASG.Abstract;
using YASG.Objects;

/// <summary>The plane and the map, joined as MainWindow joins them, on the stand-in device.</summary>
public class GameTests : IDisposable
{
	readonly Form window = new Form();
	Device device;
	Sopwith plane = new Sopwith();
	readonly Battlefield field = new Battlefield();

	public GameTests()
	{
		// GamePaused is static and the window tests set it too, so each fixture clears it before
		// any frame is drawn.
		Config.GamePaused = false;
		device = new Device(0, DeviceType.Hardware, window, CreateFlags.SoftwareVertexProcessing, Config.DefaultParams());
		field.SetSopwith(ref plane);
		plane.LoadModels(ref device);
		field.LoadModels(ref device);
	}

	public void Dispose() { window.Dispose(); }

	/// <summary>
	/// Reads a non-public instance field by name; GetField gives null for an unknown name, so a
	/// renamed field fails here with a NullReferenceException.
	/// </summary>
	internal static object Private(object owner, string name)
	{
		return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	TargetObject[] Targets { get { return (TargetObject[])Private(field, "TargetObjects"); } }
	ArrayList Bombs { get { return (ArrayList)Private(field, "Bombs"); } }
	/// <summary>
	/// Takes the digits after the score label in the status text; with no match the group is empty
	/// and int.Parse throws.
	/// </summary>
	int Score { get { return int.Parse(Regex.Match(plane.ToString(), @"Очки: (\d+)").Groups[1].Value); } }
	bool Airborne { get { return plane.ToString().Contains("В воздухе"); } }

	/// <summary>One frame that the game times as the given milliseconds long.</summary>
	void Frame(int ms)
	{
		// The render itself also takes time, so a frame counts slightly longer than ms, which the
		// movement and sinking tests allow for.
		Config.LastTimeMoved = DateTime.Now.AddMilliseconds(-ms);
		field.Render(ref device);
	}

	void TakeOff()
	{
		// Capped at 1000 frames of 50 ms, or 50 s of game time, so a plane that never takes off
		// still ends the loop.
		for (int frame = 0; frame < 1000 && !Airborne; frame++)
			Frame(50);
	}

	[Fact]
	public void MapGivesTheTargetsAndTheModelsGiveTheirBoxes()
	{
		Assert.Equal(5, Targets.Length);
		Assert.Equal(new Vector3(-20, 1, -150), Targets[0].Location);
		Assert.Equal(Math.PI / 4, Targets[0].AngleY, 5);
		Assert.Equal(50, Targets[0].HP);
		Assert.Equal(new Vector3(4, 2, 6), Targets[0].BoundingBox.Dimensions);
		Assert.Equal(new Vector3(6, 10, 6), Targets[4].BoundingBox.Dimensions);
		Assert.Equal(new Vector3(6, 2, 5), plane.BoundingBox.Dimensions);
		plane.Bomb();
		Assert.Equal(new Vector3(0.5f, 0.5f, 1), ((Bomb)Bombs[0]).BoundingBox.Dimensions);
	}

	[Fact]
	public void PlaneSpeedsUpOnTheGroundThenClimbsAndIsAirborneAbove7()
	{
		// On the ground the plane keeps Y 1 while it gathers speed, one 50 ms frame at a time.
		while (plane.Speed < Config.MinSpeed)
		{
			Assert.Equal(1, plane.Location.Y);
			Frame(50);
		}
		Assert.False(Airborne);
		TakeOff();
		Assert.True(Airborne);
		Assert.True(plane.Location.Y > 7);
		Assert.Equal(Config.MinSpeed, plane.Speed);
		Assert.True(plane.Location.Z < -30);
	}

	[Fact]
	public void MouseTurnsTheAirbornePlaneAndTheWheelChangesSpeedWithinItsRange()
	{
		// Before takeoff the mouse and wheel must change neither angle nor speed.
		plane.Turn(10, -10, 120);
		Assert.Equal(0, plane.AngleY);
		Assert.Equal(0, plane.Speed);

		TakeOff();
		plane.Turn(10, -10, 120);
		Assert.Equal(0.1f, plane.AngleY, 5);
		Assert.Equal(0.1f, plane.AngleX, 5);
		Assert.Equal(26, plane.Speed, 3);
		// An overshooting wheel turn of 2000 and a turn back of 240 must leave the speed at 26
		// again.
		plane.Turn(0, 0, 2000);
		plane.Turn(0, 0, -240);
		Assert.Equal(26, plane.Speed, 3);

		Vector3 start = plane.Location;
		Vector3 forward = plane.ForwardVector;
		Frame(100);
		Vector3 moved = plane.Location - start;
		// At speed 26 a 100 ms frame should carry the plane 26 × 0.1 = 2.6 units along the forward
		// vector taken before the frame.
		forward.Multiply(2.6f);
		Assert.InRange((moved - forward).Length(), 0, 0.26f); // the frame's own run time counts too: 10 ms at speed 26

		Vector3 toCamera = plane.CameraPosition - plane.Location;
		// The camera sits √250 ≈ 15.81 units away, and a dot product with the forward vector below
		// -14.9 puts it behind the plane.
		Assert.Equal(Math.Sqrt(250), toCamera.Length(), 3);
		Assert.True(toCamera.X * plane.ForwardVector.X + toCamera.Y * plane.ForwardVector.Y + toCamera.Z * plane.ForwardVector.Z < -14.9);
	}

	[Fact]
	public void GunHitsOnlyTheNearestTargetOnItsLineAtItsRateFromAlternateSides()
	{
		plane.Location = new Vector3(-15, 5, -40);
		// Target 4 is put further down -Z on the gun's line than target 2, so only the nearer
		// target 2 should lose HP.
		Targets[4].Location = new Vector3(-15, 5, -120);
		plane.Shoot();
		float firstSide = plane.GunLocation.X;
		// This second shot comes within the gun's interval, so it fires nothing and the side stays
		// the same.
		plane.Shoot();
		Assert.Equal(firstSide, plane.GunLocation.X);
		Frame(0);
		Assert.Equal(20, Targets[2].HP);
		Assert.Equal(30, Targets[4].HP);

		for (int shot = 0; shot < 2; shot++)
		{
			// Sleeping 110 ms passes the gun's interval, so each shot fires, from the other side.
			Thread.Sleep(110);
			plane.Shoot();
			Assert.NotEqual(firstSide, plane.GunLocation.X);
			firstSide = plane.GunLocation.X;
			Frame(0);
		}
		Assert.Equal(0, Targets[2].HP);
		Assert.Equal(30, Targets[4].HP);
		// Destroying target 2 scores 50, and the extra frame adds nothing, so a destroyed target
		// scores only once.
		Assert.Equal(50, Score);
		Frame(0);
		Assert.Equal(50, Score);
	}

	[Fact]
	public void BombFallsOncePerDelayAndDamagesTheTargetOrThePlaneItMeets()
	{
		TakeOff();
		plane.Location = new Vector3(0, 30, 0);
		plane.Bomb();
		// Within the bomb delay this second call drops nothing, leaving one bomb 3 units below the
		// plane.
		plane.Bomb();
		Assert.Equal(1, Bombs.Count);
		var bomb = (Bomb)Bombs[0];
		Assert.Equal(new Vector3(0, 27, 0), bomb.Location);
		Frame(100);
		Frame(100);
		Assert.True(bomb.Location.Y < 27);
		Assert.True(bomb.Location.Z < -3);
		// Putting the plane onto the bomb costs it 50 HP and removes the bomb.
		plane.Location = bomb.Location + new Vector3(0, 0.5f, 0);
		Frame(0);
		Assert.Equal(50, plane.HP);
		Assert.Equal(0, Bombs.Count);

		plane.Location = new Vector3(-20, 5, -150);
		// Moving NextTimeBomb into the past skips the bomb delay.
		plane.GetType().GetField("NextTimeBomb", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(plane, DateTime.Now.AddMilliseconds(-1));
		plane.Bomb();
		Frame(0);
		Assert.Equal(0, Targets[0].HP);
		Assert.Equal(0, Bombs.Count);
	}

	[Fact]
	public void TargetFiresAtThePlaneWithin50UnitsAndItsShotLandsAfterTheDisplayTime()
	{
		plane.Location = new Vector3(-20, 5, -210);
		// At Z -210 the plane is about 60 units from target 0 at Z -150, out of range; at -175 it
		// is about 25 units away, in range.
		DateTime end = DateTime.Now.AddMilliseconds(600);
		while (DateTime.Now < end) { Frame(0); Thread.Sleep(10); }
		Assert.Equal(100, plane.HP);

		plane.Location = new Vector3(-20, 5, -175);
		// The shot should land after 1000 / GunSpeed ms plus GunDelay and GunDisplayTime; HP is
		// checked 30 ms before that and must drop by 1 to 5 within 400 ms after.
		DateTime firstShot = DateTime.Now.AddMilliseconds(1000 / Config.GunSpeed + Config.GunDelay + Config.GunDisplayTime);
		while (DateTime.Now < firstShot.AddMilliseconds(-30)) { Frame(0); Thread.Sleep(10); }
		Assert.Equal(100, plane.HP);
		end = DateTime.Now.AddMilliseconds(400);
		while (DateTime.Now < end) { Frame(0); Thread.Sleep(10); }
		Assert.InRange(plane.HP, 95, 99);
	}

	[Fact]
	public void RammingATargetDestroysItCostsItsCollisionDamageAndScores()
	{
		// Placed 3 units aside and 1.5 above target 0, the boxes overlap; the second frame checks
		// that the collision damage is charged only once.
		plane.Location = Targets[0].Location + new Vector3(3, 1.5f, 0);
		Frame(0);
		Assert.Equal(0, Targets[0].HP);
		Assert.Equal(70, plane.HP);
		Assert.Equal(100, Score);
		Frame(0);
		Assert.Equal(70, plane.HP);
	}

	[Fact]
	public void DeadTargetSinksIntoTheGroundAndIsGone()
	{
		// From Y 1 the dead target must sink by 2 to 2.2 units in one frame, and ten more frames
		// end at HP -1, marking it gone.
		Targets[0].HP = 0;
		Frame(100);
		Assert.InRange(Targets[0].Location.Y, -1.2f, -1); // 100 ms and the frame's own run time
		Assert.Equal(0, Targets[0].HP);
		for (int frame = 0; frame < 10; frame++)
			Frame(100);
		Assert.Equal(-1, Targets[0].HP);
	}

	[Fact]
	public void PlaneThatTouchesTheGroundOrLosesItsHPFallsAndTheGameIsOver()
	{
		TakeOff();
		// At Y 0.9 the plane's box reaches below the ground, which sets HP to 0 at once.
		plane.Location = new Vector3(0, 0.9f, -100);
		Frame(10);
		Assert.Equal(0, plane.HP);

		plane.Reset();
		TakeOff();
		plane.HP = 0;
		for (int frame = 0; frame < 200 && plane.HP == 0; frame++)
			Frame(50);
		Assert.Equal(-1, plane.HP);
		Assert.True(plane.Location.Y < 0);
		Assert.True(plane.AngleX < 0);
		float pitch = plane.AngleX;
		Vector3 where = plane.Location;
		// After game over, neither mouse turns nor frames may move the fallen plane.
		plane.Turn(50, 50, 120);
		Frame(50);
		Assert.Equal(pitch, plane.AngleX);
		Assert.Equal(where, plane.Location);
	}

	[Fact]
	public void StatusTextShowsFpsPositionAnglesSpeedStateHPAndScore()
	{
		string status = plane.ToString();
		// The status lines come in a fixed order: FPS, coordinates, angles, speed, flight state,
		// HP and score, all starting from zero values.
		Assert.Matches(@"^[\d.,]+ FPS\nКоординаты:\nX: 0 Y: 1 Z: 0\nУглы\nX: 0 Y: 0 Z: 0\nСкорость: 0\nВзлетаем\nХелса: 100\nОчки: 0$", status);
		TakeOff();
		Assert.Contains("В воздухе", plane.ToString());
	}

	[Fact]
	public void BoxCollidesOnlyWhenACornerIsInsideAndItsRayTestLooksAhead()
	{
		// The first vector is the largest corner. At Y 1 the lowest corner sits exactly at 0 and
		// is not underground; at Y 0.9, or tilted by 0.5 rad, a corner goes below 0.
		var box = new BoundingBox(new Vector3(1, 1, 1), new Vector3(-1, -1, -1));
		Matrix at1 = Matrix.Translation(new Vector3(0, 1, 0));
		Assert.False(box.IsUnderground(at1));
		Assert.True(box.IsUnderground(Matrix.Translation(new Vector3(0, 0.9f, 0))));
		Assert.True(box.IsUnderground(Matrix.RotationX(0.5f) * at1));

		Vector3 near = new Vector3(0, 1, 0), touching = new Vector3(1.5f, 2.5f, 0.5f), apart = new Vector3(2.5f, 1, 0);
		// The box moved to (1.5, 2.5, 0.5) spans X 0.5..2.5 and Y 1.5..3.5, so its corner (0.5,
		// 1.5, -0.5) lies inside the first box's X -1..1, Y 0..2 and Z -1..1; moved to X 2.5 it
		// starts at X 1.5 and misses.
		Assert.True(box.Intersects(near, touching, at1, Matrix.Translation(touching), box));
		Assert.False(box.Intersects(near, apart, at1, Matrix.Translation(apart), box));

		// A ray from Z 10 hits going along -Z but not along +Z, and at X 1.2 it passes beyond the
		// box's half-width of 1.
		Assert.True(box.RayIntersects(near, at1, new Vector3(0, 1, 10), new Vector3(0, 0, -1)));
		Assert.False(box.RayIntersects(near, at1, new Vector3(0, 1, 10), new Vector3(0, 0, 1)));
		Assert.False(box.RayIntersects(near, at1, new Vector3(1.2f, 1, 10), new Vector3(0, 0, -1)));

		var fromZeroToTwo = new BoundingBox(new Vector3(2, 2, 2), new Vector3(0, 0, 0));
		Vector3 origin = new Vector3(0, 0, 0);
		// The box spans 0..2 on each axis, so its lowest corner is at ground level, and a ray at X
		// -0.3 misses while one at 0.3 hits.
		Assert.False(fromZeroToTwo.IsUnderground(Matrix.Translation(origin)));
		Assert.False(fromZeroToTwo.RayIntersects(origin, Matrix.Translation(origin), new Vector3(-0.3f, 1, 10), new Vector3(0, 0, -1)));
		Assert.True(fromZeroToTwo.RayIntersects(origin, Matrix.Translation(origin), new Vector3(0.3f, 1, 10), new Vector3(0, 0, -1)));
	}
}
