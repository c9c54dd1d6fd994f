/*
 * Holds an inspector-assigned array of environment objects and has no logic.
 */
using UnityEngine;

public class environmentList : MonoBehaviour {

	public GameObject[] list;
}
