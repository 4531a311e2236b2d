/// <summary>
/// Holds data for one quiz question: theme, difficulty, question text, one true answer and two
/// false ones.
/// </summary>
public class QuestionInfo
{
	public int id = 0;

	public int themeid = 0;

	public int difficulty = 0;
	
	public string question;

	public string trueanswer;

	public string false1;

	public string false2;

	public int answered = 0;
}
