// Stands in for the game's Android activity: alarms, web, gallery, share, sign-in, ads, dialogs and the store.
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Android
{
	public class UnityActivity
	{
		internal static string BillingObject;
		internal static string[] Skus;
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		internal static void Send(string method, string arg)
		{
			UnityPlayer.UnitySendMessage("BelraTroManagerInstance", method, arg);
		}

		static void Print(string s) { Console.WriteLine("[device] " + s); }

		public static bool isAlarm() { return Device.AlarmOn; }

		public static void useAlarm(bool use) { Device.AlarmOn = use; Print("alarm " + (use ? "on" : "off")); }

		public static void regiestAlarm(string title, string msg, int milliSecondTime)
		{
			Device.Alarms.Add(title + "|" + msg + "|" + milliSecondTime);
			Print("alarm in " + milliSecondTime + " ms: " + title + " - " + msg);
		}

		public static void cancelAlarm() { Device.Alarms.Clear(); Print("alarms cancelled"); }

		public static void regiestGCM(string url) { Device.Gcm = url; Print("push registered " + url); }

		public static string SSLConnect(string url, string msg)
		{
			Print("POST " + url);
			try { return http.PostAsync(url, new StringContent(msg ?? "", Encoding.UTF8)).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result; }
			catch (Exception) { return ""; }
		}

		public static string getHackPackage() { return JsonSerializer.Serialize(Device.HackPackages); }

		public static string GetDeviceUUID() { return Device.Uuid; }

		public static string GetDeviceLanguage()
		{
			CultureInfo c = CultureInfo.CurrentCulture;
			while (!c.IsNeutralCulture && !c.Parent.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
			return c.NativeName;
		}

		public static void ShareImage(string title, string text, string uri) { Share(title, text, uri); }

		public static void ShareFacebook(string message, string link, string uri) { Send("onFacebookShare", Share(message, link, uri) ? "1" : "0"); }

		public static void ShareTweet(string message, string link, string uri) { Send("onTweetShare", Share(message, link, uri) ? "1" : "0"); }

		static bool Share(string title, string text, string uri)
		{
			string path = uri.StartsWith("file://") ? uri.Substring(7) : uri;
			if (!File.Exists(path)) { Print("share failed, no file " + path); return false; }
			Device.Shares.Add(title + "|" + text + "|" + uri);
			Print("share " + title + " | " + text + " | " + uri);
			return true;
		}

		public static void PickImage(int size)
		{
			string f = Device.GalleryFile;
			Print("pick image " + size + ": " + (f ?? "none"));
			if (f != null && File.Exists(f)) Send("onPickImage", Convert.ToBase64String(File.ReadAllBytes(f)));
		}

		public static void signInGpgs() { Device.SignedIn = true; Print("signed in"); Send("onSignInSucceeded", "{}"); }

		public static bool isSignedInGpgs() { return Device.SignedIn; }

		public static void signOutGpgs() { Device.SignedIn = false; Print("signed out"); }

		public static void AchievementUnlock(string id)
		{
			if (Device.Achievements.Contains(id)) return;
			Device.Achievements.Add(id);
			Print("achievement " + id);
		}

		public static void submitScore(string board, int score)
		{
			int best;
			if (!Device.BestScores.TryGetValue(board, out best) || score > best) Device.BestScores[board] = score;
			Print("score " + score + " on " + board);
		}

		public static void ShowLeaderboard(string board) { Print("leaderboard " + board); }

		public static void ShowAchievement() { Print("achievements"); }

		public static bool IsShowAds() { return true; }

		public static void showAds()
		{
			Print("video ad");
			Send("onAdsStart", "");
			Send("onShowAds", "");
			Send("onAdsEnd", "");
		}

		public static void showAdMob() { Print("banner ad"); }

		public static void systemMessage(string title, string msg, string ok, string cancel) { Dialog("systemMessage", title, msg, ok, cancel); }

		public static void promotion(string title, string msg, string ok, string cancel) { Dialog("promotion", title, msg, ok, cancel); }

		static void Dialog(string kind, string title, string msg, string ok, string cancel)
		{
			Device.OpenDialog = kind;
			Print(kind + ": " + title + " | " + msg + " [" + ok + (string.IsNullOrEmpty(cancel) ? "" : "/" + cancel) + "]");
		}

		public void InitializeBilling(string objectName, string key, string skus)
		{
			BillingObject = objectName;
			Skus = skus.Split(',');
			UnityPlayer.UnitySendMessage(BillingObject, "BillingInitialized", "");
			TakeProductInfo();
		}

		public void TakeProductInfo()
		{
			JSONObject items = new JSONObject();
			foreach (string sku in Skus)
			{
				JSONObject item = new JSONObject();
				item.AddField("sku", sku);
				item.AddField("price", "$0.99");
				item.AddField("isBuy", new JSONObject(Device.Paid.Contains(sku) ? "true" : "false"));
				items.Add(item);
			}
			UnityPlayer.UnitySendMessage(BillingObject, "BillingPurchaseItemList", items.ToString());
		}

		public void BuyItem(string sku, string payload)
		{
			if (!Device.Paid.Contains(sku))
			{
				Print("buy " + sku + ": unpaid");
				UnityPlayer.UnitySendMessage(BillingObject, "BillingError", "BuyItem:" + sku + " unpaid");
				return;
			}
			JSONObject data = new JSONObject();
			data.AddField("orderId", Guid.NewGuid().ToString());
			data.AddField("productId", sku);
			data.AddField("purchaseTime", new JSONObject(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString()));
			data.AddField("purchaseState", new JSONObject("0"));
			data.AddField("developerPayload", payload ?? "");
			string text = data.ToString();
			Print("buy " + sku + ": paid");
			UnityPlayer.UnitySendMessage(BillingObject, "BillingResultResponseCode", "0");
			UnityPlayer.UnitySendMessage(BillingObject, "BillingResultItemID", sku);
			UnityPlayer.UnitySendMessage(BillingObject, "BillingResultPurchaseData", text);
			UnityPlayer.UnitySendMessage(BillingObject, "BillingResultSignature", Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text))));
		}
	}
}
