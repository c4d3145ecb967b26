/*
 * Checks driving input, passengers and the HUD within a test scene. GameInput turns touch
 * positions and device tilt into the static CarAcceleration and CarTilt. A tap on the car sounds
 * the horn and changes its paint, and a double tap or a shake fires the Rocket only while its
 * Powerup has powerupAccrued set. The passenger tests send OnTriggerEnter, OnTriggerExit and
 * collision messages straight to the cargo trigger and the Immigrant, then check the death rules,
 * the cargo physics and the highFlier preference. The HUD tests put a GameGUIController together
 * under inactive objects and check the caught count, the floating +1 or -1 effect and the menus as
 * they slide.
 */
using UnityEngine;
using Xunit;

public class DrivingTests : SceneTest
{
	/// <summary>
	/// Platform and screen size are set before GameInput is added, so whatever it reads when it
	/// starts already sees them; sixty frames run before the input is handed back.
	/// </summary>
	static GameInput StartInput(RuntimePlatform platform, int width, int height)
	{
		Controller();
		Engine.SetPlatform(platform);
		Engine.SetScreen(width, height);
		GameInput input = Add<GameInput>("GameInput");
		input.doubleTapTime = 0.3f;
		Frames(60);
		return input;
	}

	/// <summary>
	/// Builds a car with a rigidbody, a mesh, a horn and two paint materials, seen by a side camera
	/// at x = 10, and gives it a child rocket whose Powerup pushes the car's rigidbody.
	/// </summary>
	static Powerup Car()
	{
		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		car.AddComponent<Renderer>();
		// Two opposite corners of a 2 m box are all that its bounds need.
		car.AddComponent<MeshFilter>().mesh = new Mesh();
		car.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-1, -1, -1), new Vector3(1, 1, 1) };
		SideCamera(new Vector3(10, 0, 0));
		CarUtil util = car.AddComponent<CarUtil>();
		util.horn = car.AddComponent<AudioSource>();
		util.carMaterials = new[] { new Material(), new Material() };
		GameObject rocket = new GameObject("rocket");
		rocket.transform.parent = car.transform;
		Powerup powerup = rocket.AddComponent<Powerup>();
		powerup.car = car.rigidbody;
		rocket.AddComponent<Rocket>().powerup = powerup;
		return powerup;
	}

	/// <summary>
	/// Puts one stationary touch at mid-height for each x, steps once and returns the acceleration
	/// GameInput computed from them.
	/// </summary>
	static float AccelerationWith(params float[] touchXs)
	{
		Touch[] touches = new Touch[touchXs.Length];
		for (int i = 0; i < touches.Length; i++) touches[i] = new Touch(new Vector2(touchXs[i], Screen.height / 2), TouchPhase.Stationary);
		Engine.SetTouches(touches);
		Engine.Step();
		return GameInput.CarAcceleration;
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 1024, 768)]
	[InlineData(RuntimePlatform.IPhonePlayer, 480, 320)]
	[InlineData(RuntimePlatform.IPhonePlayer, 960, 640)]
	[InlineData(RuntimePlatform.Android, 1136, 640)]
	[InlineData(RuntimePlatform.IPhonePlayer, 1024, 768)]
	[InlineData(RuntimePlatform.OSXPlayer, 1440, 900)]
	public void TouchesOnTheGasAndBrakeHalvesDriveThePlatformsCar(RuntimePlatform platform, int width, int height)
	{
		GameInput input = StartInput(platform, width, height);
		// On every platform and size, three quarters across is the gas half (+1), one quarter
		// across is the brake half (-1), and touching both gives 0.
		Assert.Equal(1, AccelerationWith(width * 0.75f));
		Assert.True(input.IsTouchInGasRects() && !input.IsTouchInBrakeRects());
		Assert.Equal(-1, AccelerationWith(width * 0.25f));
		Assert.True(input.IsTouchInBrakeRects() && !input.IsTouchInGasRects());
		Assert.Equal(0, AccelerationWith(width * 0.25f, width * 0.75f));
		// A sideways tilt of 0.5 is expected to give CarTilt 45, to three decimals.
		Engine.SetAcceleration(new Vector3(0.5f, 0, 0));
		Engine.Step();
		Assert.Equal(45, GameInput.CarTilt, 3);
	}

	[Fact]
	public void ATapOnTheCarPlaysTheHornAndChangesItsPaint()
	{
		StartInput(RuntimePlatform.IPhonePlayer, 480, 320);
		Powerup powerup = Car();
		// A touch 40 pixels below the centre of the 480 by 320 screen is expected to miss the car,
		// and one at the centre hits it.
		Engine.SetTouches(new Touch(new Vector2(240, 120), TouchPhase.Began));
		Engine.Step();
		Assert.False(CarUtil.singleton.horn.isPlaying);
		Engine.SetTouches(new Touch(new Vector2(240, 160), TouchPhase.Began));
		Engine.Step();
		CarUtil car = CarUtil.singleton;
		Assert.True(car.horn.isPlaying);
		Assert.Same(car.carMaterials[1], car.renderer.material);
		// The z velocity stays 0, so a tap on the car sounds the horn without firing the rocket.
		Assert.Equal(0, powerup.car.velocity.z);
	}

	[Fact]
	public void ADoubleTapOrAShakeFiresOnlyAnAccruedRocket()
	{
		StartInput(RuntimePlatform.IPhonePlayer, 480, 320);
		Powerup powerup = Car();
		Touch tap = new Touch(new Vector2(400, 300), TouchPhase.Began);
		// The tap at (400, 300) is away from the car; the second tap is a double tap, but no
		// rocket is accrued, so nothing fires.
		Engine.SetTouches(tap);
		Frames(2);
		Engine.SetTouches(tap);
		Engine.Step();
		Assert.Equal(0, powerup.car.velocity.z);

		powerup.powerupAccrued = true;
		// Once accrued, one more quick tap fires the rocket, adds 15 to the car's z velocity and
		// clears the flag.
		Engine.SetTouches(tap);
		Engine.Step();
		Assert.Equal(15, powerup.car.velocity.z);
		Assert.False(powerup.powerupAccrued);

		powerup.powerupAccrued = true;
		// A z acceleration of 2 counts as a shake and fires the next rocket, which takes the
		// velocity from 15 to 30.
		Engine.SetAcceleration(new Vector3(0, 0, 2));
		Engine.Step();
		Assert.Equal(30, powerup.car.velocity.z);
	}

	[Fact]
	public void NoInputWhileGameEventsAreOff()
	{
		// With a LevelEditor in the scene and SetEditMode never called, touch, tilt and shake are
		// all expected to be ignored: acceleration and tilt stay 0 and the accrued rocket stays
		// unfired.
		Add<LevelEditor>("LevelEditor");
		StartInput(RuntimePlatform.IPhonePlayer, 480, 320);
		Powerup powerup = Car();
		powerup.powerupAccrued = true;
		Engine.SetAcceleration(new Vector3(0.5f, 0, 2));
		Assert.Equal(0, AccelerationWith(400));
		Assert.Equal(0, GameInput.CarTilt);
		Assert.True(powerup.powerupAccrued);
	}

	/// <summary>
	/// Holds the CargoTrigger object from StartLevel, so the tests can send it trigger messages of
	/// their own.
	/// </summary>
	static GameObject cargo;

	/// <summary>
	/// Each passenger starts at (0, 2, 1) on the immigrant layer, moving at 2 along z, with the
	/// joint, force, collider and audio parts the Immigrant tests inspect.
	/// </summary>
	static Immigrant Passenger(string name = "Passenger")
	{
		GameObject go = new GameObject(name);
		go.layer = Layers.immigrantLayer;
		go.transform.position = new Vector3(0, 2, 1);
		go.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 2);
		go.AddComponent<ConfigurableJoint>();
		go.AddComponent<ConstantForce>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioSource>();
		return go.AddComponent<Immigrant>();
	}

	/// <summary>
	/// Enters the passenger into the cargo by sending OnTriggerEnter directly, then steps once, so
	/// the returned passenger starts out caught.
	/// </summary>
	static Immigrant StartLevel()
	{
		Controller();
		Add<Achievement>("Achievement");
		ImmigrantManager.Singleton.screamClips = new[] { new AudioClip() };
		cargo = new GameObject("Cargo");
		cargo.AddComponent<CargoTrigger>();
		Immigrant passenger = Passenger();
		cargo.SendMessage("OnTriggerEnter", passenger.collider);
		Engine.Step();
		return passenger;
	}

	static GameObject Thing(int layer)
	{
		GameObject go = new GameObject("Thing");
		go.layer = layer;
		return go;
	}

	[Fact]
	public void ALoosePassengerDiesOnTheGroundButNotInTheCargo()
	{
		int layer = Layers.groundLayer;
		Immigrant passenger = StartLevel();
		// Hitting the ground while inside the cargo is not fatal; after leaving it,
		// OnCollisionStay with the ground kills the passenger, drops the caught count to 0, plays
		// a scream and frees the joint drive.
		passenger.gameObject.SendMessage("OnCollisionEnter", new Collision(Thing(layer)));
		Assert.True(passenger.alive);
		cargo.SendMessage("OnTriggerExit", passenger.collider);
		passenger.gameObject.SendMessage("OnCollisionStay", new Collision(Thing(layer)));
		Assert.False(passenger.alive);
		Assert.Equal(0, ImmigrantManager.Singleton.CaughtImmigrantCount);
		Assert.NotNull(passenger.GetComponent<AudioSource>().lastPlayed);
		Assert.Equal(JointDriveMode.None, passenger.GetComponent<ConfigurableJoint>().angularXDrive.mode);
	}

	[Fact]
	public void ALoosePassengerDiesOnTouchingADeadOne()
	{
		Immigrant passenger = StartLevel();
		Immigrant dead = Passenger("Dead");
		dead.alive = false;
		// A dead passenger is harmless while this one is in the cargo and fatal after it has left.
		passenger.gameObject.SendMessage("OnCollisionEnter", new Collision(dead.gameObject));
		Assert.True(passenger.alive);
		cargo.SendMessage("OnTriggerExit", passenger.collider);
		passenger.gameObject.SendMessage("OnCollisionEnter", new Collision(dead.gameObject));
		Assert.False(passenger.alive);
	}

	[Fact]
	public void APassengerDiesBelowTheDeathHeightOrWhenStuck()
	{
		Immigrant falling = StartLevel();
		Immigrant stuck = Passenger("Stuck");
		Immigrant moving = Passenger("Moving");
		stuck.rigidbody.velocity = Vector3.zero;
		// Below the death height the falling passenger is dead within five frames; the stuck one,
		// with zero velocity, lives through ten frames and is dead by twenty-five, while the
		// moving one stays alive.
		falling.transform.position = new Vector3(0, -11, 0);
		Frames(5);
		Assert.False(falling.alive);
		Frames(5);
		Assert.True(stuck.alive);
		Frames(15);
		Assert.False(stuck.alive);
		Assert.True(moving.alive);
	}

	[Fact]
	public void CatchingAndLosingSwitchCargoPhysicsAndALongFlightEarnsHighFlier()
	{
		Immigrant passenger = StartLevel();
		ConfigurableJoint joint = passenger.GetComponent<ConfigurableJoint>();
		// In the cargo a passenger is pulled down by a force of 8 and held by a position drive
		// with spring 0.4; outside, both are cleared.
		Assert.Equal(new Vector3(0, -8, 0), passenger.constantForce().force);
		Assert.Equal(JointDriveMode.Position, joint.angularXDrive.mode);
		Assert.Equal(0.4f, joint.angularXDrive.positionSpring);

		cargo.SendMessage("OnTriggerExit", passenger.collider);
		Assert.False(passenger.isInCargo);
		Assert.Equal(Vector3.zero, passenger.constantForce().force);
		Assert.Equal(JointDriveMode.None, joint.angularXDrive.mode);
		// A flight of 100 frames earns nothing, while one of 180 frames sets highFlier, so the
		// threshold lies between the two.
		Frames(100);
		cargo.SendMessage("OnTriggerEnter", passenger.collider);
		Assert.Equal(0, PlayerPrefs.GetInt("highFlier"));

		cargo.SendMessage("OnTriggerExit", passenger.collider);
		Frames(180);
		cargo.SendMessage("OnTriggerEnter", passenger.collider);
		Assert.True(passenger.isInCargo);
		Assert.Equal(1, PlayerPrefs.GetInt("highFlier"));
	}

	[Fact]
	public void EditModePutsPassengersBack()
	{
		LevelEditor editor = Add<LevelEditor>("LevelEditor");
		Immigrant passenger = StartLevel();
		// Leaving edit mode starts play, where the passenger sunk to y = -20 dies; entering edit
		// mode revives it at its starting position as kinematic, and leaving again makes it
		// dynamic.
		editor.SetEditMode(false);
		passenger.transform.position = new Vector3(0, -20, 30);
		Frames(10);
		Assert.False(passenger.alive);

		editor.SetEditMode(true);
		Assert.True(passenger.alive);
		Assert.Equal(new Vector3(0, 2, 1), passenger.transform.position);
		Assert.True(passenger.rigidbody.isKinematic);
		editor.SetEditMode(false);
		Assert.False(passenger.rigidbody.isKinematic);
	}

	/// <summary>
	/// The HUD and its children stay inactive until all fields are set, so the controller starts
	/// with a complete setup; the effect prefab's renderer starts off.
	/// </summary>
	static GameGUIController Hud()
	{
		Controller();
		Add<LevelList>("LevelList");
		GameObject hud = Inactive("HUD");
		GameGUIController gui = hud.AddComponent<GameGUIController>();
		GameObject count = Inactive("CaughtCount", hud.transform);
		gui.numCaughtImmigrantsText = count.AddComponent<TextMesh>();
		count.AddComponent<Animation>();
		GameObject fx = new GameObject("CountFX");
		fx.AddComponent<Renderer>().enabled = false;
		fx.AddComponent<TextMesh>();
		fx.AddComponent<Animation>();
		gui.immigrantCountFXPrefab = fx;
		gui.positiveCountMaterial = new Material();
		gui.negativeCountMaterial = new Material();
		gui.bottomHUD = Inactive("BottomHUD", hud.transform);
		gui.bottomHUD.transform.localPosition = new Vector3(0, -10, 0);
		gui.pauseParentT = Inactive("PauseButton", hud.transform).transform;
		gui.pauseMenu = Inactive("PauseMenu", hud.transform);
		gui.carFlipMenu = Inactive("CarFlipMenu", hud.transform);
		gui.menuVisiblePosition = new Vector3(0, 0, 5);
		gui.menuHiddenPosition = new Vector3(0, 50, 5);
		gui.menuMoveTime = 0.5f;
		hud.SetActiveRecursively(true);
		Frames(10);
		return gui;
	}

	[Fact]
	public void TheHudCountsEachCatchOnceAndEachCaughtDeath()
	{
		GameGUIController gui = Hud();
		Immigrant passenger = StartLevel();
		Assert.Equal("1", gui.numCaughtImmigrantsText.text);
		// The floating effect is a clone of the prefab, found by the name Unity gives an instance.
		TextMesh fx = GameObject.Find("CountFX(Clone)").GetComponent<TextMesh>();
		Assert.Equal("+1", fx.text);
		Assert.Same(gui.positiveCountMaterial, fx.renderer.material);
		Animation pop = gui.numCaughtImmigrantsText.animation;
		Assert.Equal(1, pop.timesPlayed);

		// Leaving and re-entering the cargo does not replay the pop animation, so each passenger
		// is counted once.
		cargo.SendMessage("OnTriggerExit", passenger.collider);
		cargo.SendMessage("OnTriggerEnter", passenger.collider);
		Assert.Equal(1, pop.timesPlayed);

		// A caught passenger dying takes the count to 0, shows "-1" in the negative material and
		// plays the pop again.
		passenger.transform.position = new Vector3(0, -20, 0);
		Frames(10);
		Assert.Equal("0", gui.numCaughtImmigrantsText.text);
		Assert.Equal("-1", fx.text);
		Assert.Same(gui.negativeCountMaterial, fx.renderer.material);
		Assert.Equal(2, pop.timesPlayed);
	}

	[Fact]
	public void PauseAndDeathMenusSlideInAndOutAndHideTheHud()
	{
		GameGUIController gui = Hud();
		gui.ShowPauseMenu(true);
		// Thirty frames are enough for the menu and HUD pieces to reach their targets; the bottom
		// HUD and pause button move aside while a menu shows and go back to (0, -10, 0) and zero
		// when it hides.
		Frames(30);
		Assert.Equal(gui.menuVisiblePosition, gui.pauseMenu.transform.position);
		Assert.Equal(new Vector3(108, -12, 0), gui.bottomHUD.transform.localPosition);
		Assert.Equal(new Vector3(109, 10.5f, 11), gui.pauseParentT.localPosition);

		gui.ShowPauseMenu(false);
		Frames(30);
		Assert.Equal(gui.menuHiddenPosition, gui.pauseMenu.transform.position);
		Assert.Equal(new Vector3(0, -10, 0), gui.bottomHUD.transform.localPosition);
		Assert.Equal(Vector3.zero, gui.pauseParentT.localPosition);

		gui.ShowDeathMenu(true);
		Frames(30);
		Assert.Equal(gui.menuVisiblePosition, gui.carFlipMenu.transform.position);
		Assert.Equal(new Vector3(108, -12, 0), gui.bottomHUD.transform.localPosition);
	}

	[Fact]
	public void TheHudIsOffInEditMode()
	{
		LevelEditor editor = Add<LevelEditor>("LevelEditor");
		GameGUIController gui = Hud();
		editor.SetEditMode(true);
		Assert.False(gui.enabled);
		editor.SetEditMode(false);
		Assert.True(gui.enabled);
	}
}

static class PassengerParts
{
	/// <summary>
	/// Returns the ConstantForce component of the passenger's object.
	/// </summary>
	public static ConstantForce constantForce(this Immigrant passenger) { return passenger.GetComponent<ConstantForce>(); }
}
