using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	/// <summary>
	/// The live T, found the first time it is read and again once that one has been destroyed
	/// </summary>
	public static T Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
