/*
 * Instantiates the PersistentSingletons resource once per run, keeping it across scene loads with
 * a static flag.
 */
using UnityEngine;

using Object = UnityEngine.Object;
using System;
public class MainMenuManager : MonoBehaviour
{
	public static bool isSoundOn = true;
	static bool isFirstTime = true;
	void Awake()
	{
		if(isFirstTime)
		{
			Object persistentSingletons = Object.Instantiate(Resources.Load("PersistentSingletons"));
			DontDestroyOnLoad(persistentSingletons);
			isFirstTime = false;
		}
	}
}
