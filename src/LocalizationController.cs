/*
 * On the first Instance() call, the English strings are loaded once from the Strings_English text
 * resource into a shared key-to-text map.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationController {
	private static LocalizationController instance;
	private Dictionary<string, string> strings = new Dictionary<string, string>();

	public static LocalizationController Instance() {
		if (instance == null) {
			instance = new LocalizationController();
			foreach (string line in ((TextAsset)Resources.Load("Strings_English")).text.Split('\n')) {
				if (line.Contains("=")) {
					// The key is the text before the first '=' and the value is everything after
					// it, minus a trailing '\r', so "a=b=c\r" maps "a" to "b=c"; a repeated key
					// keeps its last value.
					instance.strings[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1).TrimEnd('\r');
				}
			}
		}
		return instance;
	}

	// An unknown key comes back as itself.
	public string LocalizedString(string key) {
		string text;
		return key != null && strings.TryGetValue(key, out text) ? text : key;
	}
}
