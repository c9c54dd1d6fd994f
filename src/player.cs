/*
 * Drives the player piece. Start builds the skin, background, trail and map, and MoveTarget
 * launches a hop to a tile with its move animation. Update turns touches into hops and places the
 * piece between beginPos and targetPos by rate plus addY. It also scores by height and chains
 * automatic hops while a rainbow or start boost lasts. The super flag marks those automatic hops,
 * and while it is set, meteors, enemies and falling behind the camera cannot kill. Die runs
 * DieProcess once, which captures a render texture for the game-over screen.
 */
using UnityEngine;
using System.Collections;

public class player : MonoBehaviour {

	public Transform rootTrans;
	private bool die = false;
	public tile Target = null;
	public int score = 0;

	public int maxscore_now = 0;
	public int maxscore_old = 0;


	public tk2dTextMeshPack m_gold;
	public tk2dTextMeshPack m_score;

	public tk2dTextMeshPack m_max_score;

	public float rate = 1;
	public float addY = 0;

	public Vector3 beginPos = Vector3.zero;
	public Vector3 targetPos = Vector3.zero;

	public FollowCamera follow;

	public bgList bg_list;
	public environmentList environment_list;
	public rainbowTrailList rainbowTrail_list;

	public Map map;
	public title title;

	public skin m_skin;

	float rainbowSpeed = 1f;
	int rainbowCount = 0;
	int until = 0;

	public bool start = false;

	public bool super = false;

	public GameObject rainbowTrail;
	public GameObject rainbowTrail_boost;

	public Transform finger;

	public Camera shareCamera;


	public tk2dTextMeshPack name_down;

	bool bTrial;

	bool bFirstPlay = false;

	public Pause m_pause;

	bool isSuper() {

		return ( super );
	}

	// Use this for initialization
	void Start () {

		// A stored best score of zero marks a first play, which later moves the finger marker to a
		// cleared tile ahead.
		if( PlayScene.s_playerData.max_score.i == 0 )
			bFirstPlay = true;

		stopRainbow = null;

		addY = 0f;
		rate = 1f;

		beginPos = transform.position;
		targetPos = transform.position;

		// trial check
		if( PlayScene.s_trial.i > 0 ) bTrial = true;
		else bTrial = false;

		// trial and haveCharList check
		if( !bTrial && PlayScene.s_playerData.skinType.i == 2 && !PlayScene.s_playerData.ContainHaveChar( PlayScene.s_playerData.skinIndex.i ) ) {

			// Outside a trial, a selected lottery skin the player does not own falls back to skin
			// type 0, and the change is saved.
			PlayScene.s_playerData.skinType.i = 0;
			PlayScene.SaveData();
		}

		shareCamera.gameObject.SetActive(false);

		m_skin.Setting();

		GameObject bg = Instantiate( bg_list.backgroundList[ m_skin.m_skinState.m_bgType ] ) as GameObject;
		bg.transform.parent = rootTrans;
		bg.SetActive( true );

		if( m_skin.m_skinState.m_bgEffectType != 0 ) {
		
			GameObject bgeffect = Instantiate( environment_list.list[ m_skin.m_skinState.m_bgEffectType ] ) as GameObject;
			bgeffect.transform.parent = follow.transform;
			bgeffect.transform.localPosition = environment_list.list[ m_skin.m_skinState.m_bgEffectType ].transform.localPosition;
			bgeffect.SetActive( true );
		}

		rainbowTrail = Instantiate( rainbowTrail_list.list[ m_skin.m_skinState.m_rainbowTrailType ] ) as GameObject;
		rainbowTrail.transform.parent = transform;
		rainbowTrail.transform.localPosition = rainbowTrail_list.list[ m_skin.m_skinState.m_rainbowTrailType ].transform.localPosition;
		rainbowTrail.SetActive( false );

		// until is the score the start boost runs to; while score is below it, Update keeps
		// hopping along rainbow tiles by itself.
		until = PlayScene.GetStartBoost();
		if( until > 0 ) {

			map.SettingBoost();
		
		} else {

			map.Setting( 0, 0, 10 );
		}

		tile start = map.tileList[ "0,0" ];

		if( until == 0 ) start.ClearTile();

		finger.localPosition = start.transform.localPosition;

		this.start = false;

		maxscore_now = PlayScene.s_playerData.max_score.i;
		maxscore_old = PlayScene.s_playerData.max_score.i;

		// Each play uses up one trial; the count is lowered and saved after bTrial was already
		// read above.
		if( PlayScene.s_trial.i > 0 ) {

			PlayScene.s_trial.i--;
			PlayScene.SaveData();
		}

		string charName = m_skin.GetCharName();

		if( charName == "base" ) {
		
			name_down.SetText( GameSingleton<Localizing>.instance.GetText("title_down") );

		} else {

			string nameText = GameSingleton<Localizing>.instance.GetText( charName );

			// For Korean, one of two suffixes is appended, depending on whether the last
			// character's code minus 16 is a multiple of 28; for example, code 44 gives 28, so the
			// shorter suffix is used.
			if(GameSingleton<Localizing>.instance.LanguageType() == Localizing.LocalType.kr){
				char lastChar = nameText[nameText.Length-1];
				if((lastChar-16) % 28 ==0) nameText += "여";
				else nameText += "이여";
			}

			name_down.SetText( nameText );


		}
	}

