/// <summary>
/// Holds data for one quiz theme: ID, title, icon sprite name and question background.
/// </summary>
public class ThemeInfo
{
	public int id = 0;

	public string ThemeTitle;
	
	public string Icon;
	
	public string QuestionBackground;
}
