/*
 * Persistent singleton holding player progress. On its first Start ever, it grants starting
 * power-ups once, guarded by an InitialPowerups flag in PlayerPrefs. Each Start then loads the
 * worlds from DatabaseGetter and the journey score and DB user ID from PlayerPrefs. Power-up
 * counters and sound and vibration settings live only in PlayerPrefs: getters read them directly
 * and setters save at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    public static GameManager instance = null;
    public bool BackFromInGame = false;
    public int currentLevel;
    public string UserID = string.Empty;
    public List<WorldInfo> worlds = new List<WorldInfo>();

    /// <summary>
    /// Appended to request payloads by ChallengeFriend and GetChallengeGame; stays 0 until Start
    /// loads it from PlayerPrefs.
    /// </summary>
    public int DBUserID = 0;

    void Start()
    {
        // GetInt returns 0 for a missing key, so this runs on a fresh install; setting the flag
        // afterwards keeps the grant of 30 eliminate, 20 freeze and 15 skip from repeating.
        if (PlayerPrefs.GetInt("InitialPowerups") == 0)
        {
            AddEliminate(30);
            AddFreeze(20);
            AddSkip(15);
            PlayerPrefs.SetInt("InitialPowerups", 1);
            PlayerPrefs.Save();
        }
        // The grant runs before instance is set, which works because the Add methods only touch
        // PlayerPrefs.
        instance = this;
        DontDestroyOnLoad(this);
        worlds = DatabaseGetter.getWorlds();
        JourneyScore = PlayerPrefs.GetInt("JourneyScore");
        DBUserID = PlayerPrefs.GetInt("DBUserID");
    }

    public int JourneyScore = 0;
    public int TotalFreeze = 0;
    public int ActiveFreeze = 0;
    public int TotalEliminate = 0;
    public int ActiveEliminate = 0;
    public int TotalSkip = 0;
    public int ActiveSkip = 0;

    /// <summary>
    /// Adds s to the running total and persists it, e.g. a total of 120 plus 30 stores 150.
    /// </summary>
    public void SaveJourneyScore(int s)
    {
        JourneyScore = JourneyScore + s;
        PlayerPrefs.SetInt("JourneyScore", JourneyScore);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Unlike GetJourneyScoreInt, this reloads the score from DatabaseGetter rather than
    /// PlayerPrefs, so the two can differ; both overwrite the JourneyScore field.
    /// </summary>
    public string GetJourneyScore()
    {
        JourneyScore = DatabaseGetter.GetJourneyScore();
        return JourneyScore.ToString();
    }

    public int GetJourneyScoreInt()
    {
        JourneyScore = PlayerPrefs.GetInt("JourneyScore");
        return JourneyScore;
    }

    /// <summary>
    /// Reads, adds and writes back; a negative i lowers the count, e.g. a stored 20 with i = -1
    /// stores 19.
    /// </summary>
    public void AddFreeze(int i)
    {
        int OldValue = PlayerPrefs.GetInt("FreezeCounter");
        int NewValue = OldValue + i;
        PlayerPrefs.SetInt("FreezeCounter", NewValue);
        PlayerPrefs.Save();
    }

    public void AddSkip(int i)
    {
        int OldValue = PlayerPrefs.GetInt("SkipCounter");
        int NewValue = OldValue + i;
        PlayerPrefs.SetInt("SkipCounter", NewValue);
        PlayerPrefs.Save();
    }

    public void AddEliminate(int i)
    {
        int OldValue = PlayerPrefs.GetInt("EliminateCounter");
        int NewValue = OldValue + i;
        PlayerPrefs.SetInt("EliminateCounter", NewValue);
        PlayerPrefs.Save();
    }

    public int GetFreeze()
    {
        return PlayerPrefs.GetInt("FreezeCounter");
    }

    public int GetSkip()
    {
        return PlayerPrefs.GetInt("SkipCounter");
    }

    public int GetEliminate()
    {
        return PlayerPrefs.GetInt("EliminateCounter");
    }

    /// <summary>
    /// Stored as an "off" flag, so a missing key reading 0 means sound is on; only the value 1
    /// means off.
    /// </summary>
    public bool GetAudioSettings()
    {
        int IsSoundOff = PlayerPrefs.GetInt("IsSoundOff");
        if (IsSoundOff == 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SetAudioSettings(bool isOn)
    {
        if (isOn == false)
        {
            PlayerPrefs.SetInt("IsSoundOff", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("IsSoundOff", 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Uses the same inverted flag as audio: a missing key reads as vibration on.
    /// </summary>
    public bool GetVibrateSettings()
    {
        int IsVibrateOff = PlayerPrefs.GetInt("IsVibrateOff");
        if (IsVibrateOff == 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SetVibrateSettings(bool isOn)
    {
        if (isOn == false)
        {
            PlayerPrefs.SetInt("IsVibrateOff", 1);
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("IsVibrateOff", 0);
            PlayerPrefs.Save();
        }
    }

}
