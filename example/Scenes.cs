// What the Unity editor would hold for the game: the prefabs and the scenes "Main" and "GamePlay",
// built in code on the engine stand-in and registered with it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PANEL = Panel_Enums.PANEL;

public static class Scenes
{
	public static readonly Vector3 spawn = new Vector3(0, 0, 0);
	/// <summary>
	/// Register sets the cars, but coin and police are set only when the GamePlay builder runs, so
	/// they are null until then.
	/// </summary>
	public static GameObject freeCar, pricedCar, coin, police;

	// Registers everything, loads "Main", runs a frame, then starts loading "GamePlay" as the game does.
	public static void Launch()
	{
		// Register must come first, because LoadSceneAsync looks the builder up by name and throws
		// for a scene not yet added.
		Register();
		SceneManager.LoadSceneAsync("Main");
		// This tick runs Start on the Main scene's scripts.
		Engine.Tick(0.25f);
		// GameManager.Instance finds only GameManagers on active objects, and the registered root
		// stays inactive, so an active one must exist by now.
		GameManager.Instance.StartCoroutine(GameManager.Instance.LoadSceneAsync(new List<string> { "GamePlay" }));
	}

	// Runs frames of a quarter second for the given time.
	public static void Run(float seconds)
	{
		// Ticks until the total reaches seconds, rounding up: 1 gives four ticks, 0.3 gives two.
		for(float t = 0; t < seconds; t += 0.25f)
		{
			Engine.Tick(0.25f);
		}
	}

	public static void Register()
	{
		freeCar = Car("Hatchback", 6);
		pricedCar = Car("Truck", 10);

		// Made before any scene loads, the root belongs to no scene, so Single loads never destroy
		// it. Kept inactive, its scripts are not woken while it is built, and it is stored as a
		// Resources asset under its name.
		GameObject root = new GameObject("PersistentSingletons");
		root.SetActive(false);
		GameManager game = root.AddComponent<GameManager>();
		GameObject camera = Child(root, "Main Camera");
		camera.transform.localPosition = new Vector3(0, 30, -10);
		camera.AddComponent<Camera>().orthographicSize = 12;
		camera.AddComponent<SmashRoads_CameraController>();
		game.mainCamera = camera.transform;
		game.vehicleInstantiationPosition = spawn;
		game.actualCarToBeInstantiated = freeCar;

		SoundManager sound = root.AddComponent<SoundManager>();
		sound.btnClick = Source(root, "Click");
		sound.carCrash = Source(root, "Crash");
		sound.collectCash = Source(root, "Cash");
		sound.gameEnd = Source(root, "GameEnd");
		sound.policeSiren = Source(root, "Siren");
		sound.popup = Source(root, "Popup");
		sound.waterSplash = Source(root, "Splash");
		sound.background = Source(root, "Background");

		AdManager ads = root.AddComponent<AdManager>();
		ads._adTapsyAndroidAdUnitId = "adtapsy-app-key";
		ads._admobAndroidAdUnitId = "admob-banner-unit";

		UI_Manager ui = root.AddComponent<UI_Manager>();
		// Half a second is two quarter-second ticks before OpenPanel switches.
		ui.delay = 0.5f;
		GameObject fader = Child(root, "Fader");
		ui.fader = fader.AddComponent<FaderManager>();
		ui.fader.myAnimator = fader.AddComponent<Animator>();
		// Panels start inactive; UI_Manager.Awake still finds them because it searches inactive
		// children too.
		Panel<UI_Panel>(root, PANEL.MAIN_MENU);
		UI_Store store = Panel<UI_Store>(root, PANEL.STORE);
		store.popupText = Child(store.gameObject, "Popup").AddComponent<Text>();
		store.popupText.gameObject.SetActive(false);
		// Entry order sets child order: the free car is at index 0 and the truck, priced 100, at
		// index 1.
		Entry(store, freeCar, 0);
		Entry(store, pricedCar, 100);
		UI_Panel race = Panel<UI_Panel>(root, PANEL.RACE_CONTROL);
		foreach(string pedal in new[] { "Gas", "Brake", "Left", "Right" })
		{
			Child(race.gameObject, pedal).AddComponent<RCC_UIController>();
		}
		Panel<UI_Panel>(root, PANEL.GAME_OVER);
		Resources.Add("PersistentSingletons", root);

		// Builders run inside LoadSceneAsync while their scene is loading, so their objects belong
		// to it and a later Single load destroys them.
		SceneManager.Add("Main", () => {
			new GameObject("MainMenu").AddComponent<MainMenuManager>();
			new GameObject("RotateSample").AddComponent<RotateSample>().toFind2 = "screen";
		});
		SceneManager.Add("GamePlay", () => {
			new GameObject("Waypoints").AddComponent<RCC_AIWaypointsContainer>();
			// The coin sits 20 units ahead of the spawn on z; police sits 3 units to the side on
			// layer 10.
			coin = new GameObject("Coin") { tag = "Coin" };
			coin.transform.position = spawn + new Vector3(0, 0, 20);
			coin.AddComponent<BoxCollider>();
			police = new GameObject("Police") { tag = "Police", layer = 10 };
			police.transform.position = spawn + new Vector3(3, 0, 0);
			police.AddComponent<BoxCollider>();
		});
	}

	public static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static AudioSource Source(GameObject root, string name) => Child(root, name).AddComponent<AudioSource>();

	/// <summary>
	/// Makes an inactive child named after the kind and gives its panel script that kind, which is
	/// the key UI_Manager files it under.
	/// </summary>
	static T Panel<T>(GameObject root, PANEL kind) where T : UI_Panel, new()
	{
		GameObject panel = Child(root, kind.ToString());
		panel.SetActive(false);
		T uiPanel = panel.AddComponent<T>();
		uiPanel.panel = kind;
		return uiPanel;
	}

	/// <summary>
	/// Builds a store entry named after the car: its price, its prefab, a Price text child and a
	/// Button that starts with no listeners.
	/// </summary>
	static void Entry(UI_Store store, GameObject car, int price)
	{
		GameObject entry = Child(store.gameObject, car.name);
		UI_SelectableCar selectable = entry.AddComponent<UI_SelectableCar>();
		selectable.price = price;
		selectable.actualCarPrefab = car;
		selectable.priceText = Child(entry, "Price").AddComponent<Text>();
		entry.AddComponent<Button>();
	}

	// A car prefab: inactive root, a "Body" whose bounds set its store scale, and its spawn points.
	static GameObject Car(string name, float width)
	{
		// The prefab stays inactive so its scripts never wake, while Instantiate activates each
		// copy.
		var car = new GameObject(name);
		car.SetActive(false);
		car.AddComponent<Rigidbody>();
		car.AddComponent<RCC_CarControllerV3>();
		// The body's bounds are width by 2 by 4, so the truck (10) is wider than the hatchback
		// (6).
		Child(car, "Body").AddComponent<MeshRenderer>().bounds = new Bounds { size = new Vector3(width, 2, 4) };
		GameObject points = Child(car, "MySpawnPoints");
		Child(points, "Front").AddComponent<BoxCollider>();
		Child(points, "Back").AddComponent<BoxCollider>();
		return car;
	}
}
