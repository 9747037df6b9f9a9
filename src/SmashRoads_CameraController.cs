/*
 * When a run ends, zooms the orthographic camera to cameraTargetOrthographicSizeAfterHit over half
 * a second, then after a further half-second delay tweens it back to the size it had at Start.
 */
using UnityEngine;

public class SmashRoads_CameraController : MonoBehaviour
{
	Camera myCamera;
	float cameraStartingOrthographicSize;
    public float cameraTargetOrthographicSizeAfterHit = 8;
	void Start ()
	{
		myCamera = GetComponent<Camera>();
		cameraStartingOrthographicSize = myCamera.orthographicSize;
		SmashRoadsEvents.OnCarHit += OnCarHit;
		SmashRoadsEvents.OnGameStateChanged += OnGameStateChanged;
	}
	void OnGameStateChanged(object sender, SmashRoadsEvents.GameStateChangeEventArgs e)
	{
		if(e.gameStateSpecs.gameState == SmashRoadsEvents.GameStateInfo.GameState.ENDED)
		{
			FocusOnCar();
		}
	}
	/// <summary>
	/// Unsubscribes from the static events so they keep no reference to a destroyed camera.
	/// </summary>
	void OnDestroy()
	{
		SmashRoadsEvents.OnCarHit -= OnCarHit;
		SmashRoadsEvents.OnGameStateChanged -= OnGameStateChanged;
	}
	void OnCarHit(object sender,SmashRoadsEvents.CarHitEventArgs e)
	{
	}
	void FocusOnCar()
	{
		// iTween calls ChangeValue each frame with the tweened size and Completed at the end,
		// which starts the return tween.
		iTween.ValueTo(gameObject, iTween.Hash("from", myCamera.orthographicSize, "to", cameraTargetOrthographicSizeAfterHit, "onupdate", "ChangeValue", "onupdatetarget", gameObject, "oncomplete", "Completed", "time", 0.5f));
	}
	void ChangeValue(float newValue)
	{
		myCamera.orthographicSize = newValue;
	}
	void Completed()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", myCamera.orthographicSize, "to", cameraStartingOrthographicSize, "delay", 0.5f,"onupdate", "ChangeValue", "onupdatetarget", gameObject, "time", 0.5f));
	}
}
