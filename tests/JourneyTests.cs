/*
 * Plays journey mode through the host's taps and simulated time. It covers the world and level
 * lists read from the database, timed questions on a level's map of nodes, misses and checkpoints,
 * power-ups, the win scene with its stars, and refilling of the question pools. The static
 * properties look up the journey component, map and timer slider again on each access, so they
 * keep working across the new run each test starts with Run.ToMenu. The helpers build on one
 * another: ToLevel reaches a level's map, Open starts a node's question, Gains answers it and
 * checks the score, and PlayRight walks a path of nodes using both. Some checks read the game's
 * database file at Db directly.
 */
using System.Collections.Generic;
using System.Linq;
using ArabicSupport;
using UnityEngine;
using Xunit;

/// <summary>Worlds, levels, timed play on the question maps, power-ups and the level end, through the host's taps.</summary>
public class JourneyTests
{
	static JourneyMode Journey { get { return Host.Find("Game/JourneyMode").GetComponent<JourneyMode>(); } }

	static QuestionsProgress Map { get { return Host.Find("Game/JourneyMode/JourneyQuestions/Questions").GetComponent<QuestionsProgress>(); } }

	/// <summary>
	/// The timer fill runs down from 1; multiplied by QuestionTime it gives the seconds left.
	/// </summary>
	static float Slider { get { return Journey.Timer.GetComponent<UISlider>().value; } }

	/// <summary>
	/// Names of the active children in child order, separated by spaces; an empty string when none
	/// is active.
	/// </summary>
	static string Active(string path) { return string.Join(" ", Run.Children(path).Where(c => c.activeSelf).Select(c => c.name)); }

	/// <summary>
	/// Returns the first answer whose CorrectAnswer matches; the tests pass 1 for the right answer
	/// and 0 for a wrong one. It throws if none matches.
	/// </summary>
	static GameObject Answer(int correct) { return Run.Children("Game/JourneyMode/JourneyGame/AnswersParent").First(a => a.GetComponent<Answer>().CorrectAnswer == correct); }

	static string Db { get { return Application.persistentDataPath + "/HAM.db"; } }

	/// <summary>A first run up to the map of the level (unlocked first, as if the ones before were played).</summary>
	static void ToLevel(int level, string data = null)
	{
		Run.ToMenu(data);
		// The level is unlocked in the database before the taps so that its button in the level
		// list is open.
		DatabaseGetter.unlockLevel(level);
		Run.Tap("EnterButton", "PlayButton", "JourneyButton", "Game/JourneyMode/WorldsParent/#1", "Game/JourneyMode/JourneyLevels/LevelsParent/#" + level);
	}

	/// <summary>Picks the node and waits until its answers are in and the timer runs.</summary>
	static void Open(GameObject node)
	{
		// Taps the node by its object name, and five seconds covers the move into the question.
		Run.Tap(node.name);
		Engine.Run(5);
	}

	/// <summary>
	/// The menu's six theme pools as one sequence. A drawn question leaves its pool, so the total
	/// drops by one per question.
	/// </summary>
	static IEnumerable<QuestionInfo> Pools { get { MainMenu m = Journey.mMenu; return m.QuestionsHistory.Concat(m.QuestionsGeo).Concat(m.QuestionsScience).Concat(m.QuestionsArts).Concat(m.QuestionsSports).Concat(m.QuestionsLiterature); } }

	/// <summary>Taps the button and checks the score gained: the seconds left, doubled on the double-score node, and the question, only it, out of the pools; then back to the map.</summary>
	static void Gains(GameObject node, string button)
	{
		// Seconds left, rounded up to hundredths. With the slider at 0.5 and a QuestionTime of 20,
		// left is 10.00, so the score rises by 20 on the double-score node (doubleScore 1) and by
		// 10 elsewhere.
		float before = Journey.Score, left = Mathf.CeilToInt(Slider * Journey.QuestionTime * 100) / 100f;
		int pooled = Pools.Count();
		Run.Tap(button);
		Assert.Equal(pooled - 1, Pools.Count());
		Assert.DoesNotContain(Journey.CurrentQuestionId, Pools.Select(q => q.id));
		Assert.Equal(Mathf.CeilToInt(before + left * (1 + node.GetComponent<QuestionItem>().doubleScore)), Journey.Score);
		Assert.Equal(Journey.Score.ToString(), Journey.ScoreLabel.GetComponent<UILabel>().text);
		// Waits 3.5 seconds for the return to the map before the next tap.
		Engine.Run(3.5f);
	}

