using UnityEngine;
using System;
/// <summary>
/// These events are static, so they outlive scenes. Subscribers that get destroyed need to
/// unsubscribe in OnDestroy.
/// </summary>
public class SmashRoadsEvents : MonoBehaviour
{
	/// <summary>
	/// Event broadcaster message object containing reference to the GameStateChangeEventArgs
	/// </summary>
	public static event EventHandler<GameStateChangeEventArgs> OnGameStateChanged;
	/// <summary>
    /// Event broadcaster message object containing reference to the CarHitEventArgs. Broadcast when any spawned obstacle triggered.
    /// </summary>
    public static event EventHandler<CarHitEventArgs> OnCarHit;
	/// <summary>
	/// Event broadcaster message object containing reference to the ScoreEventArgs
	/// </summary>
	public static event EventHandler<ScoreEventArgs> OnScoreUpdated;
	/// <summary>
	/// Event broadcaster message object containing reference to the PoliceCarGeneratedEventArgs
	/// </summary>
	public static event EventHandler<PoliceCarGeneratedEventArgs> OnPoliceCarGenerated;
		
	public static void TriggerPoliceCarGenerated(object sender, PoliceCarGeneratedEventArgs args)
	{
		// Raising an event with no subscribers does nothing.
		if(OnPoliceCarGenerated != null)
		{
			OnPoliceCarGenerated(sender, args);
		}
	}
	/// <summary>
	/// Calls the event delegate with the GameStateChangeEventArgs object
	/// </summary>
	/// <param name="sender">Sender's identification</param>
	/// <param name="args">Game State Change Args.</param>
	public static void TriggerGameStateChanged(object sender, GameStateChangeEventArgs args)
	{
		// Handlers run synchronously, so any state they change is already in place when this
		// returns.
		if(OnGameStateChanged != null)
		{
			OnGameStateChanged(sender, args);
		}
	}
	/// <summary>
	/// Calls the event delegate with the CarHitEventArgs object
	/// </summary>
	/// <param name="sender">Sender's identification</param>
	/// <param name="args">Car Hit Args.</param>
	public static void TriggerCarHit(object sender, CarHitEventArgs args)
	{
		if(OnCarHit != null)
		{
			OnCarHit(sender, args);
		}
	}
	/// <summary>
	/// Calls the event delegate with the ScoreEventArgs object
	/// </summary>
	/// <param name="sender">Sender's identification</param>
	/// <param name="args">Score Args.</param>
	public static void TriggerScoreUpdate(object sender, ScoreEventArgs args)
	{
		if(OnScoreUpdated != null)
		{
			OnScoreUpdated(sender, args);
		}
	}
	/// <summary>
	/// Container for event data which is sent when a CarHit New event was triggered
	/// </summary>
	public class CarHitEventArgs : EventArgs
	{
        /// <summary>
        /// The vehicle hit info.
        /// </summary>
        CarHitInfo carHitSpecs;

        public CarHitEventArgs(CarHitInfo info)
		{
			carHitSpecs = info;
		}
	}
	/// <summary>
	/// Container for event data which is sent when a GameState event is called
	/// </summary>
	public class GameStateChangeEventArgs : EventArgs
	{
		public GameStateInfo gameStateSpecs;
		public GameStateChangeEventArgs(GameStateInfo info)
		{
			gameStateSpecs = info;
		}
	}
	/// <summary>
	/// Container for event data which is sent when a Score event is called
	/// </summary>
	public class ScoreEventArgs : EventArgs
	{
		/// <summary>
		/// GameManager passes one shared instance, so its fields always reflect the latest score
		/// and cash.
		/// </summary>
		public ScoreInfo scoreSpecs;
		public ScoreEventArgs(ScoreInfo info)
		{
			scoreSpecs = info;
		}
	}
	/// <summary>
	/// Container for event data which is sent when a PoliceCarGenerated event is called
	/// </summary>
	public class PoliceCarGeneratedEventArgs : EventArgs
	{
		public PoliceCarGeneratedEventArgs()
		{

		}
	}
	/// <summary>
	/// A class with the sole purpose of broadcasting info of the vehicle game states.
	/// </summary>
	[System.Serializable]
	public class GameStateInfo
	{
		public GameState gameState;
		public bool isGameEndNormally = false;

		/// <summary>
		/// Only STARTED and ENDED are acted on by the game manager, car and camera.
		/// </summary>
		public enum GameState
		{
			STARTED,
			ENDED,
			PAUSED,
			RESUMED
		}

		/// <summary>
		/// Falling into water passes false; being caught by police passes true.
		/// </summary>
		public GameStateInfo(GameState gs, bool gameEndNormally = true)
		{
			gameState = gs;
			isGameEndNormally = gameEndNormally;
		}
	}
	/// <summary>
	/// A class with the sole purpose of broadcasting info of of the vehicle hit events.
	/// </summary>
	[System.Serializable]
	public class CarHitInfo
	{
		
	}
	/// <summary>
	/// A class with the sole purpose of broadcasting of the info of the current cash and current score
	/// </summary>
	public class ScoreInfo
	{
		/// <summary>
		/// The score is in whole seconds survived, and cash is the saved total.
		/// </summary>
		public int score;
		public int cash;
	}
	public class PoliceCarInfo
	{
		
	}
}
