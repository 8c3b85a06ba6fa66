// Stand-in for NGUI's Localization, written from this game's calls: the table of the current language is
// the TextAsset of that name, read through the game's own ByteReader; a language with no file keeps the
// current table; a missing key gives the key itself.
using UnityEngine;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
	static Localization mInstance;
	static string language;
	static Dictionary<string, string> table = new Dictionary<string, string> ();

	public static Localization instance {
		get {
			if (mInstance == null) {
				mInstance = new Localization ();
				if (language == null) mInstance.currentLanguage = "Torrazo_Edited_ENG";
			}
			return mInstance;
		}
	}

	public string currentLanguage {
		get { return language; }
		set {
			TextAsset asset = Resources.Load (value) as TextAsset;
			if (asset == null) return;
			table = new ByteReader (asset).ReadDictionary ();
			language = value;
		}
	}

	public string Get (string key)
	{
		string value;
		return table.TryGetValue (key, out value) ? value : key;
	}
}
