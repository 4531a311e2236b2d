/// <summary>
/// Holds one achievement's ID, description, unlocked flag stored as an int, and progress amount.
/// </summary>
public class AchievementsInfo
{
	public int achievementID = 0;
	
	public string Description;
	
	public int unlocked = 0;

	public int amount = 0;

}
