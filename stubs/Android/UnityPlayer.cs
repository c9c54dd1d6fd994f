// Stands in for the Android player class: its current activity and the messages sent back to the game.
using UnityEngine;

namespace Android
{
	public static class UnityPlayer
	{
		public static readonly UnityActivity currentActivity = new UnityActivity();

		public static void UnitySendMessage(string objectName, string method, string arg)
		{
			Host.Post(() =>
			{
				GameObject go = GameObject.Find(objectName);
				if (go == null) go = GameObject.Find("BelraTroManagerInstance");
				if (go != null) go.SendMessage(method, arg);
			});
		}
	}
}
