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
				Saved[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
				Console.WriteLine("Game server saved " + WebUtility.UrlDecode(kv[0]) + " = " + WebUtility.UrlDecode(kv[1]));
			}
		}
		context.Response.StatusCode = 200;
		context.Response.Close();
	}
}
