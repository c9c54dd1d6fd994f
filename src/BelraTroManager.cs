/*
 * Bridges the game to native platform services: alarms, push registration, HTTPS requests, device
 * info, image picking and sharing, billing, Google Play Games achievements and leaderboards, video
 * ads, promotion codes and dialog boxes. Init must run first. On Android it binds javaObject to
 * the native activity class, and on every platform it attaches a billing broker and starts it.
 * Requests go out as static Java calls. The private on... methods are not called from this class;
 * they take string replies from outside and pass them to the listener stored by the matching
 * request. Each listener field holds only the latest request's callback, so a second request made
 * before the reply replaces the first.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using billing;

public class BelraTroManager : GameSingleton<BelraTroManager>
{
	/// <summary>
	/// Indices passed to AchievementUnlockFromIdx, which maps each one to its achievement id
	/// string.
	/// </summary>
	public enum Achievement { first_step, highscore_100_over, highscore_500_over, other_charactor, buy_charactor }

	/// <summary>
	/// Set only on Android, in Init. Methods that check it for null return a default elsewhere.
	/// ShareImage, PickImage, the Gpgs calls, sharing, promotion and the dialog methods use it
	/// directly, so they need it set.
	/// </summary>
	AndroidJavaClass javaObject;
	/// <summary>
	/// Platform billing implementation attached in Init. Its product list and load flag are read by
	/// IsReadyProduct and GetProductInfo.
	/// </summary>
	BillingBroker m_BillingBroker;

	/// <summary>
	/// Cache for GetDeviceUUID; empty means not yet fetched or nothing returned.
	/// </summary>
	string deviceUUID = string.Empty;

	// 그림 그림 불러오기 리스너
	System.Action<byte[]> m_pickListener = null;

	// 빌링 리스너
	string buyID;
	/// <summary>
	/// Callback from the last BuyItem call, invoked with the purchased sku by
	/// PurchaseResultReceiver; buyID above keeps that call's product id.
	/// </summary>
	System.Action<string> m_buyListener = null;

	// 비디오 리스너
	System.Action<int> m_Adslistener = null;

	// 페이스북 공유 리스너
	System.Action m_facebookShareListener = null;

	// 트위터 공유 리스너
	System.Action m_tweetShareListener = null;

	// Promotion 리스너
	System.Action<string> m_PromotionListener = null;

	// SystemMessage 리스너.
	System.Action<bool> m_SystemMessageListener = null;

	// init
	public override void Init()
	{
		QualitySettings.vSyncCount = 0;    // VSync를 사용하지 않는다。
		Application.targetFrameRate = 60;  // 60FPS로 정한다。

		// Only javaObject outlives these using blocks; the player class and activity handles are
		// disposed when the block ends.
		if (Application.platform == RuntimePlatform.Android)
		using (AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(AndroidJavaObject obj_activity = Player.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			javaObject = new AndroidJavaClass ("com.zenberio.JumpSky.UnityActivity");
		}

		// The base BillingBroker is the fallback for the editor and any platform other than
		// Android and iOS.
		if (Application.platform == RuntimePlatform.Android) {
			m_BillingBroker = gameObject.AddComponent<billing.BillingBrokerAOS>();
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			m_BillingBroker = gameObject.AddComponent<billing.BillingBrokerIOS>();
		}
		else {
			m_BillingBroker = gameObject.AddComponent<billing.BillingBroker>();
		}

		// Must come after the broker is attached, since InitNative forwards to it.
		InitNative ();
	}

	// dispose
	public override void Dispose()
	{
		// javaObject is null off Android, so Dispose does nothing there.
		if (javaObject != null) {
			javaObject.Dispose ();
		}
	}

	// 알림을 수신하는지 체크한다. - 설정에서 기능 지원할지 판단한다.
	public bool isAlarm()
	{
		if (javaObject != null) {
			return javaObject.CallStatic<bool> ("isAlarm");
		}
		return false;
	}

	// 알림을 받을껀지를 설정
	public void useAlarm(bool use)
	{
		if (javaObject != null) {
			javaObject.CallStatic ("useAlarm", use);
		}
	}

	// 알림등록 - 연결 서버에서 할 수도 있다.
	public void regiestAlarm(string title, string msg, int milliSecondTime)
	{
		// Registration is skipped when the "alram" preference is 0; a missing key reads as 1, so
		// alarms register by default.
		if (PlayerPrefs.GetInt ("alram", 1) == 1 && javaObject != null) {
			javaObject.CallStatic ("regiestAlarm", title, msg, milliSecondTime);
		}
	}

	// 알림삭제
	public void cancelAlarm()
	{
		if (javaObject != null) {
			javaObject.CallStatic ("cancelAlarm");
		}
	}

	// GCM 등록
	public void regiestGCM(string url)
	{
		if (javaObject != null) {
			javaObject.CallStatic ("regiestGCM", url);
		}
	}

	// HTTPS 접속.
	public string SSLConnect(string url, string msg)
	{
		if (javaObject != null) {
			return javaObject.CallStatic<string> ("SSLConnect", url, msg);
		}
		return string.Empty;
	}

	// 해킹자 체크
	public string getHackPackage()
	{
		if (javaObject != null) {
			return javaObject.CallStatic<string> ("getHackPackage");
		}
		// Without native access it returns "[]", an empty JSON array, so callers see no packages.
		return "[]";
	}

	// 디바이스 UUID를 가져온다.
	public string GetDeviceUUID()
	{
		// Asks native only while the cache is empty; an empty reply leaves it empty, so the next
		// call asks again.
		if (string.IsNullOrEmpty (deviceUUID) && javaObject != null) {
			deviceUUID = javaObject.CallStatic<string> ("GetDeviceUUID");
		}
		return deviceUUID;
	}

	// 아이패드 체크
	public bool IsGetIPad()
	{
		// Returns false on every platform.
		return false;
	}

	// 기기 언어.
	public string GetDeviceLanguage()
	{
		if (javaObject != null) {
			return javaObject.CallStatic<string> ("GetDeviceLanguage");
		}
		return string.Empty;
	}

	public void ShareImage (string title, string text, string path) {
		javaObject.CallStatic ("ShareImage", title, text, "file://" + path);
	}

	private void onShareTwitter (string o) {
		Debug.Log ("onShareTwitter");
	}

	public void PickImage(System.Action<byte[]> pickListener) {
		m_pickListener = pickListener;
		javaObject.CallStatic ("PickImage", 160);
	}

	/// <summary>
	/// The native reply is the image as Base64 text. The decoded bytes go to the listener from the
	/// last PickImage call.
	/// </summary>
	void onPickImage(string bitString) {
		byte[] bytes = System.Convert.FromBase64String (bitString);
		m_pickListener (bytes);
	}
		
	// 상점 구매 시스템
	void InitNative () {
		m_BillingBroker.InitNative();
	}

	public bool IsReadyProduct() {
		// True once the broker has loaded its products; check this before relying on
		// GetProductInfo.
		return m_BillingBroker.m_productLoad;
	}

	public ProductInfo GetProductInfo(string pid) {
		ProductInfo pi;
		// An unknown pid, or a lookup before products load, logs the id and returns null.
		if(m_BillingBroker.m_productList.TryGetValue(pid, out pi))
			return pi;

		Debug.Log("not Found ProductInfo : " + pid);
		return null;
	}

	public void BuyItem(string pid, string payload, System.Action<string> buyListener) {
		m_buyListener = buyListener;
		buyID = pid;
		// The result arrives later through PurchaseResultReceiver, not as a return value.
		m_BillingBroker.BuyItem(pid, payload);
	}

	public void RestoreBilling() {
		m_BillingBroker.RestoreCompleted();
	}

	// 구매 결과
	void PurchaseResultReceiver(string jsonString)
	{
		// Reads the "sku" field of the JSON purchase result and hands it to the listener set by
		// BuyItem.
		JSONObject joJson = new JSONObject (jsonString);

		string sku = joJson.GetField ("sku").str;
		m_buyListener (sku);
	}


	// Google Play Game
	// Sign In - SignIn을 하고 나서만 호출하자.
	public void signInGpgs()
	{
		javaObject.CallStatic ("signInGpgs");
	}

	public bool isSignedInGpgs()
	{
		return javaObject.CallStatic<bool> ("isSignedInGpgs");
	}

	public void signOutGpgs()
	{
		javaObject.CallStatic ("signOutGpgs");
	}

	private void onSignInSucceeded(string jsonStr) {
	}

	private void onSignInFailed(string jsonStr) {
	}

	// 업적달성
	// - id는 서버조자 건드려지지 않도록 인덱스를 사용한다.
	public void AchievementUnlockFromIdx(Achievement idx)
	{
		// Each enum value maps to one achievement id; a value outside the enum does nothing.
		switch (idx) {
			case Achievement.first_step	: 		AchievementUnlock("YOUR_ACHIEVEMENT_ID_FIRST_STEP"); 	break;
			case Achievement.highscore_100_over	: 	AchievementUnlock("YOUR_ACHIEVEMENT_ID_HIGHSCORE_100"); 	break;
			case Achievement.highscore_500_over	: 	AchievementUnlock("YOUR_ACHIEVEMENT_ID_HIGHSCORE_500"); 	break;
			case Achievement.other_charactor	: 	AchievementUnlock("YOUR_ACHIEVEMENT_ID_OTHER_CHARACTER"); 	break;
			case Achievement.buy_charactor	: 		AchievementUnlock("YOUR_ACHIEVEMENT_ID_BUY_CHARACTER"); 	break;
		}
	}

	public void AchievementUnlock(string id)
	{
		// When not signed in, the unlock is dropped without trying to sign in.
		if (isSignedInGpgs ()) {
			javaObject.CallStatic ("AchievementUnlock", id);
		}
	}

	/// <summary>
	/// If already authenticated, it calls listener(true) at once. Otherwise it authenticates
	/// through Social, loads scores for "leaderboard_socre" on success, and then reports the
	/// result.
	/// </summary>
	void loginGameCenter(System.Action<bool> listener)
	{
		if(Social.localUser.authenticated)
		{
			listener(true);
		}
		else
		{
			Social.localUser.Authenticate ((bool result) => {
				if(result == true)
				{
					Social.LoadScores("leaderboard_socre", (r)=>{});
				}
				
				Debug.Log(result);
				listener(result);
			});
		}
	}

	// 최고점수 갱신 - 게임센터 점수등록
	// 로그인 체크를 이곳에서 하도록 한다.
	public void submitScore(int score)
	{
		// The score is dropped when not signed in.
		if (isSignedInGpgs ()) {
			javaObject.CallStatic ("submitScore", "YOUR_LEADERBOARD_ID", score);
		}
	}

	public void ShowLeaderboard()
	{
		// When not signed in, it starts sign-in instead of showing the board, so the caller must
		// ask again afterwards.
		if (isSignedInGpgs ())
		{
			javaObject.CallStatic ("ShowLeaderboard", "YOUR_LEADERBOARD_ID");
		}
		else
		{
			signInGpgs();
		}
	}

	public void ShowAchievement()
	{
		if (isSignedInGpgs ()) {
			javaObject.CallStatic ("ShowAchievement");
		} else {
			signInGpgs ();
		}
	}

	// AdMob

	public void showAdMob() {
		javaObject.CallStatic ("showAdMob");
	}
		
	// Advertisements
	public bool IsShowAds() {
		if (javaObject != null) {
			return javaObject.CallStatic<bool> ("IsShowAds");
		}
		return false;
	}

	public void ShowAds(System.Action<int> listener) {
		// The listener gets 0 when an ad starts, 1 when it ends and 2 from onShowAds. It is stored
		// even without javaObject, in which case no callback arrives.
		m_Adslistener = listener;
		if (javaObject != null) {
			javaObject.CallStatic ("showAds");
		}
	}

	void onAdsStart(string str) { // 광고가 보여질 때
		if (m_Adslistener != null) {
			m_Adslistener (0);
		}
	}

	void onAdsEnd(string str) { // 광고가 끝났을 때
		if (m_Adslistener != null) {
			m_Adslistener (1);
		}
	}

	void onShowAds(string str) { // App에서 광고가 보여질 때문의
		if (m_Adslistener != null) {
			m_Adslistener (2);
		}
	}
		
	//------------------------------------
	// Request
	void onRequest(string jsonStr) {
	}


	void Update () {
	}

	// Facebook Share
	public void ShareFacebook(string message, string link, string photo, System.Action facebookShareListener) {
		m_facebookShareListener = facebookShareListener;
		javaObject.CallStatic ("ShareFacebook", message, link, "file://" + photo);
	}

	void onFacebookShare(string ret) {
		// The listener runs only when native reports "1"; any other reply is ignored.
		if (ret == "1") {
			if (m_facebookShareListener != null) {
				m_facebookShareListener();
			}
		}
	}

	// Twitter Share
	public void ShareTweet(string message, string link, string photo, System.Action tweetShareListener) {
		m_tweetShareListener = tweetShareListener;
		javaObject.CallStatic ("ShareTweet", message, link, "file://" + photo);
	}

	void onTweetShare(string ret) {
		if (ret == "1") {
			if (m_tweetShareListener != null) {
				m_tweetShareListener ();
			}
		}
	}

	// Promotion
	public void Promotion(System.Action<string> listener) {
		m_PromotionListener = listener;
		// Dialog title, message and button labels come from Localizing keys; the reply comes back
		// through onPromotion.
		javaObject.CallStatic ("promotion",
			Localizing.instance.GetText("title_full"), 
			Localizing.instance.GetText("promotionMsg"), 
			Localizing.instance.GetText("ok"), 
			Localizing.instance.GetText("cancel"));
	}
		
	public void onPromotion(string code) {
		// A "clear" reply wipes game data and reloads the scene instead of calling the listener;
		// every other code goes to the listener.
		if (code == "clear") {
			PlayScene.ClearData ();
			PlayScene.LoadingScene();
		} else {
			m_PromotionListener (code);
		}
	}

	// systemMessage
	public void SystemMessageOk(string msg) {
		// Clears any earlier listener, so the reply to this OK-only dialog reaches no one.
		m_SystemMessageListener = null;
		javaObject.CallStatic ("systemMessage",
			Localizing.instance.GetText("title_full"), 
			msg, 
			Localizing.instance.GetText("ok"), 
			string.Empty);
	}

	public void SystemMessageOk(string msg, System.Action<bool> listener) {
		m_SystemMessageListener = listener;
		javaObject.CallStatic ("systemMessage",
			Localizing.instance.GetText("title_full"), 
			msg, 
			Localizing.instance.GetText("ok"), 
			string.Empty);
	}

	public void SystemMessage(string msg, System.Action<bool> listener) {
		m_SystemMessageListener = listener;
		// Passes a cancel label, unlike the SystemMessageOk overloads, which pass an empty string
		// for it.
		javaObject.CallStatic ("systemMessage",
			Localizing.instance.GetText("title_full"), 
			msg, 
			Localizing.instance.GetText("ok"), 
			Localizing.instance.GetText("cancel"));
	}

	void onSystemMessage(string ret) {
		// "1" is passed on as true and "0" as false; any other reply calls nothing.
		if (ret == "1") {
			if (m_SystemMessageListener != null) {
				m_SystemMessageListener(true);
			}
		}

		if (ret == "0") {
			if (m_SystemMessageListener != null) {
				m_SystemMessageListener(false);
			}
		}
	}
}
