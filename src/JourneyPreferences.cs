/*
 * Persists the journey's current level and question index in PlayerPrefs under fixed keys, saving
 * to disk on each set; the getters return 0 for a key never stored.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class JourneyPreferences : MonoBehaviour {

	public static void SetCurrentLevel (int l) {
        PlayerPrefs.SetInt("CurrentLevel", l);
        PlayerPrefs.Save();
    }

    public static int GetCurrentLevel () {
        return PlayerPrefs.GetInt("CurrentLevel");
    }

	public static void SetCurrentQuestion (int l) {
        PlayerPrefs.SetInt("CurrentQuestion", l);
        PlayerPrefs.Save();
    }
    
    public static int GetCurrentQuestion () {
        return PlayerPrefs.GetInt("CurrentQuestion");
    }
}
