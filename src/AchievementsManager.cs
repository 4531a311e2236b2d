/*
 * Loads the achievement list once from DatabaseGetter when constructed and looks entries up by ID.
 */
using System.Collections.Generic;

public class AchievementsManager
{
    public List<AchievementsInfo> achievements = new List<AchievementsInfo>();

    public AchievementsManager()
    {
        achievements = DatabaseGetter.getAchievements();
    }

    /// <summary>
    /// Scans the list in order and returns the first entry whose achievementID matches, or null
    /// when none match, so a duplicate ID after the first is never returned.
    /// </summary>
    public AchievementsInfo getAchievementByID(int achievementID)
    {
        for (int a = 0; a < achievements.Count; a++)
        {
            if (achievements[a].achievementID == achievementID)
            {
                return achievements[a];
            }
        }
        return null;
    }

    public void CheckForAchievements(int levelID)
    {
    }

    public void CheckForOilAchievements()
    {
    }
}
