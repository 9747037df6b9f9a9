// Stand-ins for the vehicle physics library (RCC): the three classes the game wires. Vehicle physics
// is not rebuilt.
using UnityEngine;

public class RCC_UIController : MonoBehaviour
{
	public bool pressing;
}

public class RCC_CarControllerV3 : MonoBehaviour { }

public class RCC_AIWaypointsContainer : MonoBehaviour
{
	public Transform target;
}
