// Stands in for the game's server: POST /promotion checks a code, POST /payment checks a paid sku.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly HashSet<string> codes, paid = new HashSet<string>();
		public string Url { get; private set; }

		public static Server Start(int port, params string[] codes)
		{
			if (port == 0)
			{
				TcpListener t = new TcpListener(IPAddress.Loopback, 0);
				t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
			}
			return new Server(port, codes);
		}

		Server(int port, string[] codes)
		{
			this.codes = new HashSet<string>(codes);
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Pay(string sku) { lock (paid) paid.Add(sku); }

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); } catch (Exception) { return; }
				string path = c.Request.Url.AbsolutePath, reply = null;
				try
				{
					string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
					if (c.Request.HttpMethod == "POST" && (path == "/promotion" || path == "/payment"))
						using (JsonDocument d = JsonDocument.Parse(body))
						{
							JsonElement r = d.RootElement;
							if (path == "/promotion") reply = Result(codes.Contains(Text(r, "code") ?? ""));
							else lock (paid) reply = Result(r.ValueKind == JsonValueKind.Object && r.TryGetProperty("payment", out JsonElement p) && paid.Contains(Text(p, "sku") ?? ""));
						}
				}
				catch (Exception) { reply = Result(false); }
				Console.WriteLine("[server] " + c.Request.HttpMethod + " " + path + " -> " + (reply ?? "404"));
				try
				{
					c.Response.StatusCode = reply == null ? 404 : 200;
					c.Response.ContentType = "application/json";
					byte[] b = Encoding.UTF8.GetBytes(reply ?? "");
					c.Response.OutputStream.Write(b, 0, b.Length);
					c.Response.Close();
				}
				catch (Exception) { }
			}
		}

		static string Text(JsonElement e, string name)
		{
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}

		static string Result(bool ok) { return ok ? "{\"result\":true}" : "{\"result\":false}"; }

		public void Dispose() { listener.Close(); }
	}

	static class Program
	{
		static void Main(string[] args)
		{
			string[] codes = new string[Math.Max(0, args.Length - 1)];
			if (codes.Length > 0) Array.Copy(args, 1, codes, 0, codes.Length);
			using (Server s = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 0, codes))
			{
				Console.WriteLine("[server] listening on " + s.Url);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
