using System.Linq; // for Contains()
using System.Collections; // for IEnumerator
using System.Collections.Generic; // for List<string>

using UnityEngine;
using UnityEngine.SceneManagement; // for LoadSceneMode

public class GameManager : Singleton<GameManager>
{
	#region Gamemanager info class fields
	/// <summary>
	/// An instance of ScoreEventArgs that holds the score and cash info of the player
	/// </summary>
	SmashRoadsEvents.ScoreEventArgs currentGamescoreEvArgs;
	/// <summary>
	/// An instance of ScoreInfo that holds the score and cash values of the player
	/// </summary>
	SmashRoadsEvents.ScoreInfo currentGamescoreInfo = new SmashRoadsEvents.ScoreInfo();

	#endregion

	#region Top Level Control Flow Fields
	/// <summary>
	/// Amount of Money the player has accumulated
	/// </summary>
	public int playerCsh = 0;
	/// <summary>
	/// Amount of Current Score of a player.
	/// </summary>
	int playerCurrentSc = 0;
	/// <summary>
	/// Amount of highest Score of a player.
	/// </summary>
	int playerHighSc = -1;
	/// <summary>
	/// A traffic manager that manages traffic stages
	/// </summary>
	public TrafficManager trafficManager;
	/// <summary>
	/// Is current game stage isGameStarted
	/// </summary>
	public bool isGameStarted = false;
	
	/// <summary>
	/// Holds the reference of current player vehicle
	/// </summary>
	public SmashRoads_CarController currentCar;
	/// <summary>
	/// Position In which the player vehicle should be instantiated
	/// </summary>
	public Vector3 vehicleInstantiationPosition;
	/// <summary>
	/// The main camera of the game, assigned in the editor
	/// </summary>
	public Transform mainCamera;
	/// <summary>
	/// The original position of the Main Camera in the GameScene
	/// </summary>
	Vector3 cameraStartingPosition;
	/// <summary>
	/// Starting rotation of the main camera
	/// </summary>
	Vector3 cameraStartingRotation;
	/// <summary>
	/// The active car, set at the start
	/// </summary>
	public GameObject actualCarToBeInstantiated;
	
	/// <summary>
	/// The reference to the transform of the player car, used for monitoring
	/// </summary>
	Transform currentCarTransform;
	/// <summary>
	/// Set to the running intervals in secs after a car is being instantiated
	/// </summary>
	float tempTimer;
	
	/// <summary>
	/// Holds the amount of cash that the player had
	/// </summary>
	public int playerCash
	{
		get
		{
			// A stored cash of zero or less counts as not loaded, so every read in that state goes
			// back to the saved "TotalCash" value, which defaults to 0.
			if(playerCsh <= 0)
			{
				playerCsh =  PlayerPrefs.GetInt("TotalCash", 0);
			}
			return playerCsh;
		}
		set
		{
			playerCsh = value;
			// Each change is saved at once and copied into the shared score info, so score
			// listeners see the total cash.
			PlayerPrefs.SetInt("TotalCash", playerCsh);
			currentGamescoreInfo.cash = playerCsh;
            // The event args wrap the same ScoreInfo instance that was just updated, so listeners
            // read the new values through it.
            SmashRoadsEvents.TriggerScoreUpdate(null, currentGamescoreEvArgs);
			// The coin sound plays only during a run, so cash set from menus is silent.
			if (isGameStarted)
			{
				SoundManager.Instance.OnCollectedCash();
			}
		}
	}

	/// <summary>
	/// Holds the highest score that the player had ever managed
	/// </summary>
	public int playerHighScore
	{
		get
		{
			// A value of -1 means the best score has not been read yet. The first read loads
			// "HighScore", which defaults to 0.
			if(playerHighSc < 0)
			{
				playerHighSc = PlayerPrefs.GetInt("HighScore", 0);
			}
			return playerHighSc;
		}
		set
		{
			playerHighSc = value;
			PlayerPrefs.SetInt("HighScore", playerHighSc);
		}
	}

