/*
 * Holds the trail prefabs that player picks by the skin's trail type index.
 */
using UnityEngine;

public class rainbowTrailList : MonoBehaviour {

	public GameObject[] list;
}
