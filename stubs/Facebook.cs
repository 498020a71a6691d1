// Stand-in for the Facebook SDK (sign-in is not rebuilt): signing in succeeds while the internet is
// reachable; a picture asked for comes back as a blank texture of the asked size.
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod {
		GET,
		POST
	}
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public string Error;
	public Texture2D Texture;
}

public static class FB {
	public static bool IsLoggedIn;

	public static void Login(string scope, FacebookDelegate callback) {
		IsLoggedIn = Application.internetReachability != NetworkReachability.NotReachable;
		callback(new FBResult { Error = IsLoggedIn ? null : "Could not reach Facebook" });
	}

	public static void Logout() {
		IsLoggedIn = false;
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback) {
		if (!IsLoggedIn || Application.internetReachability == NetworkReachability.NotReachable) {
			callback(new FBResult { Error = IsLoggedIn ? "Could not reach Facebook" : "Not signed in" });
			return;
		}
		Match size = Regex.Match(query, @"width=(\d+)&height=(\d+)");
		callback(new FBResult { Texture = new Texture2D(int.Parse(size.Groups[1].Value), int.Parse(size.Groups[2].Value)) });
	}
}