	/// <summary>
	/// Current Score of the player
	/// </summary>
	public float playerCurrentScore
	{
		get{
			return playerCurrentSc;
		}
		set{
			// The score is floored to whole units, and the event fires only when that whole number
			// changes. For example, going from 3.2 to 3.9 raises nothing, while 4.0 raises one
			// update.
			int newValue = Mathf.FloorToInt(value);
			if(newValue != playerCurrentSc)
			{
				playerCurrentSc = newValue;
				currentGamescoreInfo.score = playerCurrentSc;
    			SmashRoadsEvents.TriggerScoreUpdate(null, currentGamescoreEvArgs);
			}
		}
	}
	#endregion
	#region Public Methods
	public void SetPlayerStats()
	{
		// This keeps the higher of this run's score and the saved best. It must run before the run
		// info is zeroed below.
		playerHighScore = currentGamescoreInfo.score > playerHighScore ? currentGamescoreInfo.score : playerHighScore;
		// Only the broadcast copy is cleared; playerCsh and the saved total are left as they are.
		currentGamescoreInfo.cash = 0;
		currentGamescoreInfo.score = 0;
	}
	public void SetPlayerCar(UI_SelectableCar selectedCar)
	{
		actualCarToBeInstantiated = selectedCar.actualCarPrefab;
	}
	public void ResetGame()
	{
		ResetCamera();
		if(currentCar)
		{
			Destroy(currentCar.gameObject);
		}
		currentCar = null;
	}
	#endregion
	#region Monobehaviour Methods
	void ResetCamera()
	{
		mainCamera.position = cameraStartingPosition;
		mainCamera.rotation = Quaternion.Euler(cameraStartingRotation);
	}
	void Start()
	{
		currentGamescoreEvArgs = new SmashRoadsEvents.ScoreEventArgs(currentGamescoreInfo);
		// Every time "GamePlay" finishes loading, the fade-in and main menu sequence runs.
		SceneManager.sceneLoaded += (Scene scene, LoadSceneMode mode) => {
			if(scene.name.Equals("GamePlay"))
			{
				StartCoroutine(FadeOutAndLoadGameForFirstTime());
			}
		};

		SmashRoadsEvents.OnGameStateChanged += (sender, e) => {
			switch(e.gameStateSpecs.gameState)
			{
				case SmashRoadsEvents.GameStateInfo.GameState.STARTED:	
				{
					// Setting the score to 0 raises a score update only if the score was not
					// already 0.
					playerCurrentScore = 0;
					tempTimer = 0;
				}
				break;
				case SmashRoadsEvents.GameStateInfo.GameState.ENDED:
				{
					// Clearing these stops both the water check and score accumulation in Update.
					isGameStarted = false;
					currentCarTransform = null;
					UI_Manager.Instance.ShowGameOverPanel();
				}
				break;
			}
		};

		// The camera's pose from Start is the pose ResetCamera restores.
		cameraStartingPosition = mainCamera.position;
		cameraStartingRotation = mainCamera.rotation.eulerAngles;
	}
	void Update()
	{
		if(isGameStarted)
		{
			if(currentCarTransform != null)
			{
				// Dropping below y = -10 counts as falling into water and ends the run with
				// isGameEndNormally false.
				if(currentCarTransform.position.y <-10)
				{
					SmashRoadsEvents.TriggerGameStateChanged(null,
							new SmashRoadsEvents.GameStateChangeEventArgs(
								new SmashRoadsEvents.GameStateInfo(SmashRoadsEvents.GameStateInfo.GameState.ENDED, false)));
					SoundManager.Instance.PlayCarDrownedInWater();
				}
			}
		}
		// This is checked again because the ENDED handlers run synchronously inside the trigger
		// above and clear isGameStarted. A drowned car therefore gains no score on that frame.
		if(isGameStarted)
		{
			// tempTimer adds up the seconds survived, and the score is its floor, so 12.7 s gives
			// a score of 12.
			playerCurrentScore = tempTimer += Time.deltaTime;
			// The car's input is driven from this Update, so it only responds while a run is
			// active.
			currentCar.CarControllerUpdate();
		}
	}
	#endregion
	#region Internal Methods

