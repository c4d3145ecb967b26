// The start: this program does the host's part that Unity would do. It builds one level scene in
// code from the game's own classes, runs frames through the engine stand-in, feeds touches and the
// physics engine's trigger messages, and prints what the game computed.
using System;
using UnityEngine;

static class Program
{
	/// <summary>
	/// The object is made inactive before it is parented. Callers can then add and wire its
	/// components and activate it only when ready, as Passenger and the HUD do.
	/// </summary>
	static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActiveRecursively(false);
		go.transform.parent = parent;
		return go;
	}

	// A ground tile with the top edge of a CreateMesh tile: a front and a back vertex at each end.
	static GameObject GroundTile(float z, float width, float yStart, float yEnd)
	{
		GameObject tile = new GameObject("tile");
		tile.transform.position = new Vector3(0, 0, z);
		Mesh mesh = new Mesh();
		// The front edge sits at local z 0 and height yStart, and the back edge at z width and
		// height yEnd. For example, GroundTile(10, 8, 2, 1) spans z 10 to 18 and falls from 2 to
		// 1, meeting its neighbours' heights at both ends.
		mesh.vertices = new[] { new Vector3(-4, yStart, 0), new Vector3(0, yStart, 0), new Vector3(-4, yEnd, width), new Vector3(0, yEnd, width) };
		// Two triangles, 0-2-1 and 1-2-3, cover the quad.
		mesh.triangles = new[] { 0, 2, 1, 1, 2, 3 };
		tile.AddComponent<MeshFilter>().mesh = mesh;
		tile.AddComponent<MeshCollider>().sharedMesh = mesh;
		return tile;
	}

	static Immigrant Passenger(string name)
	{
		GameObject go = Inactive(name);
		go.layer = Layers.immigrantLayer;
		go.transform.position = new Vector3(0, 2, 1);
		// Each passenger starts 2 m up at z 1, moving along +z at 2 m/s.
		go.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 2);
		go.AddComponent<ConfigurableJoint>();
		go.AddComponent<ConstantForce>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioSource>();
		Immigrant immigrant = go.AddComponent<Immigrant>();
		// Activated only once all its components are attached.
		go.SetActiveRecursively(true);
		return immigrant;
	}

	static void Main()
	{
		Engine.Reset();
		// With the iPhone player and a 480x320 screen, Platforms.platform works out as Mobile.
		Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
		Engine.SetScreen(480, 320);

		// Passenger2 is later moved to y -20, below this height of -10.
		new GameObject("GameController").AddComponent<GameController>().deathHeight = -10;
		new GameObject("LevelList").AddComponent<LevelList>();
		new GameObject("Achievement").AddComponent<Achievement>();
		Level level = new GameObject("Level").AddComponent<Level>();
		level.groundTiles.Add(GroundTile(0, 10, 0, 2));
		level.groundTiles.Add(GroundTile(10, 8, 2, 1));
		level.groundTiles.Add(GroundTile(18, 12, 1, 3));
		// No LevelEditor exists in this scene, so GameController.Start asks this creator to
		// generate the ground colliders.
		new GameObject("BoxColliderCreator").AddComponent<BoxColliderCreator>();
		// With one clip, the length check in PlayRandomScreamClip no longer skips the scream.
		ImmigrantManager.Singleton.screamClips = new[] { new AudioClip() };

		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		car.AddComponent<Renderer>();
		// Two opposite corners of a 2 m box are all that its bounds need.
		car.AddComponent<MeshFilter>().mesh = new Mesh();
		car.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-1, -1, -1), new Vector3(1, 1, 1) };
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.tag = "MainCamera";
		// The camera sits 10 m out on x and faces back along -x. Traced through
		// WorldToScreenPoint, the car's rect comes out about 56 pixels square around the screen
		// centre, so a touch at (240, 160) falls inside it.
		camera.transform.position = new Vector3(10, 0, 0);
		camera.transform.eulerAngles = new Vector3(0, -90, 0);
		CarUtil carUtil = car.AddComponent<CarUtil>();
		carUtil.horn = car.AddComponent<AudioSource>();
		// With two materials, SetNextCarMat turns index 0 into (0 + 1) % 2 = 1.
		carUtil.carMaterials = new[] { new Material(), new Material() };
		GameObject rocket = new GameObject("rocket");
		rocket.transform.parent = car.transform;
		Powerup powerup = rocket.AddComponent<Powerup>();
		powerup.car = car.rigidbody;
		rocket.AddComponent<Rocket>().powerup = powerup;
		GameObject cargo = new GameObject("Cargo");
		cargo.transform.parent = car.transform;
		cargo.AddComponent<BoxCollider>();
		cargo.AddComponent<CargoTrigger>();

		new GameObject("GameInput").AddComponent<GameInput>();

		GameObject hud = Inactive("HUD");
		GameGUIController gui = hud.AddComponent<GameGUIController>();
		GameObject count = Inactive("CaughtCount", hud.transform);
		gui.numCaughtImmigrantsText = count.AddComponent<TextMesh>();
		count.AddComponent<Animation>();
		GameObject fx = Inactive("CountFX");
		fx.AddComponent<Renderer>();
		fx.AddComponent<TextMesh>();
		fx.AddComponent<Animation>();
		gui.immigrantCountFXPrefab = fx;
		gui.bottomHUD = Inactive("BottomHUD", hud.transform);
		gui.pauseParentT = Inactive("PauseButton", hud.transform).transform;
		gui.pauseMenu = Inactive("PauseMenu", hud.transform);
		gui.carFlipMenu = Inactive("CarFlipMenu", hud.transform);
		hud.SetActiveRecursively(true);

		Immigrant first = Passenger("Passenger1");
		Immigrant second = Passenger("Passenger2");

		Engine.Step();
		Engine.Step(0.1f);
		// Each message reaches CargoTrigger, which catches a living passenger. ImmigrantManager
		// counts each passenger once, so the caught count becomes 2.
		cargo.SendMessage("OnTriggerEnter", first.collider);
		cargo.SendMessage("OnTriggerEnter", second.collider);
		Console.WriteLine("Caught after both land in the cargo: " + gui.numCaughtImmigrantsText.text);

		// x = 400 lies in the right half of the 480-pixel-wide screen.
		Engine.SetTouches(new Touch(new Vector2(400, 160), TouchPhase.Began));
		Engine.Step();
		Console.WriteLine("GameInput.CarAcceleration with a touch on the gas half: " + GameInput.CarAcceleration);
		// Setting no touches ends the touch before the next frame.
		Engine.SetTouches();
		Engine.Step();

		// Renderer.material creates a material on its first read. A different reference read later
		// therefore means the tap replaced it.
		Material paint = car.renderer.material;
		Engine.SetTouches(new Touch(new Vector2(240, 160), TouchPhase.Began));
		Engine.Step();
		Engine.SetTouches();
		Console.WriteLine("A touch on the car at " + GameInput.singleton.carRect + ": horn playing " + carUtil.horn.isPlaying + ", material changed " + (car.renderer.material != paint));

		// Leaving the cargo takes Passenger2 out of cargo physics, but ImmigrantManager keeps it
		// in the caught count until it dies.
		cargo.SendMessage("OnTriggerExit", second.collider);
		second.transform.position = new Vector3(0, -20, 5);
		for (int i = 0; i < 10; i++) Engine.Step();
		Console.WriteLine("Passenger2 alive after falling below deathHeight: " + second.alive);
		Console.WriteLine("Caught count on the HUD: " + gui.numCaughtImmigrantsText.text);

		// Whatever GenerateColliders built under this object is counted here.
		GameObject colliders = GameObject.Find("GroundBoxColliders");
		Console.WriteLine("Ground box colliders: " + colliders.transform.childCount);
	}
}
