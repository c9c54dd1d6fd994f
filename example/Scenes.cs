// The game's scenes, built in code as its scripts look them up; blank placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	// base, then one character per item_ product of the store's list, in its order
	public static string[] Skus => new[] { "" }.Concat(BelraTroManager.instance.GetComponent<billing.BillingBroker>().m_productList.Keys.Where(k => k.StartsWith("item_"))).ToArray();
	/// <summary>
	/// Drops the five-letter "item_" prefix, so "item_cat" becomes "cat", and the empty base SKU
	/// becomes "base"; each read rebuilds Skus from the manager's current product list.
	/// </summary>
	public static string[] Chars => Skus.Select(k => k == "" ? "base" : k.Substring(5)).ToArray();
	/// <summary>
	/// Window name to object. Window() overwrites an entry with the same name, BuildPlay clears
	/// them all, and Game.Open and Status read from it.
	/// </summary>
	public static readonly Dictionary<string, GameObject> Windows = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set by Game.Boot before "first" loads; BuildFirst passes it to the first component.
	/// </summary>
	public static bool Clear;
	public static string Current;
	public static player Player;
	public static Map Map;
	public static Gameover Gameover;
	public static skinList SkinList;
	public static getCharWindow CharWindow;

	public static void Register()
	{
		Host.RegisterScene("first", BuildFirst);
		Host.RegisterScene("loading", BuildLoading);
		Host.RegisterScene("characterbox", BuildCharacterBox);
		Host.RegisterScene("play", BuildPlay);
	}

	// helpers
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		// The object is made inactive before it is parented, and the position is set after, so x,
		// y and z are relative to the parent.
		var g = new GameObject(name);
		if (!active) g.SetActive(false);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static tk2dSprite Art(GameObject g, string sprite = null)
	{
		var s = g.AddComponent<tk2dSprite>();
		// With no sprite name given, the object's own name is used.
		s.SetSprite(sprite ?? g.name);
		return s;
	}

	public static GameObject Sprite(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		var g = Obj(name, parent, x, y, 0, active);
		Art(g);
		return g;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
	{
		var t = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	public static tk2dTextMeshPack Pack(string name, GameObject parent, float x = 0, float y = 0)
	{
		// The text mesh and its pack sit on the same object, named name.
		return Text(name, parent, "", x, y).gameObject.AddComponent<tk2dTextMeshPack>();
	}

	public static tk2dTextMesh Label(string cid, GameObject parent, float x = 0, float y = 0)
	{
		// The object is named cid + "Text", and its localizing changer is given the cid.
		var t = Text(cid + "Text", parent, "", x, y);
		t.gameObject.AddComponent<tk2dLocalizingChanger>().cid = cid;
		return t;
	}

	public static ResultStateText State(string name, GameObject parent, bool active = false)
	{
		// Inactive unless asked otherwise; ResultStateText.Show turns it on when text is shown.
		var g = Obj(name, parent, 0, 0, 0, active);
		var r = g.AddComponent<ResultStateText>();
		r.org = g.AddComponent<tk2dTextMesh>();
		return r;
	}

	// a store button showing its product's price
	static BuyButton Buy(string name, GameObject parent)
	{
		// The price text sits 4 units below the parent and carries the button itself.
		var price = Text(name, parent, "", 0, -4);
		var b = price.gameObject.AddComponent<BuyButton>();
		b.tm = price;
		return b;
	}

	public static GameObject Window(string name, GameObject parent = null)
	{
		// Windows start hidden at z -20, in front of the scene, and are registered by name for
		// Game.Open.
		var g = Obj(name, parent, 0, 0, -20, false);
		Windows[name] = g;
		return g;
	}

	public static GameObject Box(GameObject g, float w, float h, string tag = null)
	{
		if (tag != null) g.tag = tag;
		g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return g;
	}

	public static GameObject Trail(string name, GameObject parent, bool active = true)
	{
		var g = Obj(name, parent, 0, 0, 0.1f, active);
		g.AddComponent<TrailRenderer>().time = 0.5f;
		return g;
	}

	public static GameObject Particle(string name, GameObject parent)
	{
		var g = Sprite(name, parent);
		g.AddComponent<ParticleSystem>();
		g.AddComponent<Managed_Particle_Animation>().destoryDelayTime = 0.5f;
		return g;
	}

	public static GameObject Spine(string name, GameObject parent)
	{
		var g = Obj(name, parent);
		g.AddComponent<SkeletonAnimation>()._animationName = "play";
		g.AddComponent<Managed_Spine_Animation>();
		return g;
	}

	public static AnimationCurve Curve(float length, params float[] values)
	{
		var keys = new Keyframe[values.Length];
		// Spreads the keys evenly over length: length 0.5 with three values puts keys at 0, 0.25
		// and 0.5.
		for (int i = 0; i < values.Length; i++) keys[i] = new Keyframe(length * i / (values.Length - 1), values[i]);
		return new AnimationCurve(keys);
	}

	public static void Clip(Animation a, string name, float length, Type type, string field, float[] values, string field2 = null, params float[] values2)
	{
		var clip = new AnimationClip();
		// The empty path animates the component on the animated object itself; the optional second
		// curve shares the clip's length.
		clip.SetCurve("", type, field, Curve(length, values));
		if (field2 != null) clip.SetCurve("", type, field2, Curve(length, values2));
		a.AddClip(clip, name);
	}

	static void SkinClips(GameObject g)
	{
		var a = g.AddComponent<Animation>();
		Clip(a, "skin_move", 0.5f, typeof(Transform), "localScale.y", new[] { 1f, 1.2f, 1f });
		Clip(a, "skin_move_spuer", 0.5f, typeof(Transform), "localScale.y", new[] { 1f, 1.3f, 1f });
		Clip(a, "skin_die", 0.5f, typeof(Transform), "localScale.x", new[] { 1f, 0.7f });
	}

	public static GameObject Prefabs()
	{
		// An inactive root, so nothing placed under it is active in the hierarchy.
		return Obj("prefabs", null, 0, 0, 0, false);
	}

	// characters: SkinState prefabs, one per name in Chars. The game's manager starts billing when first
	// touched and the device posts the store's product list for the next frame: until then the list waits.
	public static List<GameObject> Characters(GameObject prefabs)
	{
		var list = new List<GameObject>();
		Action fill = () => Characters(prefabs, list, Chars, Skus);
		// The list is returned at once and may stay empty until the posted fill runs on the next
		// frame. Callers hold this same list object, so they see it once filled, and Chars and
		// Skus are read only when fill runs.
		if (BelraTroManager.instance.IsReadyProduct()) fill();
		else Host.Post(fill);
		return list;
	}

	static void Characters(GameObject prefabs, List<GameObject> list, string[] chars, string[] skus)
	{
		// Traits cycle with the index: i=1 gets moveType 1, bg 1, rainbowTrailType 0 and a trail,
		// and i=2 gets moveType 2, bg 0, rainbowTrailType 1 and sparkles; the base (i=0) gets
		// zeros and neither.
		for (int i = 0; i < chars.Length; i++)
		{
			var c = Obj(chars[i], prefabs);
			SkinClips(c);
			var s = c.AddComponent<SkinState>();
			s.image = Art(Obj("image", c), chars[i]);
			// The die image starts hidden and uses the character's sprite name with "_die" added.
			s.dieImage = Art(Obj("dieImage", c, 0, 0, 0, false), chars[i] + "_die");
			s.moveType = (SkinState.MoveType)(i % 3);
			s.m_bgType = i % 2;
			s.m_bgEffectType = i % 2;
			s.m_rainbowTrailType = i / 2 % 2;
			s.m_move_sound = "move";
			s.m_cloud_sound = "cloud";
			s.m_productID = skus[i];
			// Only indices 1 to 3 get lotto type 1.
			s.m_lottoType = i >= 1 && i <= 3 ? 1 : 0;
			if (i % 4 == 1) Trail("trail", c);
			if (i % 4 == 2) Obj("sparkle", c).AddComponent<ParticleSystem>();
			list.Add(c);
		}
	}

	public static skin Skin(string name, GameObject parent, List<GameObject> chars, bool active = true)
	{
		var g = Obj(name, parent, 0, 0, 0, active);
		SkinClips(g);
		var s = g.AddComponent<skin>();
		s.list = chars;
		// The custom sprite starts hidden, and a 2 by 2 texture serves as the base texture.
		s.custumSprite = Obj("customImage", g, 0, 0, 0, false).AddComponent<tk2dSpriteFromTexture>();
		s.baseTex = new Texture2D(2, 2);
		return s;
	}

	// scenes
	public static void BuildFirst()
	{
		Current = "first";
		Obj("first").AddComponent<first>().bClear = Clear;
	}

	public static void BuildLoading()
	{
		Current = "loading";
		Obj("loading").AddComponent<loading>();
	}

	public static void BuildCharacterBox()
	{
		// Player stays set from an earlier play scene, so loading the box on top of play shows as
		// "play+characterbox".
		Current = Player != null ? "play+characterbox" : "characterbox";
		var box = Obj("characterbox", null, 0, 0, -30);
		// Registered directly instead of through Window, which would create it hidden; it sits at
		// z -30, in front of the windows.
		Windows["characterbox"] = box;
		var chars = Characters(Prefabs());
		var w = box.AddComponent<getCharWindow>();
		w.skin = Skin("boxSkin", box, chars, false);
		w.cha_name = Text("boxName", box, "", 0, -2);
		w.buy_btn = Sprite("boxBuyBtn", box, 0, -4);
		Box(w.buy_btn, 2, 1);
		CharWindow = w;
	}

	public static void BuildPlay()
	{
		Current = "play";
		// Play rebuilds every window, so entries from earlier scenes, such as characterbox, are
		// dropped first.
		Windows.Clear();
		var prefabs = Prefabs();
		var chars = Characters(prefabs);
		var ps = Obj("playScene").AddComponent<PlayScene>();
		var root = Obj("root");

		var camObj = Obj("followCamera", null, 0, 3, -99);
		// Camera.main finds cameras by the MainCamera tag, and Game.Tap depends on it finding this
		// one.
		camObj.tag = "MainCamera";
		var cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 10;
		var follow = camObj.AddComponent<FollowCamera>();

		var pObj = Box(Obj("player"), 0.8f, 0.8f, "player");
		var anim = pObj.AddComponent<Animation>();
		// Both move clips drive the player's rate from 0 to 1, and Game.Hop reads rate reaching 1
		// as the end of a hop; addY lifts the player halfway through (1.2, or 2 on a super hop).
		Clip(anim, "move", 0.5f, typeof(player), "rate", new[] { 0f, 1f }, "addY", 0f, 1.2f, 0f);
		Clip(anim, "move_super", 0.4f, typeof(player), "rate", new[] { 0f, 1f }, "addY", 0f, 2f, 0f);
		Clip(anim, "die", 0.5f, typeof(player), "addY", new[] { 0f, 0.5f });
		var p = pObj.AddComponent<player>();
		Player = p;
		follow.Target = p;
		p.follow = follow;
		p.rootTrans = root.transform;
		p.m_skin = Skin("skin", pObj, chars);
		p.rainbowTrail_boost = Trail("rainbowTrail_boost", pObj, false);
		p.finger = Sprite("finger").transform;
		p.finger.gameObject.AddComponent<finger>();
		var share = Obj("shareCamera", pObj, 0, 3, -50);
		share.AddComponent<Camera>().orthographic = true;
		p.shareCamera = share.GetComponent<Camera>();
		p.rt = new RenderTexture(64, 64, 24);
		// The HUD texts are children of the camera so they move with it.
		p.m_gold = Pack("gold", camObj, -4, 8);
		p.m_score = Pack("score", camObj, 0, 8);
		p.m_max_score = Pack("maxScore", camObj, 4, 8);
		p.name_down = Pack("nameDown", camObj, 0, -8);

		var bgl = Obj("bgList").AddComponent<bgList>();
		bgl.backgroundList = new[] { Background(prefabs, 0), Background(prefabs, 1) };
		p.bg_list = bgl;
		var env = Obj("environmentList").AddComponent<environmentList>();
		env.list = new[] { Sprite("clear", prefabs), Sprite("snow", prefabs, 0, 4) };
		p.environment_list = env;
		var rtl = Obj("rainbowTrailList").AddComponent<rainbowTrailList>();
		rtl.list = new[] { Trail("rainbowTrail0", prefabs), Trail("rainbowTrail1", prefabs) };
		p.rainbowTrail_list = rtl;

		// The same map goes to the player and to the static that Game reads.
		p.map = Map = BuildMap(prefabs, p);

		// A hidden black sprite 10 units in front of the camera, used by the scene as its loading
		// cover.
		var cover = Obj("cover", camObj, 0, 0, 10, false);
		Art(cover, "black");
		ps.goLoading = cover.AddComponent<Cover>();

		var pause = Window("pause", camObj);
		var pz = pause.AddComponent<Pause>();
		pz.image = Label("tap_to_resume", pause).gameObject;
		Label("pause", pz.image, 0, 2);
		pz.textCount = Pack("count", pause);
		p.m_pause = pz;

		p.gameOver = Gameover = BuildGameover(camObj, ps, chars);

		var t = Obj("title").AddComponent<title>();
		Label("title", t.gameObject, 0, 6);
		p.title = t;
		t.windows.Add(BuildOption());
		t.windows.Add(BuildAchive());
		// BuildSelectChar must run before BuildCollection, which reads SkinList; the title still
		// lists them as option, achive, collection, selectChar.
		var select = BuildSelectChar(prefabs, chars, ps);
		t.windows.Add(BuildCollection());
		t.windows.Add(select);
		// These two windows are found again through the registry after they are built.
		t.achive = Windows["achive"].GetComponent<Achive>();
		t.collection = Windows["collection"].GetComponent<Collection>();
		t.achiveNew = Sprite("achiveNew", t.gameObject, -3, -6);
		t.collectionNew = Sprite("collectionNew", t.gameObject, 3, -6);

		// Placed from Map.lineRange, so the map has to be built first.
		var ae = Obj("attachEnemy", null, 2 * Map.lineRange, 6);
		var a = ae.AddComponent<AttachEnemy>();
		a.p = p;
		a.line = 2;
		a.obj = Sprite("attachBody", ae, 0, 1);
		a.lineRender = ae.AddComponent<LineRenderer>();
		a.trail = ae.AddComponent<TrailRenderer>();
		a.speed = 3;

		var d = Obj("distance").AddComponent<distance>();
		d.camera = follow;
		d.p = p;
		d.textKM = Text("km", d.gameObject);
		d.lineAxis = Obj("lineAxis", d.gameObject).transform;
		d.lineOrg = Sprite("line", prefabs);
		var ax = Obj("axis", camObj, 3, 7).AddComponent<axis>();
		ax.tr = Sprite("moon", camObj).transform;
		ax.rot = 30;
		// This second camera is not tagged MainCamera, so Camera.main still finds followCamera.
		var tc = Obj("testCamera", null, 0, 0, -99);
		tc.AddComponent<Camera>();
		var tcam = tc.AddComponent<testCamera>();
		tcam.cam = follow;
		tcam.p = p;
		var bm = Obj("bgMgr").AddComponent<bgMgr>();
		// Both objects start hidden, each with its own start distance.
		bm.bgObjList = new[] {
			new bgMgr.bgCreeateObj { startDistance = 30, obj = Sprite("planet", null, 0, 40, false) },
			new bgMgr.bgCreeateObj { startDistance = 100, obj = Sprite("station", null, 0, 110, false) } };
	}

	static GameObject Background(GameObject prefabs, int i)
	{
		// z 50 puts the backgrounds behind everything else.
		var bg = Obj("bg" + i, prefabs, 0, 0, 50);
		bg.AddComponent<background>().moveY = i == 1;
		Sprite("layer", bg).AddComponent<bgObject>();
		Sprite("far", bg).AddComponent<bgDistanceObj>();
		return bg;
	}

	static Map BuildMap(GameObject prefabs, player p)
	{
		var map = Obj("map").AddComponent<Map>();
		map.p = p;
		map.poolRoot = Obj("pool").transform;

		var c = Obj("cloud", prefabs);
		var t = c.AddComponent<tile>();
		// The cloud's collider and "tile" tag sit on its image object, whose position Game.Hop
		// taps.
		t.baseImage = Art(Box(Obj("image", c), 1.8f, 0.7f, "tile"), "cloud");
		t.rainbow = Sprite("rainbow", c, 0, 0, false);
		t.poison = Sprite("poison", c, 0, 0, false);
		t.downEffectObj = Particle("cloudEffect", prefabs);
		t.rainbowEffectObj = Spine("rainbowEffect", prefabs);
		t.poisonEffectObj = Sprite("poisonEffect", prefabs);
		t.poisonEffectObj.AddComponent<ParticleSystem>();
		map.orgObj = c;

		var g = Box(Sprite("gold", prefabs), 0.6f, 0.6f);
		var gd = g.AddComponent<gold>();
		gd.particleOrg = Particle("coinParticle", prefabs);
		gd.eatSound = "eat";
		map.goldObj = g;

		var e = Box(Obj("enemy", prefabs), 1f, 1f, "enemy");
		var body = Obj("body", e);
		var sk = body.AddComponent<SkeletonAnimation>();
		body.AddComponent<Animation>();
		body.AddComponent<Enemy_Patten>()._ani = sk;
		var me = e.AddComponent<MoveEnemy>();
		me.trail = e.AddComponent<TrailRenderer>();
		map.moveEnemyObj = e;

		var m = Box(Sprite("meteo", prefabs), 1f, 1f, "meteo");
		m.AddComponent<Meteo_Patten>().trail = m.AddComponent<TrailRenderer>();
		map.metroObj = m;

		var w = Sprite("warning", prefabs);
		Sprite("mark", w);
		w.AddComponent<Meteo_Warning>();
		map.metroWarningObj = w;
		return map;
	}

	static Gameover BuildGameover(GameObject parent, PlayScene ps, List<GameObject> chars)
	{
		// The gameover sub-windows are registered too, so Game.Open can show each by name; a
		// sub-window is listed as open only while gameover itself is active.
		var go = Window("gameover", parent);
		var gv = go.AddComponent<Gameover>();
		gv.playScene = ps;
		var rr = gv.resultReward = Obj("resultReward", go);
		gv.resultPicture = Obj("resultPicture", go);
		gv.picture = Obj("picture", gv.resultPicture).AddComponent<tk2dSpriteFromTexture>();
		gv.resultTrial = Window("resultTrial", go);
		Art(gv.resultTrial, "trial");
		Sprite("trialBtn", gv.resultTrial, 0, -2);

		var rec = Window("recommend", go).AddComponent<Recommend>();
		rec.skin = Skin("recommendSkin", rec.gameObject, chars);
		rec.cha_name = Text("recommendName", rec.gameObject, "", 0, -2);
		rec.buyButton = Buy("buyButton", rec.gameObject);
		gv.resultRecommend = rec;

		var pr = Window("present", go).AddComponent<Present>();
		pr.present = Sprite("presentBox", pr.gameObject);
		pr.gain = Obj("presentGain", pr.gameObject, 0, 0, 0, false);
		pr.gain.AddComponent<AttachSound>().soundName = "gold";
		pr.add = Pack("presentAdd", pr.gain);
		pr.time = Text("presentTime", pr.gain, "", 0, -2);
		gv.present = pr;

		var hs = Window("highScore", go).AddComponent<highScore>();
		hs.titleText = Text("highScoreTitle", hs.gameObject, "", 0, 2);
		hs.scoreText = Text("highScoreScore", hs.gameObject);
		hs.gameOver = gv;
		gv.highScore = hs;

		var gc = Window("gainCoin", go).AddComponent<gainCoin>();
		gc.goldText = Text("gainCoinText", gc.gameObject);
		gv.gainGold = gc;

		var si = Window("shareImage", go);
		var sa = si.AddComponent<Animation>();
		// The in clip holds rate at 0 for 0.3 s; the out clip raises it from 0 to 1 over 0.5 s.
		Clip(sa, "shareImage_in", 0.3f, typeof(shareImage), "rate", new[] { 0f, 0f });
		Clip(sa, "shareImage_out", 0.5f, typeof(shareImage), "rate", new[] { 0f, 1f });
		gv.shareImage = si.AddComponent<shareImage>();
		gv.shareImage.picture = Obj("sharePicture", si).AddComponent<tk2dSpriteFromTexture>();
		Window("platformShare", go).AddComponent<PlatformShare>().m_gameOverWindow = gv;

		// The reward buttons start hidden under resultReward.
		gv.saveCoinBtn = Sprite("saveCoinBtn", rr, -3, -2, false);
		gv.reviewBtn = Sprite("reviewBtn", rr, 3, -2, false);
		gv.likeBtn = Sprite("likeBtn", rr, 3, -2, false);
		gv.freeGiftBtn = Sprite("freeGiftBtn", rr, -3, -4, false);
		gv.charGainBtn = Sprite("charGainBtn", rr, 3, -4, false);
		gv.shareBtn = Sprite("shareBtn", go, 0, -6);
		gv.shareBtn.AddComponent<shareSprite>();
		gv.tipState = State("tipState", rr);
		gv.freeGiftState = State("freeGiftState", rr);
		gv.charGainState = State("charGainState", rr);
		gv.charGain_moreGoldText = Pack("charGainMoreGold", rr, 3, -5);
		return gv;
	}

	static GameObject BuildOption()
	{
		var w = Window("option");
		var o = w.AddComponent<Option>();
		Label("option", w, 0, 6);
		o.languageText = Text("languageText", w, "", 0, 4);
		o.soundImage = Art(Obj("soundBtn", w, -2, 2));
		Label("sound", o.soundImage.gameObject);
		o.soundWave = Sprite("soundWave", w, -1, 2);
		o.alramImage = Art(Obj("alarmBtn", w, 2, 2));
		Label("alarm", o.alramImage.gameObject);
		o.alramWave = Sprite("alarmWave", w, 3, 2);
		o.restore_purchasesBtn = Sprite("restoreBtn", w, 0, -2);
		Label("restore", o.restore_purchasesBtn);
		Label("promotion_code", w, 0, -4);

		var lw = Window("language", w);
		var ol = lw.AddComponent<Option_Language>();
		// Ten language buttons stacked from y 5 down to -4.
		ol.m_languageBtnList = new Option_LanguageButton[10];
		for (int i = 0; i < 10; i++)
			ol.m_languageBtnList[i] = Text("lang" + i, lw, "", 0, 5 - i).gameObject.AddComponent<Option_LanguageButton>();
		o.languageWIndow = lw;

		var sw = Window("staff", w);
		sw.AddComponent<Option_Staff>();
		Label("staff", sw);
		o.staffWIndow = sw;
		return w;
	}

	static GameObject BuildAchive()
	{
		var w = Window("achive");
		var a = w.AddComponent<Achive>();
		Label("achive", w, 0, 6);
		a.likeObj = Sprite("achiveLike", w, 3, 5);
		// Nine achievement slots from y 4 down to -4, each with its own text states and coin
		// particles.
		a.m_slotList = new Achive_Slot[9];
		for (int i = 0; i < 9; i++)
		{
			var g = Obj("achiveSlot" + i, w, 0, 4 - i);
			var s = g.AddComponent<Achive_Slot>();
			s.m_sprite = g.AddComponent<tk2dSlicedSprite>();
			s.m_descript = State("descript", g, true);
			s.m_count = State("count", g, true);
			s.m_button = Sprite("reward", g, 3, 0);
			s.coinParticle = Obj("coin", g).AddComponent<ParticleSystem>();
			a.m_slotList[i] = s;
		}
		return w;
	}

	static GameObject BuildSelectChar(GameObject prefabs, List<GameObject> chars, PlayScene ps)
	{
		var w = Window("selectChar");
		var sc = w.AddComponent<SelectChar>();
		for (int i = 0; i < 2; i++) sc.custumSkinList.Add(Skin("customSlot" + i, w, chars, false));
		var g = Obj("skinList", w);
		var sl = g.AddComponent<skinList>();
		sl.list = chars;
		sl.custumObj = Sprite("custumAttach", prefabs);
		sl.selectWindow = sc;
		sl.charRandom = Sprite("charRandom", g).transform;
		sl.charAxis = Obj("charAxis", g).transform;
		sl.CustumslotAxis = Obj("custumAxis", g).transform;
		// The chained assignment gives PlayScene, this static and SelectChar the same skinList.
		ps.skinlist = SkinList = sc.m_skinList = sl;
		sc.buyButton = Buy("selectBuy", w);
		return w;
	}

	static GameObject BuildCollection()
	{
		var w = Window("collection");
		var col = w.AddComponent<Collection>();
		Label("collection", w, 0, 6);
		col.m_count = Text("collectionCount", w, "", 0, 5);
		// This needs SkinList from BuildSelectChar, and it links the select window back to this
		// window.
		col.m_skinList = SkinList.gameObject;
		SkinList.selectWindow.m_collection = w;
		col.m_slotList = new Collection_Slot[8];
		for (int i = 0; i < 8; i++)
		{
			var g = Obj("collectionSlot" + i, w, 0, 4 - i);
			var s = g.AddComponent<Collection_Slot>();
			s.m_sprite = g.AddComponent<tk2dSlicedSprite>();
			s.m_lock = Art(Obj("lock", g, 3, 0));
			s.m_count = Text("count", g, "", -3, 0);
			s.m_count_sub = Text("countSub", g, "", -3, -0.3f);
			s.m_name = State("name", g, true);
			s.m_descript = State("descript", g, true);
			col.m_slotList[i] = s;
		}
		return w;
	}
}
