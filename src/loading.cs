/*
 * Loading scene that starts the play scene at once. On Escape it saves PlayerPrefs, disposes the
 * process thread objects and kills the current process.
 */
using UnityEngine;
using System.Diagnostics;

public class loading : MonoBehaviour {

	// Use this for initialization
		
	void Start () {
	
		Application.LoadLevel("play");
	}
	
	// Update is called once per frame
	void Update () {
		
		if( Input.GetKeyDown(KeyCode.Escape) ) {
			
			PlayerPrefs.Save();
			
			ProcessThreadCollection currentThreads = System.Diagnostics.Process.GetCurrentProcess().Threads;
			foreach( ProcessThread thread in currentThreads )
			{
				thread.Dispose();
			}
			
			System.Diagnostics.Process.GetCurrentProcess().Kill();

		}
	}
}
