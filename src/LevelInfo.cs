/// <summary>
/// Holds data for one level: IDs, unlock flag, score, stars and question counts per difficulty, all
/// ints defaulting to zero.
/// </summary>
public class LevelInfo
{
	public int id = 0;
	
	public int WorldId = 0;

	public int LevelNumber = 0;

	public int Unlocked = 0;

	public int Score = 0;

	public int Stars = 0;

	public int QuestionsNumber = 0;

	public int EasyQuestions = 0;

	public int MediumQuestions = 0;

	public int HardQuestions = 0;
}
