/*
 * Animated share picture. Setting stores a texture to apply at the next Show, and Show plays the
 * in animation, calls the listener, waits the given time and plays the out animation.
 */
using UnityEngine;
using System.Collections;

public class shareImage : MonoBehaviour {

	private bool bChange = false;
	public tk2dSpriteFromTexture picture;

	public Texture2D sharetexture;
	
	public float rate = 0;

	Transform target = null;

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// Scale shrinks as rate grows, floored at 0.01, so rate 0.25 gives 0.75; at rate 1 the
		// object reaches target and hides itself.
		float scale = Mathf.Max(1f - rate, 0.01f);
		transform.localScale = new Vector3( scale, scale, scale );

		if( target != null ) {

			transform.position = Vector3.Lerp( transform.parent.position, target.position, rate );
		}

		if( rate == 1f ) {

			gameObject.SetActive( false );
		}
	}

	public void Setting( Texture2D texture ) {
	
		sharetexture = texture;
		bChange = true;
	}

	float m_waitTime;
	System.Action m_ShareListener;
	public void Show( Transform target, float time, System.Action listener ) {

		SoundManager.PlaySound("camera");

		rate = 0f;

		this.target = target;

		gameObject.SetActive( true );
		m_waitTime = time;
		m_ShareListener = listener;
		StartCoroutine( playAni() );

		// The sprite is rebuilt at 80 pixels per meter only when a new texture was set since the
		// last Show.
		if( bChange ) {
			picture.texture = sharetexture;
			picture.spriteCollectionSize.pixelsPerMeter = 80f;
			picture.ForceBuild();
			bChange = false;
		}

	}

	IEnumerator playAni() {

		animation.Play("shareImage_in");

		yield return null;

		while( animation.IsPlaying("shareImage_in") ) {

			yield return null;

		}

		if( m_ShareListener != null ) {

			m_ShareListener();

		}


		yield return new WaitForSeconds( m_waitTime );

		animation.Play("shareImage_out");

		yield return null;

		while( animation.IsPlaying("shareImage_out") ) {

			yield return null;
			
		}

	}
	
	
}
