using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Generates an endless upward field of tiles across five lines. Tiles are keyed by "line,index"
/// strings in tileList, and tiles, gold and moving enemies are reused from pool stacks. Setting
/// lays rows from lastIndex up to baseIndex+count and carries lastPos, lastIndex and lastLine
/// between calls. SettingBoost places one large rainbow tile and then lays 20 rows. A coroutine
/// drops meteors with warnings once the player has started and reached metroStartScore, while
/// Update drifts lastPos downward at a rate that grows with score.
/// </summary>
public class Map : MonoBehaviour
{
	public player p;
	public GameObject orgObj;
	public GameObject moveEnemyObj;
	public GameObject metroObj;
	public GameObject metroWarningObj;
	public GameObject goldObj;
	public float min = 10;
	public float max = 80;
	public int enemyMax = 20;
	public int enemyMin = 5;
	public float enemyUpRate = 0.08f;
	public float metroStartScore = 800f;
	public float metroTimeRange_Max = 5;
	public float metroTimeRange_Min = 0.5f;
	
	public int addRainbowChance = 0;
	public int addGoldChance = 0;
	
	public Dictionary<string, tile> tileList = new Dictionary<string, tile>();
	public Stack<tile> tilePoolList = new Stack<tile>();
	public Stack<gold> goldPoolList = new Stack<gold>();
	public Stack<GameObject> poisonEffectPoolList = new Stack<GameObject>();
	public Stack<MoveEnemy> moveEnemyPoolList = new Stack<MoveEnemy>();
	
	/// <summary>
	/// Horizontal spacing between adjacent lines.
	/// </summary>
	public static float lineRange = 4.6f;
	private float addTile = 0.5f;
	
	public tile lastCenterTile;
	public int lastIndex = -1;
	public int lastLine = 0;
	public Vector3 lastPos;
	
	public Transform poolRoot	;
	
	float speed = 0;
	
	/// <summary>
	/// Walks forward along the target's line starting two rows ahead, skipping tiles that are game
	/// over, moving or already bonus. If it runs past the generated rows, it falls back to the tile
	/// two ahead. That row must exist, because the first lookup indexes the dictionary directly.
	/// </summary>
	public tile NextRainbowTile(tile target)
	{
		int addIndex = 2;
		string pos = GetPureLine(target.line) + "," + (target.index+addIndex);
		
		tile targetTile = tileList[pos];
		while(targetTile.m_bGameover || targetTile.speed > 0 || targetTile.bonus)
		{
			if(tileList.ContainsKey(pos))
			{
				targetTile = tileList[pos];
				addIndex ++;
				pos = GetPureLine(target.line) + "," + (target.index+addIndex);
			}
			else
			{
				pos = GetPureLine(target.line) + "," + (target.index+2);
				targetTile = tileList[pos];
				break;
			}
		}
		return targetTile;
	}
	
	/// <summary>
	/// Takes the tile ten rows ahead on the same line and clears it; that row must already exist.
	/// </summary>
	public tile NextRainbowTilePower(tile target, float until)
	{
		int addIndex = 10;
		string pos = GetPureLine(target.line) + "," + (target.index+addIndex);
		
		tile targetTile = tileList[pos];
		
		targetTile.ClearTile();
		return targetTile;
	}
	
	
	/// <summary>
	/// Wraps a line into 0 to 4, because C# % keeps the sign: -1 becomes 4 and 7 becomes 2.
	/// </summary>
	private int GetPureLine(int line)
	{
		line %= 5;
		if(line < 0)
		{
			line += 5;
		}
		return line;
	}
	public void SettingBoost()
	{
		// Builds the boost tile 3 units above lastPos at double scale and registers it as "0,0"
		// without using the pool. The next rows then start 6 units above the old lastPos.
		GameObject last = Instantiate(orgObj) as GameObject;
		tile lastTile = last.GetComponent<tile>();
		lastTile.p = p;
		lastTile.map = this;
		lastTile.line = 0;
		lastTile.index = 0;
		lastTile.name = GetPureLine(0)+",0";
		tileList.Add(lastTile.name, lastTile);
		lastTile.Setting(false);
		lastTile.rainbow.SetActive(true);
		Vector3 now = lastPos + new Vector3(0, 3f, 0);
		last.transform.parent = transform;
		last.transform.localPosition = now;
		last.transform.localScale = new Vector3(2f, 2f, 1f);

		lastPos = now + new Vector3(0, 3f, 0);
		
		lastIndex = 0;
		lastLine = 0;
		Setting(1, 0, 20);
	}
	