	void MoveTarget( tile target ) {

		string sound = m_skin.m_skinState.m_move_sound;
		if(!string.IsNullOrEmpty(sound)){
			SoundManager.PlaySound(sound);
		}

		follow.stop = false;

		Target = target;

		beginPos = transform.position;
		targetPos = Target.transform.position;

		// Distance is clamped to 3..20, and the move speed below is 5/distance capped at 1: a hop
		// of 2 units plays at 1, 10 units at 0.5, and 25 units at 0.25.
		float distance = Mathf.Clamp( Vector2.Distance( targetPos, beginPos ), 3f, 20f );

		addY = 0;
		rate = 0;
		Target.effect = false;

		// Only targets with index 0 or more reach this block. On the first step it reads the
		// speed, boost and chance upgrades, and it then extends the map around the target.
		if( Target.index > -1 ) {

			if( !start ) {

				rainbowSpeed = PlayScene.GetRainbowSpeed();

				until = PlayScene.GetStartBoost();

				map.addRainbowChance = PlayScene.GetRainbowMore();
				map.addGoldChance = PlayScene.GetAddGoldChance();
			}

			if( bFirstPlay ) {

				bFirstPlay = false;

				// Wraps the line into 0..4 even when negative and looks three steps ahead; for
				// example, line -2 and index 4 give the key "3,7", which must exist in tileList.
				string line = (target.line % 5 + 5) % 5 + "," + (target.index + 3);
				tile first = map.tileList[ line ];
				first.ClearTile();

				finger.localPosition = first.transform.localPosition;

			} else {
			
				finger.gameObject.SetActive( false );
			}

			start = true;

			map.Setting( Target.index, Target.line, 10 );
	
			GameSingleton<BelraTroManager>.instance.AchievementUnlockFromIdx(BelraTroManager.Achievement.first_step);
		}

		animation.Stop();
		animation.Rewind();

		if( isSuper() ) {

			animation["move_super"].speed = rainbowSpeed;
			animation.Play("move_super");

			if( m_skin.m_skinState.moveType != SkinState.MoveType.FreeRotate )
				m_skin.animation.Play("skin_move_spuer");

		} else {
		
			animation["move"].speed = Mathf.Clamp( 5f / distance, 0f, 1f );
			animation.Play("move");

			if( m_skin.m_skinState.moveType != SkinState.MoveType.FreeRotate ) {
				m_skin.animation["skin_move"].speed = Mathf.Clamp( 5f / distance, 0f, 1f );
				m_skin.animation.Play("skin_move");

			}
		}

		title.gameObject.SetActive(false);
	}

