/*
 * Drives the player car by setting the pressing flags of the on-screen RCC buttons from code.
 * GameManager calls CarControllerUpdate each frame while a run is going. A collision not tagged
 * Rev raises a car-hit event that holds off acceleration for a while, and a Police collision
 * starts a timer after which nearby police end the run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//   @Description: This class handles player car methods and control interactions such as directional controls
public class SmashRoads_CarController : MonoBehaviour
{
	public BoxCollider[] mySpawnPoints;
	public RCC_UIController brake, race, left, right;
	public LayerMask layerMask;
	bool isCalculating;

	public float carReverseDelay = 2;
	public float policeCatchTimer= 2;
	bool isForwardEnabled = true;
	float screenHalf;
	bool isCoroutineRunning;
	void Awake()
	{
		SmashRoadsEvents.OnCarHit += OnCarHitEvent;
		SmashRoadsEvents.OnGameStateChanged += OnGameStateChanged;
		// Awake needs UI_Manager and its RACE_CONTROL panel to exist already, since
		// GameManager.CreateCar adds this component at runtime.
		Transform raceControlPanel = UI_Manager.Instance.panels[Panel_Enums.PANEL.RACE_CONTROL].transform;
		race = raceControlPanel.FindChild("Gas").GetComponent<RCC_UIController>();
		brake = raceControlPanel.FindChild("Brake").GetComponent<RCC_UIController>();
		left = raceControlPanel.FindChild("Left").GetComponent<RCC_UIController>();
		right = raceControlPanel.FindChild("Right").GetComponent<RCC_UIController>();
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<RCC_CarControllerV3>().enabled = true;
		// Starts with gas held so the car moves forward as soon as it spawns.
		race.pressing = true;
		brake.pressing = false;
		FindObjectOfType<RCC_AIWaypointsContainer>().target = this.transform;
		// Screen.width / 2 is integer division, e.g. a width of 1081 gives 540, which
		// CarControllerUpdate compares to the mouse x to pick left or right.
		screenHalf = Screen.width / 2;
		layerMask = 1 << 10;
		mySpawnPoints = transform.FindChild("MySpawnPoints").GetComponentsInChildren<BoxCollider>();
	}
	void OnDestroy()
	{
		SmashRoadsEvents.OnCarHit -= OnCarHitEvent;
		SmashRoadsEvents.OnGameStateChanged -= OnGameStateChanged;
	}
	void OnGameStateChanged(object sender, SmashRoadsEvents.GameStateChangeEventArgs e)
	{
		switch(e.gameStateSpecs.gameState)
		{
			case SmashRoadsEvents.GameStateInfo.GameState.ENDED:
			{
				GetComponent<RCC_CarControllerV3>().enabled = false;
				GetComponent<Rigidbody>().isKinematic = true;
			}
			break;
		}
	}
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.CompareTag("Coin"))
		{
			col.gameObject.SetActive(false);
			// Goes through the playerCash setter, which saves the total and raises a score update.
			GameManager.Instance.playerCash += 5;
		}
	}
	void OnCollisionEnter(Collision col)
	{
		if(GameManager.Instance.isGameStarted)
		{
			if(!col.gameObject.CompareTag("Rev"))
			{
				SmashRoadsEvents.TriggerCarHit(null, new SmashRoadsEvents.CarHitEventArgs(new SmashRoadsEvents.CarHitInfo()));
				if(col.gameObject.CompareTag("Police"))
				{
					StartCoroutine(CalculateTimer());
				}
			}
		}
	}
	IEnumerator CalculateTimer()
	{
		if(GameManager.Instance.isGameStarted && !isCalculating)
		{
			isCalculating = true;
 			// isCalculating stops a second police collision during this wait from starting another
 			// check.
 			yield return new WaitForSeconds(policeCatchTimer);
			/// Radially casts to all objects based on a given position
			Collider[] surroundingVehicles = Physics.OverlapSphere(transform.position, 5, layerMask);
			bool captured = false;
			// The loop stops at the first police car found, and runs only while the run is still
			// going, so ENDED is raised only once.
			for (int i = 0; GameManager.Instance.isGameStarted && i < surroundingVehicles.Length && !captured; i++)
			{
				if(surroundingVehicles[i].gameObject.CompareTag("Police"))
				{
					captured = true;
					SmashRoadsEvents.TriggerGameStateChanged(null,
							new SmashRoadsEvents.GameStateChangeEventArgs(
								new SmashRoadsEvents.GameStateInfo(SmashRoadsEvents.GameStateInfo.GameState.ENDED, true)));
					SoundManager.Instance.OnGameEnd();
				}
			}
			isCalculating = false;
		}
	}
	public void CarControllerUpdate()
	{
		// The right button takes priority over the left. With neither held, steering is released
		// and gas pressed, unless a recent hit has cleared isForwardEnabled.
		if(Input.GetMouseButton(1))
		{
			Reverse();
		}
		else if(Input.GetMouseButton(0))
		{
			if(Input.mousePosition.x < screenHalf)
			{
				Left();
			}
			else
			{
				Right();
			}
		}
		else if(isForwardEnabled)
		{
			Normal();
			Forward();
		}
	}
	void OnCarHitEvent(object sender,SmashRoadsEvents.CarHitEventArgs ev)
	{
		if(IsInvoking("OnCarHit"))
		{
			CancelInvoke("OnCarHit");
		}
		// A hit that arrives while OnCarHit is still running returns at once because of
		// isCoroutineRunning.
		StartCoroutine("OnCarHit");
	}
	
	void Reverse()
	{
		race.pressing = false;
		brake.pressing = true;
	}
	void Forward()
	{
		brake.pressing = false;
		race.pressing = true;
	}
	void Left()
	{
		left.pressing = true;
		right.pressing = false;
	}
	void Right()
	{
		left.pressing = false;
		right.pressing = true;
	}
	void Normal()
	{
		left.pressing = false;
		right.pressing = false;
	}
	IEnumerator OnCarHit()
	{
		if(!isCoroutineRunning)
		{
			isCoroutineRunning = true;
			// With isForwardEnabled cleared, CarControllerUpdate leaves gas and brake as they are
			// for carReverseDelay seconds instead of pressing gas.
			isForwardEnabled = false;
			yield return new WaitForSeconds(carReverseDelay);
			isForwardEnabled = true;
			Forward();
			// The extra three seconds stop further hits from restarting the sequence just after it
			// ends.
			yield return new WaitForSeconds(3);
			isCoroutineRunning = false;
		}
	}
}
