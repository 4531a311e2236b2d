/// <summary>
/// Holds data for one objective: title, achieved and active flags as ints, progress amount and
/// display position.
/// </summary>
public class ObjectiveInfo
{
	public int id = 0;
	
	public string ObjectiveTitle;
	
	public int isAchieved = 0;

	public int amount = 0;

	public int position = 0;

	public int isActive = 0;
}
