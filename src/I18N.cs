/*
 * Loads a plain-text key=value table for one language from Resources and looks strings up by key,
 * returning the key itself when it is missing. One lazily created instance holds the table, and
 * init or setLanguage must run before lookups, or every key comes back unchanged. The file is
 * chosen from the current language, and the default language's file is used when that one is
 * absent.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class I18N {
	
	SystemLanguage defaultLanguage = SystemLanguage.English;
	SystemLanguage curLanguage = Application.systemLanguage;

	Hashtable textDict = new Hashtable();

	private static I18N _instance;
	public static I18N instance {
		get { 
			if (_instance == null) {				
				_instance = new I18N();
			}
			return _instance;
		}
	}

	public void init() {
		if (textDict.Count == 0) {
			loadLanguage();
		}
	}

	public void setDefaultLanguage(SystemLanguage lang) {
		defaultLanguage = lang;
	}

	public void setLanguage(SystemLanguage lang) {
		// An empty table forces a reload even for the same language, so a failed earlier load is
		// retried.
		if (textDict.Count == 0 || curLanguage != lang) {
			curLanguage = lang;
			loadLanguage();
		}
	}

	public SystemLanguage getCurrentLangauge() {
		if (curLanguage != SystemLanguage.Unknown) {
			return curLanguage;	
		}
		return defaultLanguage;
	}

	void loadLanguage() {
		string filename = "Languages/" + getCurrentLangauge();
		
		TextAsset txtRes = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
		//load failed, try default
		if (txtRes == null) {
			Debug.Log("Language file not found: " + filename + ", fall back to default");
			txtRes = Resources.Load("Languages/" + defaultLanguage, typeof(TextAsset)) as TextAsset;
			if (txtRes == null) {
				Debug.Log("no language file found" + "Languages/" + defaultLanguage);
				return ;
			}
		}

		// The table is cleared only after a file was found, so the previous table survives when
		// both loads fail.
		textDict.Clear();
		string content = txtRes.text;
		StringReader reader = new StringReader(content);

		while(true) {
			string line = reader.ReadLine();
			if (line == null) {
				break;
			}

			//skip empty line
			if (line.Trim().Length == 0) {
				continue;
			}

			//skip comment
			if (line.TrimStart().StartsWith("#")) {
				continue;
			}

			// Splitting at the first '=' lets values contain '=': "title = A=B" gives key "title"
			// and value "A=B".
			string[] pairs = line.Split(new char[]{'='}, 2);

			if (pairs.Length == 2) {

				string key = pairs[0].Trim();
				string value = pairs[1].Trim();

				if (key != null && value != null) {
					if (textDict.ContainsKey(key)) {
						Debug.Log("duplicate key:" + key);
					}
					// With duplicate keys the later value wins.
					textDict[key] = value;
				}
				else {
					break;
				}

			}
			else {
                // A line without '=' ends parsing, and the entries read before it stay in the
                // table.
                Debug.Log("Language parse error:" + line);
				break;
			}
		}

		reader.Close();

	}

	public string GetText(string key) {

		if (textDict.ContainsKey(key)) {
			return (string)textDict[key];
		}
		else {
			return key;
		}

	}

	public static string get(string key) {
		return instance.GetText(key);
	}
}
