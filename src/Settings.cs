/// <summary>
/// Static settings stored in player prefs under "_" plus the key name, with values cached in
/// memory.
/// </summary>
public class Settings
{

	public enum Key
	{
		sfx,
		language
	}

	public Settings()
	{

	}
	private static System.Collections.Hashtable cache = new System.Collections.Hashtable();

	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void setInt(Key key,int value)
	{
		setString(key, value.ToString());
	}

	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public static int getInt(Key key, int def = 0)
	{
		int rs;
		// A stored value that does not parse as an int falls back to def.
		if (int.TryParse(getString(key, def.ToString()), out rs))
		{
			return rs;
		}


		return def;
	}

	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public static void setString(Key key, string value)
	{
		Midelia.SPlayerPrefs.SetString("_"+key, value);
		// The cache is updated along with prefs so later reads see the new value without going
		// back to storage.
		cache["_" + key] = value;
		// Listeners are notified on every set, even when the value is the same.
		Signal.SettingChanged(key);
	}

	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
    public static string getString(Key key, string def = "")
	{

		string k = "_" + key;

		if (!cache.ContainsKey(k))
		{
			
			// On the first read the default is cached as well, so a later call with a different
			// default still returns the first one.
			cache.Add(k, Midelia.SPlayerPrefs.GetString(k, def));
		}
		return cache[k].ToString();
	}
}
