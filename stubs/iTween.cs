// Stand-in for iTween (the tweening library): ValueTo with from, to, time, delay, onupdate,
// onupdatetarget and oncomplete, moving the value linearly frame by frame on the engine stand-in.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.Run(args));
	}

	// After the delay, sends the value to onupdate each frame, the end value last, then calls oncomplete.
	IEnumerator Run(Hashtable args)
	{
		float from = Convert.ToSingle(args["from"]), to = Convert.ToSingle(args["to"]);
		float time = Convert.ToSingle(args["time"] ?? 1f), delay = Convert.ToSingle(args["delay"] ?? 0f);
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		var updateTarget = (GameObject)(args["onupdatetarget"] ?? gameObject);
		for (float elapsed = 0; elapsed < time; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			updateTarget.SendMessage((string)args["onupdate"], from + (to - from) * Math.Min(elapsed / time, 1));
		}
		if (args["oncomplete"] != null)
		{
			gameObject.SendMessage((string)args["oncomplete"]);
		}
	}
}
