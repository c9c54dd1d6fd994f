/*
 * Holds an inspector-assigned array of background objects and has no logic.
 */
using UnityEngine;

public class bgList : MonoBehaviour {

	public GameObject[] backgroundList;
}
