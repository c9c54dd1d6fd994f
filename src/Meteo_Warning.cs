/*
 * Shows a warning sprite on a camera at local height 5.5, with its world x following a meteo
 * transform. After Hide, it detaches, removes its first child and fades out, then destroys itself.
 */
using UnityEngine;

public class Meteo_Warning : MonoBehaviour
{
	private bool hide;
	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}
	
	/// <summary>
	/// Update reads meteo, so this must run before the object is active.
	/// </summary>
	public void Show(Transform meteo,Transform attachCamera)
	{
		this.meteo = meteo;
		transform.parent = attachCamera;
		transform.localPosition = new Vector3(0,5.5f,1);
		
		gameObject.SetActive(true);
		Vector3 pos = transform.position;
		pos.x = meteo.position.x;
		transform.position = pos;
	}
	
	public void Hide()
	{
		transform.parent = null;
		hide=true;
		Destroy(transform.GetChild(0).gameObject);
	}
	
	void Setting()
	{
		Vector3 pos = transform.position;
		pos.x = meteo.position.x;
		transform.position = pos;
	}
	
	void Update()
	{
		if (hide) {
			Color c = sprite.color;
			// Alpha drops by 2 per second, so a fully opaque sprite is gone in about half a
			// second.
			c.a -= Time.deltaTime*2;
			sprite.color = c;
			
			if(c.a<=0)
				Destroy(gameObject);
		}
		else
		{
			Vector3 pos = transform.position;
			pos.x = meteo.position.x;
			transform.position = pos;
		}
	}
	
	private tk2dSprite sprite;
	private Transform meteo;
}