	delegate bool TouchCallback(Vector2 touchPos);
	/// <summary>
	/// Visits touches from the last index down and stops at the first Began touch the callback
	/// accepts, so one frame starts at most one hop.
	/// </summary>
	void GetTouch(TouchCallback touchCheck)
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			int check = Input.touchCount - i - 1;
			if(Input.touches[check].phase == TouchPhase.Began)
			{
				if(touchCheck(Input.touches[check].position))
					break;
			}
		}
	}

	// Update is called once per frame
	void Update () {


		m_gold.SetText( PlayScene.s_playerData.gold.ShowStr );
		m_score.SetText( score.ToString() );
		m_max_score.SetText( PlayScene.s_playerData.max_score.ShowStr );

		if( !title.IsAblePlay() ) {

			return;

		}

		if( !m_pause.gameObject.activeSelf && !gameOver.gameObject.activeSelf && Input.GetKeyDown( KeyCode.Escape ) ) {
		
			m_pause.gameObject.SetActive( true );
		}



		// This is where the piece belongs this frame: rate 0 is beginPos and 1 is targetPos, with
		// addY added to y and z lowered by 0.3.
		Vector3 position = Vector3.Lerp( beginPos, targetPos, rate );
		position.y += addY;
		position.z = position.z -0.3f;

		if( !die && !isSuper() ) {

			if( !start || score >= until ) {

			GetTouch(delegate (Vector2 touchPos) {
					Vector2 pos = Camera.main.ScreenToWorldPoint(touchPos);

					Ray2D mRay = new Ray2D(pos, Vector2.zero);
					float mDistance = 100f;
					
					RaycastHit2D[] testHit = Physics2D.RaycastAll(mRay.origin, mRay.direction);
					
					Collider2D targetCollider = null;
					
					for (int i = 0; i < testHit.Length; i++) {
						Collider2D col = testHit[i].collider;
						
						if (col != null) {
							// The tile the piece already targets is skipped, so a tap picks a
							// different tile; among the rest, the nearest hit tagged tile wins.
							if (Target != null && Target.baseImage.collider2D == col)
								continue;
							
							if (col.CompareTag("tile") && testHit[i].distance < mDistance) {
								targetCollider = col;
								mDistance = testHit[i].distance;
							}
						}
					}

				if (targetCollider != null) {
					tile tmp = targetCollider.transform.parent.GetComponent<tile>();
					
					// A tile hit is consumed even mid-hop, but the piece moves only once rate is
					// past 0.9, so taps early in a hop are dropped.
					if( rate > 0.9f ) {
						Target = tmp;
						MoveTarget(Target);
					}

					return true;
				}
				return false;
			});

				}

		}
		
		if( Target != null ) {
		
			targetPos = Target.transform.position;
			
			// Past 80% of the hop the landing resolves. A normal tile plays and, if it is a bonus,
			// starts 7 plus the upgrade count rainbow hops; a game-over tile kills the player.
			if( rate > 0.8f && score >= until && Target != null ) {

				if( !Target.m_bGameover ) {

					Target.Play();
					
					if( !super && Target.bonus ) {

						SoundManager.PlaySound("rainbow");
						rainbowCount = 7 + PlayScene.GetAddRainbowCount();
						super = true;
					}

				} else {

					Target.PoisonPlay();
					Die(false);
				}
				
			}
			
			if( rate > 0.9f && Target != null )

			{
				if( !Target.down ) {

					// The down flag makes this run once per tile. Under 10 points the delay is 5,
					// and from 10 to 29 it shrinks linearly: score 20 gives Lerp(0,1,0.5) = 0.5.
					// From 30 on, the tile keeps its own delay.
					if( score < 10 ) {

						Target.delay = 5f;
						
					} else if( score < 30 ) {
						
						Target.delay = Mathf.Lerp( 0f, 1f, ( 30f - score ) / 20f );
					}
				}

				Target.down = true;
			}
			
		// At the end of a hop the next step is chosen in order: boost hops while score is below
		// until, then remaining rainbow hops, then ending super with a delayed trail cleanup, and
		// otherwise stopping the camera once no cleanup is pending.
		if( rate == 1 && Target != null && !Target.m_bGameover ) {
				
				if( score < until ) {

					super = true;
					MoveTarget( map.NextRainbowTilePower( Target, until ) );

					if( stopRainbow != null ) {
						StopCoroutine( stopRainbow );
						stopRainbow = null;
					}

					rainbowTrail_boost.transform.parent = transform;
					rainbowTrail_boost.transform.localPosition = Vector3.zero + new Vector3( 0f, 0f, 0.1f );
					rainbowTrail_boost.SetActive( true );

			} else if( rainbowCount > 0 ) {
				
				super = true;
				MoveTarget( map.NextRainbowTile( Target ) );

					if( stopRainbow != null ) {
						StopCoroutine( stopRainbow );
						stopRainbow = null;
					}

					rainbowTrail.transform.parent = transform;
					rainbowTrail.transform.localPosition = Vector3.zero + new Vector3( 0f, 0f, 0.1f );
					rainbowTrail.SetActive( true );
					rainbowCount--;
					
			} else if( super ) {
				
				if( rainbowTrail_boost.activeSelf ) {

					Target.delay = 5f;
				
				} else {
						
					Target.delay = 1f;
				}

					Target.RainbowPlay();
					super = false;
					
					follow.stop = false;
					
					stopRainbow = WaitDeleteRainbow();
					StartCoroutine( stopRainbow );
					
				} else if( stopRainbow == null ) {
					
					follow.stop = true;
				}
			}
		}

		// Score never goes down; it is the highest whole y reached, e.g. y 12.7 gives 12.
		score = Mathf.Max( score, (int)position.y );

		if( score > maxscore_now ) {

			maxscore_now = score;
			PlayScene.s_playerData.max_score.i = score;
		}

		if( !die ) {

			Vector3 originPos = transform.position;

			switch(m_skin.m_skinState.moveType) {

				case SkinState.MoveType.DirRotate :

					// DirRotate skins stand upright at either end of a hop and otherwise tilt
					// along this frame's step, mirrored in x when hopping right.
					if( rate == 0f || rate == 1f ) {

						transform.localRotation = Quaternion.Euler( new Vector3(0f,0f,0f) );

					} else {

						if( targetPos.x - beginPos.x < 0 ) {

							transform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, Vector2.Angle( new Vector2( 0 ,1f ) , ( position - originPos ) ) ) );
							transform.localScale = new Vector3( 1f, 1f, 1f );

						} else {

							transform.localRotation = Quaternion.Euler( new Vector3( 0f, 0f, -Vector2.Angle( new Vector2( 0 ,1f ) , ( position - originPos ) ) ) );
							transform.localScale = new Vector3( -1f, 1f, 1f );
						}
					}

				break;

				case SkinState.MoveType.FreeRotate :

					if( rate == 0f || rate == 1f ) {

					} else {

						if( targetPos.x - beginPos.x < 0 ) {

							transform.Rotate( 0f, 0f, Time.deltaTime * m_skin.m_skinState.value );
							
						} else {
							
							transform.Rotate( 0f, 0f, Time.deltaTime * -m_skin.m_skinState.value );
						}
					}

				break;
			}
			
			if( originPos != position )	transform.position = position;
		}
	
		// Outside super hops, being more than 8.2 units below the follow camera's y counts as a
		// fall death.
		if( !isSuper() ) {

			if( follow.transform.position.y - transform.position.y > 8.2f ) {
			
				Die( true );
			}
		}

		
	}

	/// <summary>
	/// Detaches both trails so they stay put in the world and hides them a second later. It then
	/// clears the handle and stops the camera if the piece is resting at rate 1.
	/// </summary>
	IEnumerator WaitDeleteRainbow() {

		rainbowTrail.transform.parent = null;
		rainbowTrail_boost.transform.parent = null;

		yield return new WaitForSeconds(1f);

		rainbowTrail.SetActive( false );
		rainbowTrail_boost.SetActive(false);

		stopRainbow = null;

		if( rate == 1f ) {

			follow.stop = true;
		}
	}

	void Die( bool drop ) {

		if( !die ) {
		
			transform.localRotation = Quaternion.identity;
			die = true;

			StartCoroutine( DieProcess( drop ) );
		}
	}

	IEnumerator stopRainbow = null;

	IEnumerator DieProcess( bool drop ) {

		shareCamera.gameObject.SetActive(true);
	
		Target = null;
		animation.Stop();

		animation.Play("die");

		m_skin.animation.Play("skin_die");


		if( m_skin.m_skinState != null ) m_skin.m_skinState.Die();

		if( drop ) {

			SoundManager.PlaySound("die_drop");

			yield return new WaitForSeconds( 0.75f );

		} else {

			SoundManager.PlaySound("die_crash");

			yield return new WaitForSeconds( 0.1f );
		}

		// Waiting for end of frame lets the frame finish rendering before ReadPixels copies rt
		// into the texture given to the game-over screen.
		yield return new WaitForEndOfFrame();

		RenderTexture.active = rt;
		var texture = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		
		texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0, false );
		RenderTexture.active = null;
		texture.Apply();

		// WaitForSeconds counts scaled time, so 2 × timeScale is about 2 real seconds at any
		// non-zero timeScale; at 0.5 it waits 1 scaled second.
		yield return new WaitForSeconds( 2f * Time.timeScale );

		gameOver.Show( score, maxscore_old, bTrial, texture );

		shareCamera.gameObject.SetActive( false );
	}

	void OnTriggerEnter2D( Collider2D other ) {
	
		if( !isSuper() && other.CompareTag("meteo") ) {

			Die( false );
		}

		// Enemies kill only mid-hop, while rate is between 0.2 and 0.75; meteors kill at any point
		// outside super.
		if( 0.2f < rate && rate < 0.75f && !isSuper() && other.CompareTag("enemy") ) {

			Die(false);
		}
	}

	public Gameover gameOver;

	public RenderTexture rt;
}
