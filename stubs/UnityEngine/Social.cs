// Stands in for Unity's Social API as a sign-in service that is not signed in.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		long value { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { callback(new IScore[0]); }
	}
}
