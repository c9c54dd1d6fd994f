// Stands in for the Android device's state, which the tests and the host set, read and answer.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Android
{
	public static class Device
	{
		public static List<string> HackPackages;
		public static string GalleryFile;
		public static bool AlarmOn;
		public static List<string> Alarms;
		public static string Gcm;
		public static string Uuid;
		public static bool SignedIn;
		public static List<string> Achievements;
		public static Dictionary<string, int> BestScores;
		public static List<string> Shares;
		public static string OpenDialog;
		internal static HashSet<string> Paid;

		[ModuleInitializer]
		internal static void Attach()
		{
			Reset();
			Host.Resetting += Reset;
		}

		public static void Reset()
		{
			HackPackages = new List<string>();
			GalleryFile = null;
			AlarmOn = true;
			Alarms = new List<string>();
			Gcm = null;
			Uuid = Guid.NewGuid().ToString();
			SignedIn = false;
			Achievements = new List<string>();
			BestScores = new Dictionary<string, int>();
			Shares = new List<string>();
			OpenDialog = null;
			Paid = new HashSet<string>();
			UnityActivity.BillingObject = null;
			UnityActivity.Skus = new string[0];
		}

		public static void Answer(bool ok)
		{
			string d = OpenDialog;
			OpenDialog = null;
			Console.WriteLine("[device] " + d + " answered " + (ok ? "ok" : "cancel"));
			if (d == "systemMessage") UnityActivity.Send("onSystemMessage", ok ? "1" : "0");
		}

		public static void Promo(string code)
		{
			if (OpenDialog != "promotion") return;
			OpenDialog = null;
			Console.WriteLine("[device] promotion code " + code);
			UnityActivity.Send("onPromotion", code);
		}

		public static void Pay(string sku)
		{
			Paid.Add(sku);
		}
	}
}
