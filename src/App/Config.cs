/*
 * Awake reads the Config text resource into a dictionary of trimmed key/value pairs, and get
 * answers from it or with the caller's default; if the resource is missing, every lookup returns
 * its default.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace App
{
	/// <summary>
	/// App settings read once from the "key=value" text resource Config; "#" starts a comment line.
	/// </summary>
	public class Config : Manager<Config> {
		private Dictionary<string, string> values = new Dictionary<string, string>();

		protected Config() { }

		void Awake() {
			TextAsset txtRes = Resources.Load("Config", typeof(TextAsset)) as TextAsset;
			if (txtRes == null) {
				Debug.LogWarning("Config not found");
				return;
			}
			StringReader reader = new StringReader(txtRes.text);
			string line;
			while ((line = reader.ReadLine()) != null) {
				string[] pairs = line.Split(new char[]{'='}, 2);
				// The split is at the first "=" only, so a value may itself contain "=". Lines
				// without one are skipped, and a repeated key keeps its last value.
				if (pairs.Length == 2 && !line.TrimStart().StartsWith("#")) {
					values[pairs[0].Trim()] = pairs[1].Trim();
				}
			}
		}

		public string get(string key, string defaultValue) {
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
