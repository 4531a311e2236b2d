/*
 * Drives practice mode through the host's tap command, starting from the menu on a fresh data
 * folder each time. The first test opens a theme and reads the question parts and answer sprites.
 * It checks the shown question against the installed database, then taps a right and then a wrong
 * answer to check how answers are marked. The second test marks every question of theme 1 answered
 * before entering practice, so the practice screen has nothing to ask.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Practice by theme, through the host's taps.</summary>
public class PracticeTests
{
	static string Text(GameObject go) { return go.GetComponent<HAMArabicText>().text; }

	static GameObject[] Answers() { return Run.Children("Game/PracticeMode/PracticeGame/AnswersParent"); }

	/// <summary>
	/// Pairs each answer's CorrectAnswer flag with its sprite name and joins them with spaces, for
	/// example "1:Answer_Background_Correct 0:Answer_Background".
	/// </summary>
	static string Sprites() { return string.Join(" ", Answers().Select(a => a.GetComponent<Answer>().CorrectAnswer + ":" + a.GetComponent<UISprite>().spriteName)); }

	[Fact]
	public void AThemeShowsReadableQuestionsAndMarksTheAnswers()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "PlayButton", "PracticeButton");
		Assert.Equal(6, Host.Find("Game/PracticeMode/ThemesParent").transform.childCount);
		int theme = Host.Find("علوم").GetComponent<ThemeButton>().ThemeId;
		Run.Tap("علوم");
		GameObject[] shown = Run.Children("Game/PracticeMode/PracticeGame/QuestionPartsParent");
		string[] parts = shown.Select(Text).ToArray();
		Assert.Equal(2, parts.Length);
		XxTeaHelper xxtea = new XxTeaHelper();
		GameObject right = Answers().Single(a => a.GetComponent<Answer>().CorrectAnswer == 1);
		// The database stores questions and answers as XXTEA-encrypted Base64, so the two joined
		// parts and the right answer's label are encrypted with the helper's key and looked up.
		// ExecuteScalar returns an integer column as a long, hence the cast.
		Assert.Equal((long)theme, Run.Sql(Application.persistentDataPath + "/HAM.db", "SELECT themeid FROM Questions WHERE question = $1 AND trueanswer = $2",
			xxtea.XxteaEncryptToBase64(parts[0] + parts[1], xxtea.XXTEAKey), xxtea.XxteaEncryptToBase64(Text(right.transform.FindChild("Label").gameObject), xxtea.XXTEAKey)));

		// The second tap comes while the first answer is still marked, and it must not mark
		// anything false.
		Run.Tap(right.name, Answers().First(a => a != right).name);
		Assert.Equal(1, Sprites().Split(' ').Count(s => s == "1:Answer_Background_Correct"));
		Assert.DoesNotContain("False", Sprites());
		// Two seconds of engine time clear the marks, and two new part objects, absent from the
		// earlier set, hold the next question.
		Engine.Run(2);
		Assert.DoesNotContain("Correct", Sprites());
		Assert.Equal(2, Run.Children("Game/PracticeMode/PracticeGame/QuestionPartsParent").Except(shown).Count());

		GameObject wrong = Answers().First(a => a.GetComponent<Answer>().CorrectAnswer == 0);
		Run.Tap(wrong.name);
		// A wrong tap marks itself false and reveals the correct one. Sorting makes the check
		// independent of where the answers sit.
		Assert.Equal(new[] { "0:Answer_Background", "0:Answer_Background_False", "1:Answer_Background_Correct" }, Sprites().Split(' ').OrderBy(s => s));
		Run.Tap("BackButton");
		Assert.True(Run.Shown("Game/PracticeMode/ThemesParent"));
	}

	[Fact]
	public void AThemeWithEveryQuestionAnsweredSaysSo()
	{
		Run.ToMenu();
		// Runs after ToMenu so the database is already installed in the data folder.
		foreach (QuestionInfo question in DatabaseGetter.getQuestionsByThemeId(1)) DatabaseGetter.updateQuestionAnswered(question.id);
		Run.Tap("EnterButton", "PlayButton", "PracticeButton");
		Run.Tap(DatabaseGetter.getThemes().Single(t => t.id == 1).ThemeTitle);
		Assert.Equal("No Questions Available", Text(Host.Find("Game/PracticeMode/PracticeGame/QuestionBackground/Label")));
		Assert.Empty(Answers());
	}
}
