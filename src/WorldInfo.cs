/// <summary>
/// Holds data for one world: title, unlock flag, stars needed, icon, two premium fields and three
/// ints named red, green and blue.
/// </summary>
public class WorldInfo
{
	public int id = 0;

	public string Title;

	public int Unlocked = 0;

	public int StarsToUnlock = 0;

	public string Icon;

	public int Premium = 0;

	public int red = 0;

	public int green = 0;

	public int blue = 0;

	public int PremiumLevel = 0;

}