	public void Setting(int baseIndex, int baseLine, int count = 10)
	{
		// The spread of turn angles beyond the minimum; with the defaults it is 80 - 10 = 70
		// degrees.
		float addRange = max - min;
		
		// Goes from 0 at score 300 to 0.3 at score 800. Mathf.Lerp clamps t, so it is 0 below 300
		// and 0.3 above 800.
		float heightRange = Mathf.Lerp(0f, 0.3f, (p.score-300f)/500f);
		Vector3 tempPos = lastPos;
		for(int z = lastIndex;z < baseIndex+count;++z)
		{
			Vector3 up = Vector3.up * Random.Range(2.2f, 3.4f) * (1f+heightRange);
			// The angle window leans against the path's x drift. At x 0 it is -70 to 70; at x 0.5
			// it is -35 to 70. That favours positive angles, which rotate up toward negative x and
			// pull the path back.
			float min = Mathf.Clamp(-addRange+ tempPos.x * addRange, -addRange, 0);
			float max = Mathf.Clamp(addRange+ tempPos.x * addRange, 0, addRange);
			float random = Random.Range(min, max);
			// Pushes every turn at least min degrees away from straight, so -20 becomes -30.
			random += this.min * Mathf.Sign(random);
			
			tempPos += Quaternion.Euler(0, 0, random) * up;
			
			// Five tiles per row, on lines baseLine-2 to baseLine+2. Keys use the wrapped line
			// while positions use the raw line. Keys that already exist are skipped, so
			// overlapping calls do not duplicate tiles.
			for (int i = 0; i < 5; i++)
			{
				int line = (baseLine+(i-2));
				string name = GetPureLine(line) + "," + (z+1);
				if(tileList.ContainsKey(name))
					continue;
				GameObject now = null;
				tile nowTile = null;
				if(tilePoolList.Count > 0)
				{
					nowTile = tilePoolList.Pop();
					now = nowTile.gameObject;	
				}
				else
				{
					now = Instantiate(orgObj) as GameObject;
					nowTile = now.GetComponent<tile>();
				}
				nowTile.p = p;
				nowTile.map = this;
				nowTile.line = line;
				nowTile.index = (z+1);
				nowTile.name = name;
				tileList.Add(nowTile.name, nowTile);
				
				float pointX = 0.2f + heightRange;
				// Each tile's jitter is written back into tempPos, so it carries into the next
				// tile and row. The line offset is added to point only.
				Vector3 point = tempPos = tempPos+new Vector3(Random.Range(-pointX, pointX), Random.Range(-pointX, pointX), 0f);
				
				point.x += ((line)*lineRange);
				point.z = -2f;
				
				float scale = Random.Range(0.9f, 1.1f);
				
				nowTile.baseImage.transform.localScale = new Vector3(scale, scale, 1f);

				int chance = Random.Range(0, 100);
				// About 10% of tiles get Setting(true) and sit at z -3. The rest may become bonus
				// tiles (1%+addRainbowChance) and carry gold (25+addGoldChance per thousand).
				if(chance < 10)
				{
					point.z = -3f;
					nowTile.Setting(true);
				}
				else
				{
					nowTile.Setting(false);
					chance = Random.Range(0, 100);
					
					if(chance < (1+addRainbowChance))
					{
						nowTile.SetBonus();
					}
					chance = Random.Range(0, 1000);
					if(chance < (25+addGoldChance))
					{
						// A tile keeps its gold across reuse; new gold is attached only when it
						// has none, and pooled gold is cleared first.
						if(nowTile.gold == null)
						{
							gold ngold = null;
							if(goldPoolList.Count > 0)
							{
								ngold = goldPoolList.Pop();
								ngold.Clear();
							}
							else
							{
								GameObject gg = Instantiate(goldObj) as GameObject;
								ngold = gg.GetComponent<gold>();
							}
							ngold.p = p;
							ngold.t = nowTile;
							nowTile.gold = ngold;
							ngold.transform.parent = now.transform;
							ngold.transform.localPosition = new Vector3(0, 0.115f * scale + 0.2f, -5f);
						}
						nowTile.gold.gameObject.SetActive(true);
					}
				}
				
				now.transform.parent = transform;
				now.transform.localPosition = point;
				now.transform.localScale = Vector3.one;
				
				chance = Random.Range(0, 100);
				
				// Enemies appear only above y 15. The per-tile chance starts at enemyMin percent
				// and rises by enemyUpRate per unit above y 50, up to enemyMax, then is scaled by
				// 1+pointX. At y 150 and pointX 0.2: (5+8)*1.2 = 15.6%.
				if(point.y > 15)
				{
					float nowEnemy = enemyMin + Mathf.Clamp((point.y - 50f) * enemyUpRate, 0, enemyMax-enemyMin);
					if(chance < (nowEnemy * (1f+pointX)))
					{
						MoveEnemy enemy = null;
						if(moveEnemyPoolList.Count > 0)
						{
							enemy = moveEnemyPoolList.Pop();
						}
						else
						{
							GameObject go = Instantiate(moveEnemyObj) as GameObject;
							enemy = go.GetComponent<MoveEnemy>();
						}
						enemy.p = p;
						enemy.map = this;
						enemy.line = line;
						enemy.transform.parent = transform;
						enemy.transform.localPosition = new Vector3(point.x + Random.Range(-0.5f, 0.5f), point.y - Random.Range(0.8f, 2.6f), -5f);
						enemy.setSpeed();
						enemy.gameObject.SetActive(true);
					}
					
				}
				now.SetActive(true);
				// The tile on line baseLine-1 is the one stored as lastCenterTile.
				if(i == 1)
				{
					lastCenterTile = nowTile;
				}
			}
		}
		lastPos = tempPos;
		// Max keeps lastIndex from going back when a call covers rows that already exist.
		lastIndex = Mathf.Max(baseIndex + count, lastIndex);
		lastLine = baseLine;
	}
	
