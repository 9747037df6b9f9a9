/*
 * Holds the game's audio sources and plays one per game event, skipping any source left
 * unassigned. MuteAudio toggles all volumes between zero and one.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
	public GameObject audioSources;
	public AudioSource btnClick, carCrash, collectCash, gameEnd, policeSiren, popup, waterSplash, background;
	public bool isAudioMuted = false;

	public void OnBtnClicked()
	{
		if(btnClick)
		{
			btnClick.Play();
		}
	}
	public void OnCarCrashed()
	{
		if(carCrash)
		{
			carCrash.Play();
		}
	}
	public void OnCollectedCash()
	{
		if(collectCash)
		{
			collectCash.Play();
		}
	}
	public void OnGameEnd()
	{
		if(gameEnd)
		{
			gameEnd.Play();
		}
	}
	public void PlayPoliceSiren()
	{
		if(policeSiren)
		{
			policeSiren.Play();
		}
	}
	public void OnShowPopup()
	{
		if(popup)
		{
			popup.Play();
		}
	}
	public void PlayCarDrownedInWater()
	{
		if(waterSplash)
		{
			waterSplash.Play();
		}
	}

	/// <summary>
	/// Each call flips the mute state: the first sets every volume to 0, the next back to 1,
	/// whatever levels were set before.
	/// </summary>
	public void MuteAudio()
	{
		isAudioMuted = ! isAudioMuted;
		background.volume =  isAudioMuted  ? 0 : 1;
		btnClick.volume = isAudioMuted  ? 0 : 1;
		carCrash.volume = isAudioMuted  ? 0 : 1;
		collectCash.volume = isAudioMuted  ? 0 : 1;
		gameEnd.volume = isAudioMuted  ? 0 : 1;
		policeSiren.volume = isAudioMuted  ? 0 : 1;
		popup.volume = isAudioMuted  ? 0 : 1;
		waterSplash.volume = isAudioMuted  ? 0 : 1;
	}
	public void PlayBackgroundMusic()
	{
		background.Play();
	}
}