	public void CreateCar()
	{
        // At most one player car exists; a new one is made only after ResetGame has cleared
        // currentCar.
        if(currentCar == null)
        {
			GameObject actualCar = Instantiate(actualCarToBeInstantiated, vehicleInstantiationPosition, Quaternion.Euler(new Vector3(0, -90, 0)));
			// The controller's Awake runs inside AddComponent, which wires the UI buttons and sets
			// the car accelerating straight away.
			currentCar =  actualCar.AddComponent<SmashRoads_CarController>();
			currentCar.transform.localScale = Vector3.one;
			currentCarTransform = currentCar.transform;
        }
	}
	IEnumerator FadeOutAndLoadGameForFirstTime()
	{
		UI_Manager.Instance.fader.FadeIn();
		yield return new WaitForSeconds(1);
		UI_Manager.Instance.OpenPanelWithDelay(Panel_Enums.PANEL.MAIN_MENU, true);
		SoundManager.Instance.PlayBackgroundMusic();
	}
	/// <summary>
	/// Starts the game by calling GameStateChanged event.
	/// </summary>
	public void StartGame()
	{
		// This guard makes sure STARTED is raised only once per run.
		if(!isGameStarted)
		{
			isGameStarted = true;
        	SmashRoadsEvents.TriggerGameStateChanged(null, 
				new SmashRoadsEvents.GameStateChangeEventArgs(new SmashRoadsEvents.GameStateInfo(SmashRoadsEvents.GameStateInfo.GameState.STARTED)));
		}
	}
	/// <summary>
	/// Loads the game according to the isRestarted flag.
	/// If restarted, an asynchronous loading of the Main scene happens.
	/// </summary>
	/// <param name="isRestarted">Flag that determines whether the game is restarted or not</param>
	public void LoadGame(bool isRestarted)
	{
		// With false, this only stops the run. With true, it also reloads "Main" in single mode,
		// which replaces every loaded scene.
		isGameStarted = false;
		if(isRestarted)
		{
			StartCoroutine(LoadGameScene());
		}
	}
	/// <summary>
	/// starts an async unload process of the scenes contained in this context
	/// </summary>
	/// <returns>The async.</returns>
	/// <param name="scenesName">A list of string contaning the names of scenes to be unloaded</param>
	IEnumerator UnloadSceneAsync(List<string> scenesName)
	{
		for(int i=0; scenesName != null && i < scenesName.Count; i++)
		{
			yield return SceneManager.UnloadSceneAsync(scenesName[i]);
		}
	}
	/// <summary>
	/// Starts a fade in at the UI Module rendering it black then starts an async unloading process regardless of
	/// the numbers of scenes.
	/// </summary>
	/// <returns>The first then load.</returns>
	/// <param name="scenesToBeUnloaded">List of strings scenes to be unloaded.</param>
	/// <param name="scenesToBeLoaded">List of strings scenes to be loaded.</param>
	IEnumerator UnloadFirstThenLoad(List<string> scenesToBeUnloaded = null, List<string> scenesToBeLoaded = null)
	{
		// The fade happens only when a panel other than the main menu is showing.
		if(UI_Manager.Instance.currentPanel != null && UI_Manager.Instance.currentPanel.panel != Panel_Enums.PANEL.MAIN_MENU)
		{
			UI_Manager.Instance.fader.FadeIn();
			yield return new WaitForSeconds(UI_Manager.Instance.delay);
		}
		yield return UnloadSceneAsync(scenesToBeUnloaded);
		yield return LoadSceneAsync(scenesToBeLoaded);
	}
	/// <summary>
	/// Asynchoronously loads the scene then set the GamePlay as the active scene
	/// </summary>
	/// <returns>The async.</returns>
	/// <param name="scenesName">Scenes name.</param>
	public IEnumerator LoadSceneAsync(List<string> scenesName = null)
	{
		for(int i=0; scenesName != null && i < scenesName.Count; i++)
		{
			// Scenes are loaded additively and one after another. "GamePlay" becomes the active
			// scene once it has loaded, so objects created afterwards land in it.
			yield return SceneManager.LoadSceneAsync(scenesName[i], LoadSceneMode.Additive);
			if(scenesName[i].Equals("GamePlay"))
			{
				SceneManager.SetActiveScene(SceneManager.GetSceneByName("GamePlay"));
			}
		}
	}
	/// <summary>
	/// Loads the game scene.
	/// </summary>
	/// <returns>The game scene.</returns>
	IEnumerator LoadGameScene()
	{
		yield return SceneManager.LoadSceneAsync("Main");
	}
	#endregion
}
