using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test: a clean engine, data folder, device and a fresh install's save; the example's scenes registered.
public abstract class GameTest : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.DataPath = dir;
		PlayScene.ClearData();
		PlayScene.s_isLike = PlayScene.showUnlockCollectIdx = 0;
		Host.Reset();
		Scenes.Register();
	}

	protected static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

	// a server that takes the connection and never answers
	protected static TcpListener Hang(out string url)
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
		return l;
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