	void Start() 
	{
		StartCoroutine(CreateSubBox());
	}
	
	IEnumerator CreateSubBox()
	{
		// No meteors fall until the player has started and reached metroStartScore.
		while(p.start == false || p.score < metroStartScore)
		{
			yield return null;
		}
		while(p.start == true)
		{
			if(p.super == false)
			{
				// rate is 1 at score 800 or below and 0 at 1500 or above, so the wait goes from 5s
				// down to 0.5s with the defaults. At score 1150 it is 2.75s.
				float rate = Mathf.Clamp01((1500f-p.score)/700f);
				float rangeTime = Mathf.Lerp(metroTimeRange_Min, metroTimeRange_Max, rate);
				yield return new WaitForSeconds(rangeTime);
				GameObject clone = Instantiate(metroObj) as GameObject;
				Meteo_Patten t = clone.GetComponent<Meteo_Patten>();
				t.p = p;
				
				Vector3 pos = p.transform.localPosition;
				pos.x += Random.Range(-lineRange*2f, lineRange*2f);
				// The meteor spawns up to two lines to either side of the player and t.speed*2.5
				// above, which is 25 units at the default speed.
				pos.y += t.speed * 2.5f;
				pos.z = -5f;
				clone.transform.localPosition = pos;
				GameObject warning = Instantiate(metroWarningObj) as GameObject;
				Meteo_Warning w = warning.GetComponent<Meteo_Warning>();
				w.Show(clone.transform, p.follow.transform);
				t.warning = w;
				clone.SetActive(true);
			}
			yield return null;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Speed rises by 0.05 for every 50 points and never drops; score 420 gives floor(8.4)*0.05
		// = 0.4. Lowering lastPos each frame makes later rows start lower.
		float s = Mathf.Floor(p.score * 0.02f) * 0.05f;
		if(speed < s)
		{
			speed = s;
		}
		lastPos.y += -speed * Time.deltaTime;
	}
}
