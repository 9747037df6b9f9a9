/*
 * Exercises the game's managers end to end under xUnit. Each test launches the game fresh in the
 * constructor, then drives it by running scene time, ticking frames, setting mouse input and
 * invoking handlers or messages. It then checks manager state, PlayerPrefs, sounds, panels and the
 * events raised through SmashRoadsEvents. Private helpers open the store, start a run, send a
 * collision, raise ENDED and hold a mouse button for one frame. The constructor's ENDED handler
 * stores the last end info in a field so that end-of-run tests can inspect how the run finished.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using PANEL = Panel_Enums.PANEL;
using GameState = SmashRoadsEvents.GameStateInfo.GameState;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// These read Instance on every access instead of caching it, so after a scene reload each use
	/// sees whichever singleton is current.
	/// </summary>
	GameManager game => GameManager.Instance;
	UI_Manager ui => UI_Manager.Instance;
	SoundManager sound => SoundManager.Instance;
	/// <summary>
	/// xUnit builds a new instance per test, so this starts null and is set only when a run ends; a
	/// later end overwrites it.
	/// </summary>
	SmashRoadsEvents.GameStateInfo ended;

	// Each test starts anew, launched as the example launches; static events and flags of earlier tests are cleared.
	public GameTests()
	{
		Engine.Reset();
		// Each static field of these types is cleared. This drops event subscribers from earlier
		// tests, and value-type fields such as rewardedVideoReady and rewardAmount get their
		// defaults (false, 0), because SetValue with null stores the default for value types.
		foreach(Type type in new[] { typeof(SmashRoadsEvents), typeof(AdTapsy), typeof(BannerView) })
		{
			foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				field.SetValue(null, null);
			}
		}
		// The field is private static, so it is reached by reflection; each test then launches
		// with it true rather than with what an earlier test left.
		typeof(MainMenuManager).GetField("isFirstTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
		Scenes.Launch();
		// This is subscribed after the statics are cleared, since clearing would remove it.
		SmashRoadsEvents.OnGameStateChanged += (sender, e) => { if(e.gameStateSpecs.gameState == GameState.ENDED) ended = e.gameStateSpecs; };
	}

	// The main menu opens, then Play is pressed as the race control's button would.
	SmashRoads_CarController Play()
	{
		// Two seconds of scene time cover the fade and the menu opening, which the entering test
		// times at 1.5 s, before the car is created.
		Scenes.Run(2);
		// CreateCar must come before StartGame so that there is a currentCar to start and return.
		game.CreateCar();
		game.StartGame();
		return game.currentCar;
	}

	UI_SelectableCar[] OpenStore()
	{
		ui.OpenPanelWithDelay(PANEL.STORE, false);
		// One second of scene time lets the delayed open finish before the store entries are
		// collected.
		Scenes.Run(1);
		return ui.panels[PANEL.STORE].GetComponentsInChildren<UI_SelectableCar>();
	}

	/// <summary>
	/// This sends the message the physics would send, with a Collision around other, so each test
	/// picks the tag and position of what is hit.
	/// </summary>
	static void Hit(SmashRoads_CarController car, GameObject other) => car.gameObject.SendMessage("OnCollisionEnter", new Collision(other));

	/// <summary>
	/// Raises ENDED directly with a null sender, without going through a crash or a drowning.
	/// </summary>
	static void End() => SmashRoadsEvents.TriggerGameStateChanged(null,
		new SmashRoadsEvents.GameStateChangeEventArgs(new SmashRoadsEvents.GameStateInfo(GameState.ENDED)));

	static void Press(int button)
	{
		// A fresh three-button array releases every button, so -1 leaves all of them up; one 0.25
		// s tick lets the car read the input.
		Input.mouseButtons = new bool[3];
		if(button >= 0) Input.mouseButtons[button] = true;
		Engine.Tick(0.25f);
	}

	/// <summary>
	/// The order is gas, brake, left, right.
	/// </summary>
	static (bool, bool, bool, bool) Pedals(SmashRoads_CarController car) => (car.race.pressing, car.brake.pressing, car.left.pressing, car.right.pressing);

	[Fact]
	public void Launch_spawns_the_singletons_once_and_keeps_them_when_Main_reloads()
	{
		GameManager first = game;
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		// After the Main reload and one frame, there is still exactly one GameManager and it is
		// the same object.
		game.LoadGame(true);
		Engine.Tick(0.25f);
		Assert.Same(first, Assert.Single(Object.FindObjectsOfType<GameManager>()));
	}

	[Fact]
	public void Entering_the_game_fades_in_then_opens_the_main_menu_with_music()
	{
		Assert.Equal("GamePlay", SceneManager.GetActiveScene().name);
		// At launch only the fade has played; after 1 s the music runs with no panel, and at 1.5 s
		// the main menu is open and the unfade has played.
		Assert.Equal("Fader", ui.fader.myAnimator.lastPlayed);
		Scenes.Run(1);
		Assert.True(sound.background.isPlaying);
		Assert.Null(ui.currentPanel);
		Scenes.Run(0.5f);
		Assert.Equal(PANEL.MAIN_MENU, ui.currentPanel.panel);
		Assert.True(ui.currentPanel.gameObject.activeSelf);
		Assert.Equal("Unfader", ui.fader.myAnimator.lastPlayed);
	}

	/// <summary>
	/// Width 6 gives scale 1/2 and x 0, width 10 gives 1/3 and x 0, and width 14 gives 1/4 and x
	/// 0.5.
	/// </summary>
	[Theory]
	[InlineData(6, 2, 0)]
	[InlineData(10, 3, 0)]
	[InlineData(14, 4, 0.5f)]
	public void Store_entry_shows_its_price_and_spins_a_preview_scaled_by_body_width(float width, float divisor, float x)
	{
		// The bounds are set before the store opens, because the entries are built from the priced
		// car's body width.
		Scenes.pricedCar.transform.FindChild("Body").GetComponent<MeshRenderer>().bounds = new Bounds { size = new Vector3(width, 2, 4) };
		UI_SelectableCar[] entries = OpenStore();
		Assert.Equal(new[] { "Free", "$100" }, entries.Select(e => e.priceText.text));
		Transform spinner = entries[1].transform.FindChild("Parent");
		Assert.Equal(Vector3.one / divisor, spinner.GetChild(0).localScale);
		Assert.Equal(x, spinner.GetChild(0).localPosition.x);
		float angle = spinner.localRotation.eulerAngles.y;
		// Each frame turns the preview by one degree about y.
		Engine.Tick(0.25f);
		Assert.Equal(angle + 1, spinner.localRotation.eulerAngles.y);
	}

	[Fact]
	public void Buying_needs_the_saved_cash_pays_once_and_selects_the_car()
	{
		UI_SelectableCar[] entries = OpenStore();
		UI_Store store = (UI_Store)ui.panels[PANEL.STORE];
		UnityEngine.UI.Button truck = entries[1].GetComponent<UnityEngine.UI.Button>();
		// With no saved cash, the popup shows and its sound plays.
		truck.onClick.Invoke();
		Assert.Equal("Not Enough Coins", store.popupText.text);
		Assert.True(store.popupText.gameObject.activeSelf && sound.popup.isPlaying);
		PlayerPrefs.SetInt("TotalCash", 250);
		// With 250 saved and a price of 100, two clicks leave 150, so only the first click pays.
		truck.onClick.Invoke();
		truck.onClick.Invoke();
		Assert.Equal(150, PlayerPrefs.GetInt("TotalCash"));
		Assert.Same(Scenes.pricedCar, game.actualCarToBeInstantiated);
		// The bought prefab is the one instantiated, hence the clone name.
		Assert.Equal("Truck(Clone)", Play().gameObject.name);
	}

	[Fact]
	public void Starting_a_run_spawns_the_wired_car_and_raises_STARTED_once()
	{
		int started = 0;
		SmashRoadsEvents.OnGameStateChanged += (sender, e) => { if(e.gameStateSpecs.gameState == GameState.STARTED) started++; };
		// The prefab starts disabled and kinematic, so the checks below show that starting a run
		// turns both on.
		Scenes.freeCar.GetComponent<RCC_CarControllerV3>().enabled = false;
		Scenes.freeCar.GetComponent<Rigidbody>().isKinematic = true;
		// A score of 7 shows that starting a run resets the score to 0.
		game.playerCurrentScore = 7;
		SmashRoads_CarController car = Play();
		// A second StartGame must not raise STARTED again, so the count stays 1.
		game.StartGame();
		Assert.Equal(1, started);
		Assert.Equal(0, game.playerCurrentScore);
		Assert.Equal(Scenes.spawn, car.transform.position);
		Assert.Equal(new Vector3(0, -90, 0), car.transform.rotation.eulerAngles);
		Assert.Same(ui.panels[PANEL.RACE_CONTROL].transform.FindChild("Gas").GetComponent<RCC_UIController>(), car.race);
		Assert.True(car.race.pressing && car.GetComponent<RCC_CarControllerV3>().enabled);
		Assert.False(car.GetComponent<Rigidbody>().isKinematic);
		Assert.Same(car.transform, Object.FindObjectOfType<RCC_AIWaypointsContainer>().target);
	}

	[Fact]
	public void Driving_follows_the_mouse_every_frame_of_a_run()
	{
		SmashRoads_CarController car = Play();
		// x = 100 steers left and x = 900 steers right; the right button swaps gas for brake; no
		// button leaves only gas.
		Input.mousePosition = new Vector3(100, 0, 0);
		Press(0);
		Assert.Equal((true, false, true, false), Pedals(car));
		Input.mousePosition = new Vector3(900, 0, 0);
		Press(0);
		Assert.Equal((true, false, false, true), Pedals(car));
		Press(1);
		Assert.Equal((false, true, false, true), Pedals(car));
		Press(-1);
		Assert.Equal((true, false, false, false), Pedals(car));
		// After LoadGame(false), input no longer changes the pedals.
		game.LoadGame(false);
		Press(1);
		Assert.Equal((true, false, false, false), Pedals(car));
	}

	[Fact]
	public void Score_is_the_whole_seconds_survived_with_an_update_per_change()
	{
		var updates = new List<(int, int)>();
		SmashRoadsEvents.OnScoreUpdated += (sender, e) => updates.Add((e.scoreSpecs.score, e.scoreSpecs.cash));
		Play();
		game.playerCash = 10;
		// 2.5 s rounds down to a score of 2, with one update for each whole second (0, 1, 2), each
		// carrying cash 10.
		Scenes.Run(2.5f);
		Assert.Equal(2, game.playerCurrentScore);
		Assert.Equal(new[] { (0, 10), (1, 10), (2, 10) }, updates);
	}

	[Fact]
	public void A_coin_hides_adds_5_saved_cash_and_sounds_only_during_a_run()
	{
		// The one unit added before the run plus the coin's 5 gives the saved 6; no sound plays
		// before the run.
		game.playerCash += 1;
		Assert.False(sound.collectCash.isPlaying);
		SmashRoads_CarController car = Play();
		car.gameObject.SendMessage("OnTriggerEnter", Scenes.coin.GetComponent<Collider>());
		Assert.False(Scenes.coin.activeSelf);
		Assert.Equal(6, PlayerPrefs.GetInt("TotalCash"));
		Assert.True(sound.collectCash.isPlaying);
	}

	[Fact]
	public void A_crash_pauses_forward_driving_then_ignores_hits_for_3_seconds_and_Rev_never_counts()
	{
		int hits = 0;
		SmashRoadsEvents.OnCarHit += (sender, e) => hits++;
		SmashRoads_CarController car = Play();
		// A hit on an object tagged Rev raises no OnCarHit.
		Hit(car, new GameObject("Ramp") { tag = "Rev" });
		Assert.Equal(0, hits);
		Press(1);
		Hit(car, new GameObject("Wall"));
		Assert.Equal(1, hits);
		Input.mouseButtons = new bool[3];
		// 1.75 s after the crash, brake is still held; one more 0.25 s tick restores gas.
		Scenes.Run(1.75f);
		Assert.Equal((false, true), (car.race.pressing, car.brake.pressing));
		Engine.Tick(0.25f);
		Assert.True(car.race.pressing);
		Press(1);
		// This second wall falls inside the 3 s window, so releasing the mouse returns to plain
		// gas.
		Hit(car, new GameObject("Wall"));
		Press(-1);
		Assert.True(car.race.pressing);
	}

	[Fact]
	public void A_police_hit_ends_the_run_only_if_police_are_near_when_checked()
	{
		SmashRoads_CarController car = Play();
		// At 10 units the police are too far when the check runs, so 2 s later the run is still
		// on.
		Scenes.police.transform.position = new Vector3(10, 0, 0);
		Hit(car, Scenes.police);
		Scenes.Run(2);
		Assert.True(game.isGameStarted);
		Scenes.police.transform.position = new Vector3(3, 0, 0);
		Hit(car, Scenes.police);
		// At 3 units the run ends on the 2 s tick, not at 1.75 s, counted as a normal end with the
		// end sound.
		Scenes.Run(1.75f);
		Assert.True(game.isGameStarted);
		Engine.Tick(0.25f);
		Assert.True(ended.isGameEndNormally && sound.gameEnd.isPlaying);
	}

	[Fact]
	public void Drowning_ends_the_run_not_normally_with_a_splash_and_no_score_that_frame()
	{
		SmashRoads_CarController car = Play();
		Scenes.Run(0.75f);
		// A y of -11 counts as drowning, and the score stays 0 on that frame.
		car.transform.position = new Vector3(0, -11, 0);
		Engine.Tick(0.5f);
		Assert.False(ended.isGameEndNormally);
		Assert.True(sound.waterSplash.isPlaying);
		Assert.Equal(0, game.playerCurrentScore);
	}

	[Fact]
	public void Game_end_stops_the_car_zooms_the_camera_and_keeps_the_best_score()
	{
		PlayerPrefs.SetInt("HighScore", 1);
		SmashRoads_CarController car = Play();
		Camera camera = game.mainCamera.GetComponent<Camera>();
		Scenes.Run(2);
		End();
		Assert.False(car.GetComponent<RCC_CarControllerV3>().enabled);
		Assert.True(car.GetComponent<Rigidbody>().isKinematic);
		Scenes.Run(0.5f);
		// The camera zooms from 8 after 0.5 s to 12 after 1.5 s, while the game-over panel shows.
		Assert.Equal(8, camera.orthographicSize);
		Assert.Equal(PANEL.GAME_OVER, ui.currentPanel.panel);
		Scenes.Run(1);
		Assert.Equal(12, camera.orthographicSize);
		Assert.Equal(2, game.playerCurrentScore);
		Assert.Equal(2, PlayerPrefs.GetInt("HighScore"));
		game.ResetGame();
		Play();
		Scenes.Run(1);
		// A 1 s run scores below the stored 2, so the high score is kept.
		End();
		Assert.Equal(2, PlayerPrefs.GetInt("HighScore"));
		SmashRoads_CameraController cameraController = camera.GetComponent<SmashRoads_CameraController>();
		Object.Destroy(camera.gameObject);
		// The event's backing field is private static, so its invocation list is read by
		// reflection to show that the destroyed camera's controller unsubscribed.
		var handlers = (Delegate)typeof(SmashRoadsEvents).GetField("OnGameStateChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		Assert.DoesNotContain(handlers.GetInvocationList(), handler => ReferenceEquals(handler.Target, cameraController));
	}

	[Fact]
	public void Reset_restores_the_camera_and_removes_the_car_and_LoadGame_stops_or_restarts()
	{
		SmashRoads_CarController car = Play();
		Vector3 start = game.mainCamera.position;
		// The camera is moved and tilted so that ResetGame visibly restores both values.
		game.mainCamera.position = new Vector3(5, 5, 5);
		game.mainCamera.rotation = Quaternion.Euler(new Vector3(10, 0, 0));
		// A second CreateCar during a run still leaves only one car.
		game.CreateCar();
		Assert.Single(Object.FindObjectsOfType<SmashRoads_CarController>());
		game.ResetGame();
		Assert.Equal(start, game.mainCamera.position);
		Assert.Equal(Vector3.zero, game.mainCamera.rotation.eulerAngles);
		Assert.False(car);
		game.CreateCar();
		Assert.True(game.currentCar);
		game.LoadGame(false);
		Assert.False(game.isGameStarted);
		// LoadGame(true) makes Main the active scene, unloads GamePlay and removes the car.
		game.LoadGame(true);
		Assert.Equal("Main", SceneManager.GetActiveScene().name);
		Assert.False(SceneManager.GetSceneByName("GamePlay").isLoaded);
		Assert.False(game.currentCar);
	}

	[Fact]
	public void Ads_show_interstitial_rewarded_video_only_when_ready_and_banner()
	{
		var shown = new List<int>();
		AdTapsy.OnAdShown += shown.Add;
		AdManager.Instance.ShowInterstitial();
		// The interstitial reports 0 through OnAdShown.
		Assert.Equal(new[] { 0 }, shown);
		bool? told = null;
		// When no rewarded video is ready, the callback gets false and no cash is added.
		AdManager.Instance.ShowRewardedVideo(ok => told = ok);
		Assert.Equal((false, 0), (told, game.playerCash));
		AdTapsy.rewardedVideoReady = true;
		AdTapsy.rewardAmount = 20;
		// A ready video with a reward of 20 reports true, saves 20 and plays the cash sound.
		AdManager.Instance.ShowRewardedVideo(ok => told = ok);
		Assert.Equal((true, 20), (told, PlayerPrefs.GetInt("TotalCash")));
		Assert.True(sound.collectCash.isPlaying);
		AdManager.Instance.ShowBanner();
		Assert.NotNull(BannerView.showing);
		AdManager.Instance.HideBanner();
		Assert.Null(BannerView.showing);
	}

	[Fact]
	public void Sounds_play_their_sources_skip_unassigned_ones_and_mute_toggles()
	{
		sound.OnBtnClicked();
		sound.PlayPoliceSiren();
		sound.OnCarCrashed();
		Assert.True(sound.btnClick.isPlaying && sound.policeSiren.isPlaying && sound.carCrash.isPlaying);
		// The first MuteAudio sets these volumes to 0, and the second brings them back to 1.
		sound.MuteAudio();
		Assert.Equal((0, 0, 0, 0), (sound.background.volume, sound.waterSplash.volume, sound.carCrash.volume, sound.policeSiren.volume));
		sound.MuteAudio();
		Assert.Equal((1, 1), (sound.background.volume, sound.waterSplash.volume));
		sound.carCrash = null;
		// With carCrash unassigned, the call must not throw.
		sound.OnCarCrashed();
	}

	[Fact]
	public void RotateSample_logs_the_sample_path_up_to_toFind2()
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		new GameObject("Sample").AddComponent<RotateSample>().toFind2 = "files";
		Engine.Tick(0.25f);
		string logged = log.ToString().Trim();
		new GameObject("Default").AddComponent<RotateSample>();
		Engine.Tick(0.25f);
		// Output is restored before the asserts, so a failing check does not leave Console
		// redirected.
		Console.SetOut(console);
		// The component with toFind2 set logs the first line, and the one left at its default
		// appends the text checked by EndsWith.
		Assert.Equal("/storage/emulated/0/Android/data/com.abc.abc/DCIM/Camera/", logged);
		Assert.EndsWith("\n/storage/emulated/0/Android/data/com.abc.abc/files/screen_1080x1920_2017-05-25_12-09-41.pngDCIM/Camera/", log.ToString().Trim());
	}
}
