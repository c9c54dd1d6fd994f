/*
 * Startup scene that optionally clears saved data and then reads the first name from the manager's
 * hack package list. With no name it waits for store products, initializes sound and loads the
 * "loading" level; with a name it shows a message and quits when the message is acknowledged.
 * Escape saves preferences and ends the process.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;

public class first : MonoBehaviour {

	public float fElapsed = 0f;
	public bool bClear;
	void Start () 
	{
		if(bClear == true)
		{
			PlayScene.ClearData();
		}

		StartCoroutine(GoLoading());
	}

	IEnumerator GoLoading()
	{
		JSONObject hackListObj = new JSONObject(BelraTroManager.instance.getHackPackage());
		string hackPackageName = string.Empty;
		if( hackListObj.list.Count > 0 ) 
		{
			hackPackageName = hackListObj.list[0].str;
		}
		if( string.IsNullOrEmpty(hackPackageName) )
		{
			// The wait is capped at ten seconds of frame time, so the level loads even if products
			// never report ready.
			while( !BelraTroManager.instance.IsReadyProduct() && fElapsed < 10.0f )
			{
				fElapsed += Time.deltaTime;
				yield return null;
			}

			SoundManager.InitResource();
			Application.LoadLevel("loading");
		}
		else
		{
			BelraTroManager.instance.SystemMessageOk( "HACK DETECTED:" + hackPackageName, delegate(bool result){
				Application.Quit();
			});

			yield break;
		}
	}

	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			PlayerPrefs.Save();
			Process myProcess = Process.GetCurrentProcess();
			ProcessThreadCollection threads = myProcess.Threads; 
			foreach (ProcessThread thread in threads) {
				thread.Dispose();
			}
			myProcess.Kill();



		}
	
	}
}
