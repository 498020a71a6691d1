// Stand-in for the game's server (not rebuilt): an HTTP listener on a loopback address that keeps each
// posted key=value pair and prints it.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;

public class GameServer {
	public readonly ConcurrentDictionary<string, string> Saved = new ConcurrentDictionary<string, string>();
	private HttpListener listener = new HttpListener();

	public GameServer(string url) {
		listener.Prefixes.Add(url);
		listener.Start();
		listener.BeginGetContext(Received, null);
	}

	private void Received(IAsyncResult result) {
		HttpListenerContext context = listener.EndGetContext(result);
		listener.BeginGetContext(Received, null);
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		foreach (string pair in body.Split('&')) {
			string[] kv = pair.Split('=');
			if (kv.Length == 2) {
				string key = WebUtility.UrlDecode(kv[0]), value = WebUtility.UrlDecode(kv[1]);
				Saved[key] = value;
				Console.WriteLine("Game server saved " + key + " = " + value);
			}
		}
		context.Response.StatusCode = 200;
		context.Response.Close();
	}
}
