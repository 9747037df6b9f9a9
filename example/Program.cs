// Plays Unity's and a player's part for one session: loads the scenes built in Scenes.cs, runs frames
// on the engine stand-in and feeds the input, printing what the game's own classes give back.
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Object = UnityEngine.Object;
using PANEL = Panel_Enums.PANEL;

static class Program
{
	static void Say(string step, object result) => Console.WriteLine($"== {step}: {result}");

	static void Main()
	{
		Scenes.Launch();
		GameManager game = GameManager.Instance;
		UI_Manager ui = UI_Manager.Instance;
		// Counts GameManagers on active objects only; the registered root itself is inactive and
		// never counted.
		Say("Launch, persistent singletons", Object.FindObjectsOfType<GameManager>().Length);
		Say("GamePlay loading, fader", ui.fader.myAnimator.lastPlayed);
		// OpenPanel sets currentPanel only after ui.delay (0.5 s here), so this takes at least two
		// ticks and never ends if no panel is opened.
		while(ui.currentPanel == null)
		{
			Engine.Tick(0.25f);
		}
		Say("Main menu", $"panel {ui.currentPanel.panel}, fader {ui.fader.myAnimator.lastPlayed}, music {SoundManager.Instance.background.isPlaying}");

		// Run(1) is four ticks, enough for the 0.5 s delay before the store becomes current.
		ui.OpenPanelWithDelay(PANEL.STORE, false);
		Scenes.Run(1);
		// Entries come back in the order Scenes.Entry added them: index 0 the free car, index 1
		// the truck priced 100.
		UI_SelectableCar[] entries = ui.panels[PANEL.STORE].GetComponentsInChildren<UI_SelectableCar>();
		foreach(UI_SelectableCar entry in entries)
		{
			Say("Store entry " + entry.gameObject.name, $"{entry.priceText.text}, preview scale {entry.transform.FindChild("Parent").GetChild(0).localScale}");
		}
		entries[1].GetComponent<Button>().onClick.Invoke();
		Say("Buy the truck with $" + game.playerCash, ((UI_Store)ui.panels[PANEL.STORE]).popupText.text);
		entries[0].GetComponent<Button>().onClick.Invoke();
		Say("Select the free car", game.actualCarToBeInstantiated.name);

		ui.OpenPanelWithDelay(PANEL.RACE_CONTROL, false);
		Scenes.Run(1);
		game.CreateCar();
		game.StartGame();
		SmashRoads_CarController car = game.currentCar;
		Say("Play", $"{car.gameObject.name} at {car.transform.position}, turned {car.transform.rotation.eulerAngles}, run started {game.isGameStarted}");
		// Each case is a label, the mouse button held (-1 for none) and the pointer's x; on the
		// stub's 1080-wide screen 100 is the left half and 900 the right.
		foreach(var (label, button, x) in new[] { ("left half", 0, 100f), ("right half", 0, 900f), ("right button", 1, 0f), ("no button", -1, 0f) })
		{
			// A fresh array each pass releases any button held in the previous case.
			Input.mouseButtons = new bool[3];
			if(button >= 0) Input.mouseButtons[button] = true;
			Input.mousePosition = new Vector3(x, 500, 0);
			Scenes.Run(1);
			Say("Drive, " + label, $"gas {car.race.pressing}, brake {car.brake.pressing}, left {car.left.pressing}, right {car.right.pressing}, score {game.playerCurrentScore}");
		}

		// Calls OnTriggerEnter on every car component that has one, passing the coin's collider.
		car.gameObject.SendMessage("OnTriggerEnter", Scenes.coin.GetComponent<Collider>());
		Say("Coin", $"cash {game.playerCash}, coin shown {Scenes.coin.activeSelf}");

		car.gameObject.SendMessage("OnCollisionEnter", new Collision(Scenes.police));
		// Run(2.25f) ticks nine times, t going from 0 to 2.0; Run(1.5f) below adds six more.
		Scenes.Run(2.25f);
		Camera camera = game.mainCamera.GetComponent<Camera>();
		Say("Caught by police", $"run going {game.isGameStarted}, score {game.playerCurrentScore}, cash {game.playerCash}, best {PlayerPrefs.GetInt("HighScore")}, camera {camera.orthographicSize}");
		Scenes.Run(1.5f);
		Say("After the zoom", $"camera {camera.orthographicSize}, panel {ui.currentPanel.panel}");

		AdTapsy.rewardedVideoReady = true;
		AdTapsy.rewardAmount = 20;
		AdManager.Instance.ShowRewardedVideo(shown => Say("Rewarded video shown", shown));
		Say("Cash after the video", game.playerCash);
		AdManager.Instance.ShowInterstitial();
		AdManager.Instance.ShowBanner();
		Say("Banner shown", BannerView.showing != null);
		AdManager.Instance.HideBanner();
		Say("Banner shown after hiding", BannerView.showing != null);

		SoundManager.Instance.MuteAudio();
		Say("Mute, music volume", SoundManager.Instance.background.volume);
		game.ResetGame();
		Say("Reset", $"car {game.currentCar != null}, camera at {game.mainCamera.position}");
		game.LoadGame(true);
		// This tick lets Start and any coroutines from the reload run before the scene and
		// singletons are read.
		Engine.Tick(0.25f);
		Say("Restart", $"active scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}, singletons {Object.FindObjectsOfType<GameManager>().Length}");
	}
}