	/// <summary>Answers that many questions right, row by row, taking the double-score node when the row has it.</summary>
	static void PlayRight(int questions)
	{
		// Each row holds the nodes that the last answered node opens, starting from the map's
		// first node.
		List<GameObject> row = new List<GameObject> { Map.Questions[0] };
		for (int q = 0; q < questions; q++)
		{
			Assert.All(row, n => Assert.True(n.GetComponent<QuestionItem>().canAnswer));
			GameObject node = row.FirstOrDefault(n => n.GetComponent<QuestionItem>().doubleScore == 1) ?? row[0];
			row = node.GetComponent<QuestionItem>().nextQuestions;
			Open(node);
			Gains(node, Answer(1).name);
		}
	}

	[Fact]
	public void WorldsComeFromTheDatabaseAndAWorldListsItsLevels()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "PlayButton", "JourneyButton");
		// Only the first world is open and shows its score; the other two show the lock, and
		// tapping one brings up the locked-world message.
		Assert.Equal("WorldTitle Pyramid Background WorldScore", Active("Game/JourneyMode/WorldsParent/#1"));
		Assert.Equal("0", Host.Find("Game/JourneyMode/WorldsParent/#1/WorldScore/Score").GetComponent<UILabel>().text);
		Assert.Equal("WorldTitle Pyramid Background Lock", Active("Game/JourneyMode/WorldsParent/#2"));
		Assert.Equal("WorldTitle Pyramid Background Lock", Active("Game/JourneyMode/WorldsParent/#3"));
		Run.Tap("Game/JourneyMode/WorldsParent/#2");
		Assert.True(Run.Shown("Game/JourneyMode/LockedWorldMessage"));
		Run.Tap("CloseButton", "Game/JourneyMode/WorldsParent/#1");
		Assert.Equal(10, Run.Children("Game/JourneyMode/JourneyLevels/LevelsParent").Length);
		// Level 1 is open and highlighted with no stars yet, while level 10 is locked.
		Assert.Equal("LevelNumber Stars Highlight", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#1"));
		Assert.Equal("", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#1/Stars"));
		Assert.Equal("Lock", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#10"));
		Run.Tap("BackButton");
		Engine.Run(0.2f);
		Assert.False(Run.Shown("Game/JourneyMode/JourneyLevels"));
		Assert.Equal(3, Run.Children("Game/JourneyMode/WorldsParent").Length);
		// Back returns to the three worlds with their panel fully faded in.
		Assert.Equal(1f, Host.Find("Game/JourneyMode/WorldsParent").GetComponent<UIPanel>().alpha);
	}

	[Fact]
	public void AMapTimesReadableQuestionsScoresTheTimeLeftAndThreeMissesStartItAgain()
	{
		ToLevel(1);
		// Level 1's map has nine nodes, exactly one of them double-score, all with question_bg_
		// sprites, and at the start only the first can be answered.
		Assert.Equal(9, Map.Questions.Count);
		Assert.Single(Map.Questions, q => q.transform.FindChild("DoubleScore").gameObject.activeSelf);
		Assert.All(Map.Questions, q => Assert.StartsWith("question_bg_", q.GetComponent<UISprite>().spriteName));
		Assert.Equal("Question1", Map.Questions.Single(q => q.GetComponent<QuestionItem>().canAnswer).name);

		GameObject first = Map.Questions[0];
		Open(first);
		string question = Journey.QuestionLabel.GetComponent<HAMArabicText>().text;
		// The label shows the HAMArabicText text passed through ArabicFixer.Fix with both flags
		// true.
		Assert.Equal(ArabicFixer.Fix(question, true, true), Journey.QuestionLabel.GetComponent<UILabel>().text);
		// The database stores questions and answers as XxteaEncryptToBase64 output, so the shown
		// texts are encrypted with XXTEAKey to find the row. That row's themeid must be the node's
		// theme, at difficulty 1.
		XxTeaHelper xxtea = new XxTeaHelper();
		Assert.Equal((long)first.GetComponent<QuestionItem>().MyTheme.id, Run.Sql(Db, "SELECT themeid FROM Questions WHERE difficulty = 1 AND question = $1 AND trueanswer = $2",
			xxtea.XxteaEncryptToBase64(question, xxtea.XXTEAKey), xxtea.XxteaEncryptToBase64(Answer(1).transform.FindChild("Label").GetComponent<HAMArabicText>().text, xxtea.XXTEAKey)));
		// The three answers sit 130 apart, at y = -260, -130 and 0.
		Assert.Equal(new[] { -260f, -130f, 0f }, Run.Children("Game/JourneyMode/JourneyGame/AnswersParent").Select(a => a.transform.localPosition.y).OrderBy(y => y));
		float running = Slider;
		Engine.Run(0.5f);
		Assert.True(Slider < running && running < 1);
		Gains(first, Answer(1).name);
		// A right answer on the first node opens the next two.
		Assert.True(Map.Questions[1].GetComponent<QuestionItem>().canAnswer && Map.Questions[2].GetComponent<QuestionItem>().canAnswer);

		Open(Map.Questions[1]);
		question = Journey.QuestionLabel.GetComponent<HAMArabicText>().text;
		// A wrong answer marks the first miss and shows the banner, and after 1.5 seconds the same
		// node shows another question.
		Run.Tap(Answer(0).name);
		Assert.Equal("Wrong1", Active("Game/JourneyMode/JourneyGame/WrongIcons"));
		Assert.True(Run.Shown("WrongBanner"));
		Engine.Run(1.5f);
		Assert.NotEqual(question, Journey.QuestionLabel.GetComponent<HAMArabicText>().text);
		Run.Tap(Answer(1).name); // before the answers are in: ignored, and the timer still runs out
		// 24 seconds lets that question's timer expire, which counts as the second miss.
		Engine.Run(24);
		Assert.Equal("Wrong1 Wrong2", Active("Game/JourneyMode/JourneyGame/WrongIcons"));
		Engine.Run(5);
		// The third miss closes the game. Before any checkpoint, this resets the score to 0 and
		// the map to its first node.
		Run.Tap(Answer(0).name);
		Engine.Run(4);
		Assert.False(Run.Shown("Game/JourneyMode/JourneyGame"));
		Assert.Equal(0f, Journey.Score);
		Assert.Equal("0", Host.Find("Game/JourneyMode/JourneyLevelScoreLabel/JourneyLevelScore/JourneyLevelScoreLabel").GetComponent<UILabel>().text);
		Assert.Equal("Question1", Map.Questions.Single(q => q.GetComponent<QuestionItem>().canAnswer).name);
	}

	[Fact]
	public void MissesOrAnExitAfterTheFifthQuestionRollBackToItsCheckpointAndScore()
	{
		ToLevel(4);
		// Level 4 has twenty nodes. Five right answers reach the checkpoint, and Questions[9]
		// (Question10) is played next.
		Assert.Equal(20, Map.Questions.Count);
		PlayRight(5);
		float checkpoint = Journey.Score;
		Open(Map.Questions[9]);
		for (int miss = 0; miss < 3; miss++)
		{
			Run.Tap(Answer(0).name);
			Engine.Run(5);
		}
		// Each pass checks that score and map are back at the checkpoint. Then exiting a question
		// through ExitButton and the message's CloseButton must also end the game at the
		// checkpoint.
		for (int exit = 0; exit < 2; exit++)
		{
			Assert.Equal(checkpoint, Journey.Score);
			Assert.Equal(checkpoint.ToString(), Host.Find("Game/JourneyMode/JourneyLevelScoreLabel/JourneyLevelScore/JourneyLevelScoreLabel").GetComponent<UILabel>().text);
			Assert.Equal(new[] { "Question10", "Question11" }, Map.Questions.Where(q => q.GetComponent<QuestionItem>().canAnswer).Select(q => q.name));
			Open(Map.Questions[10]);
			Run.Tap("ExitButton");
			Assert.True(Run.Shown("Game/JourneyMode/ExitMessage"));
			Run.Tap("CloseButton");
			Engine.Run(3);
			Assert.False(Run.Shown("Game/JourneyMode/ExitMessage") || Run.Shown("Game/JourneyMode/JourneyGame"));
		}
	}

	[Fact]
	public void PowerupsWorkOncePerQuestionAndTheirCountsGoDownAndAreKept()
	{
		ToLevel(1);
		Open(Map.Questions[0]);
		// Freeze takes one from the stored count, leaving 19, and holds the slider still for the
		// 9.5 seconds checked.
		Run.Tap("FreezeButton");
		Assert.Equal("19", Journey.FreezeCounterLabel.text);
		Assert.Equal(19, GameManager.instance.GetFreeze());
		float frozen = Slider;
		Engine.Run(9.5f);
		Assert.Equal(frozen, Slider);
		// A second power-up on the same question does nothing: the eliminate and skip counts stay,
		// and every answer stays tappable.
		Run.Tap("EliminateButton", "SkipButton");
		Assert.Equal("30 15", Journey.EliminateCounterLabel.text + " " + Journey.SkipCounterLabel.text);
		Assert.All(Run.Children("Game/JourneyMode/JourneyGame/AnswersParent"), a => Assert.True(a.collider.enabled));
		Engine.Run(1);
		// A second later the freeze has worn off and the timer moves again.
		Assert.True(Slider < frozen);
		Gains(Map.Questions[0], Answer(1).name);

		GameObject node = Map.Questions[1];
		Open(node);
		CameraShake camera = Host.Find("Camera").GetComponent<CameraShake>();
		Vector3 rest = camera.transform.localPosition;
		// On a new question, eliminate shakes the camera and drops the count to 29. A second later
		// one wrong answer is disabled, moved to x >= 800 and refuses a tap, and the camera is
		// back at rest.
		Run.Tap("EliminateButton");
		Assert.True(camera.shakeNow);
		Assert.Equal(29, GameManager.instance.GetEliminate());
		Engine.Run(1);
		GameObject gone = Run.Children("Game/JourneyMode/JourneyGame/AnswersParent").Single(a => !a.collider.enabled);
		Assert.Equal(0, gone.GetComponent<Answer>().CorrectAnswer);
		Assert.True(gone.transform.localPosition.x >= 800);
		Assert.Contains("can't be tapped", Host.Execute("tap " + gone.name));
		Assert.False(camera.shakeNow);
		Assert.Equal(rest.ToString(), camera.transform.localPosition.ToString());
		Gains(node, Answer(1).name);

		// With the stored freeze count at 0, the freeze button neither shows the effect nor starts
		// a freeze.
		PlayerPrefs.SetInt("FreezeCounter", 0);
		node = Map.Questions[3];
		Open(node);
		Run.Tap("FreezeButton");
		Assert.False(Run.Shown("FreezeEffect") || Journey.FreezeTimer);
		// Skip scores like a right answer, leaves 14 skips and opens the next row.
		Gains(node, "SkipButton");
		Assert.Equal(14, GameManager.instance.GetSkip());
		Assert.True(Map.Questions[5].GetComponent<QuestionItem>().canAnswer);
	}

	[Fact]
	public void TheLastQuestionShowsTheStarsKeepsTheScoreAndUnlocksTheNextLevelAndWorld()
	{
		ToLevel(1);
		// Five right answers finish level 1's path and open the win scene with all three stars.
		PlayRight(5);
		float score = Journey.Score;
		Assert.True(Run.Shown("Game/JourneyMode/WinScene"));
		Assert.Equal("Title Star1 Star2 Star3 Score ContinueButton HomeButton MainMenuButton", Active("Game/JourneyMode/WinScene"));
		Assert.Equal(score.ToString(), Host.Find("Game/JourneyMode/WinScene/Score").GetComponent<UILabel>().text);
		// The score and stars are written to level 1's row in Levels.
		Assert.Equal((long)score, Run.Sql(Db, "SELECT Score FROM Levels WHERE id = 1"));
		Assert.Equal(3L, Run.Sql(Db, "SELECT Stars FROM Levels WHERE id = 1"));
		DatabaseGetter.unlockLevel(10); // as if levels 2-9 were played
		// Continue resets the score to 0 and shows the levels with level 1's stars and level 2
		// open. The journey score label keeps the level's score.
		Run.Tap("ContinueButton");
		Assert.Equal(0f, Journey.Score);
		Assert.Equal(10, Run.Children("Game/JourneyMode/JourneyLevels/LevelsParent").Length);
		Assert.Equal("Star1 Star2 Star3", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#1/Stars"));
		Assert.Equal("LevelNumber Stars Highlight", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#2"));
		Assert.Equal(score.ToString(), Journey.JourneyScoreLabel.GetComponent<UILabel>().text);

		// Skipping level 10 and continuing leads back to the worlds with world 2 open and
		// Level10Finish cleared.
		Run.Tap("Game/JourneyMode/JourneyLevels/LevelsParent/#10", "SkipLevelButton", "ContinueButton");
		Assert.False(Journey.Level10Finish);
		Assert.True(Run.Shown("Game/JourneyMode/WorldsParent"));
		Assert.Equal("WorldTitle Pyramid Background WorldScore", Active("Game/JourneyMode/WorldsParent/#2"));
		Run.Tap("Game/JourneyMode/WorldsParent/#2");
		Assert.Equal("LevelNumber Stars Highlight", Active("Game/JourneyMode/JourneyLevels/LevelsParent/#1"));
		Run.Tap("Game/JourneyMode/JourneyLevels/LevelsParent/#1", "SkipLevelButton", "HomeButton");
		Assert.True(Run.Shown("Game/JourneyMode/WorldsParent"));
		Assert.False(Run.Shown("Game/JourneyMode/WinScene") || Run.Shown("Game/JourneyMode/JourneyLevels"));

		// Main menu closes journey mode and destroys the question map, and the next visit builds
		// the three worlds again.
		Run.Tap("Game/JourneyMode/WorldsParent/#1", "Game/JourneyMode/JourneyLevels/LevelsParent/#2", "SkipLevelButton", "MainMenuButton");
		Assert.True(Run.Shown("Game/Menu"));
		Assert.False(Run.Shown("Game/JourneyMode"));
		Assert.Null(Host.Find("Game/JourneyMode/JourneyQuestions/Questions"));
		Assert.Equal(0f, Journey.Score);
		Run.Tap("PlayButton", "JourneyButton");
		Assert.Equal(3, Run.Children("Game/JourneyMode/WorldsParent").Length);
	}

	[Fact]
	public void StarsFollowThirdsOfTwentySecondsAQuestionAndOnlyABetterResultIsKept()
	{
		Run.ToMenu();
		WinManager win = Host.Find("Game/JourneyMode/WinScene").GetComponent<WinManager>();
		GameManager.instance.currentLevel = 7;
		// With 15 as the first argument and twenty seconds a question, the best is 300 and the
		// thirds fall at 100 and 200. So 200 gives three stars, 199 and 100 give two, and 99 gives
		// one.
		foreach (float[] edge in new[] { new[] { 200f, 3 }, new[] { 199f, 2 }, new[] { 100f, 2 }, new[] { 99f, 1 } })
		{
			win.CalculateStars(15, edge[0], 0);
			Assert.Equal(edge[1], new[] { win.Star1, win.Star2, win.Star3 }.Count(s => s.activeSelf));
		}
		// Of the four results, the database keeps the best: 200 with 3 stars. Level 8 is unlocked,
		// but world 2 is not.
		Assert.Equal(200L, Run.Sql(Db, "SELECT Score FROM Levels WHERE id = 7"));
		Assert.Equal(3L, Run.Sql(Db, "SELECT Stars FROM Levels WHERE id = 7"));
		Assert.Equal(1L, Run.Sql(Db, "SELECT Unlocked FROM Levels WHERE id = 8"));
		Assert.Equal(0L, Run.Sql(Db, "SELECT Unlocked FROM Worlds WHERE id = 2"));
	}

	/// <summary>The first question of level 1 in a second run, after the first run's questions that the condition picks were marked answered.</summary>
	static void FirstQuestionWithAnswered(string condition)
	{
		// A fresh data folder is used: the first run creates the database there, the update marks
		// questions answered, and the second run on the same folder loads its pools from it.
		string data = Run.NewFolder();
		Run.ToMenu(data);
		Run.Sql(Db, "UPDATE Questions SET answered = 1 WHERE " + condition);
		ToLevel(1, data);
		Open(Map.Questions[0]);
	}

	[Fact]
	public void AThemeRunningLowIsRefilledAndTheDrawComesFromTheRefilledPool()
	{
		FirstQuestionWithAnswered("difficulty < 3");
		Assert.NotEqual("", Journey.QuestionLabel.GetComponent<HAMArabicText>().text);
		// The low themes are refilled before the draw, so a question still shows and the pools
		// hold 90 afterwards.
		Assert.Equal(90, Pools.Count());
	}

	[Fact]
	public void AMissOnTheLastEasyQuestionOfAThemeRefillsInsteadOfDrawingItAgainForever()
	{
		// One easy question per theme, the lowest id, is left unanswered, so 66 are pooled at the
		// first draw.
		FirstQuestionWithAnswered("difficulty = 1 AND id NOT IN (SELECT MIN(id) FROM Questions WHERE difficulty = 1 GROUP BY themeid)");
		Assert.Equal(66, Pools.Count());
		string question = Journey.QuestionLabel.GetComponent<HAMArabicText>().text;
		// A miss must not draw that same last question again: after 1.5 seconds a different,
		// non-empty question shows and the pools are refilled to 90.
		Run.Tap(Answer(0).name);
		Engine.Run(1.5f);
		Assert.NotEqual(question, Journey.QuestionLabel.GetComponent<HAMArabicText>().text);
		Assert.NotEqual("", Journey.QuestionLabel.GetComponent<HAMArabicText>().text);
		Assert.Equal(90, Pools.Count());
	}
}
