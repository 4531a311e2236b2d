/*
 * Runs DatabaseGetter's update calls and checks what its lookups and AchievementsManager then
 * return. xUnit builds a new instance for each test, so the constructor's Run.ToMenu runs before
 * every one. Two tests cut across the tables: one writes to HAM.db straight after each
 * single-value lookup, and one destroys the CopyDB object and checks what each call gives back
 * then.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>DatabaseGetter's calls against the installed copy of the bundled database, table by table.</summary>
public class DatabaseTests
{
	public DatabaseTests() { Run.ToMenu(); }

	[Fact]
	public void Settings()
	{
		Assert.True(DatabaseGetter.getSoundSettings());
		Assert.True(DatabaseGetter.updateSoundSettings(false));
		Assert.False(DatabaseGetter.getSoundSettings());
		Assert.True(DatabaseGetter.updateControlSettings(2));
		Assert.Equal(2, DatabaseGetter.getControlsSettings());
		Assert.Equal("ar", DatabaseGetter.getLanguageSettings());
		// The value holds a single quote and must still come back exactly as written.
		Assert.True(DatabaseGetter.updateLanguageSettings("O'Neil"));
		Assert.Equal("O'Neil", DatabaseGetter.getLanguageSettings());
		Assert.True(DatabaseGetter.updateIAP(1));
	}

	[Fact]
	public void AchievementsAndTheManagersLookups()
	{
		// Four achievements are present and id 2 starts locked; an id with no row, such as 99,
		// gives an empty icon name rather than null.
		Assert.Equal(4, DatabaseGetter.getAchievements().Count);
		Assert.Equal(0, DatabaseGetter.isAchievementUnlocked(2));
		Assert.True(DatabaseGetter.updateAchievements(2));
		Assert.Equal(1, DatabaseGetter.isAchievementUnlocked(2));
		Assert.Equal("achievement_2", DatabaseGetter.getAchievementIconByID(2));
		Assert.NotEmpty(DatabaseGetter.getAchievementTextByID(2));
		Assert.NotEmpty(DatabaseGetter.getAchievementGCIDByID(2));
		Assert.NotEmpty(DatabaseGetter.getAchievementAndroidIDByID(2));
		Assert.Equal("", DatabaseGetter.getAchievementIconByID(99));

		AchievementsManager manager = new AchievementsManager();
		Assert.Equal(1, manager.getAchievementByID(AchievementsIDs.GET_60_STARS_IN_WORLD_1).unlocked);
		Assert.Equal(60, manager.getAchievementByID(AchievementsIDs.GET_60_STARS_IN_WORLD_1).amount);
		Assert.Null(manager.getAchievementByID(AchievementsIDs.LOSE_200_TIMES));
	}

	[Fact]
	public void Objectives()
	{
		Assert.Equal(5, DatabaseGetter.getObjectives().Count);
		// Objective 4 is next at start; activating it makes 5 next, and once 5 is achieved the
		// next objective comes back with id 0.
		Assert.Equal(4, DatabaseGetter.getNextObjective().id);
		DatabaseGetter.updateObjectiveActive(4);
		Assert.Equal(5, DatabaseGetter.getNextObjective().id);
		DatabaseGetter.updateObjectiveAchieved(1);
		DatabaseGetter.updateObjectivePosition(4, 2);
		// After objective 1 is achieved and 4 is moved to position 2, the list holds ids 2, 3 and
		// 4 in that order, and its third entry, id 4, reports position 2.
		Assert.Equal(new[] { 2, 3, 4 }, DatabaseGetter.getObjectivesList().Select(o => o.id));
		Assert.Equal(2, DatabaseGetter.getObjectivesList()[2].position);
		DatabaseGetter.updateObjectiveAchieved(5);
		Assert.Equal(0, DatabaseGetter.getNextObjective().id);
	}

	[Fact]
	public void LevelsWorldsAndScores()
	{
		// World 1 holds level numbers 1 to 10, and world 2 starts at id 11 and ends at id 20 in
		// its tenth entry.
		Assert.Equal(Enumerable.Range(1, 10), DatabaseGetter.getLevelsByWorldId(1).Select(l => l.LevelNumber));
		Assert.Equal(new[] { 11, 20 }, new[] { DatabaseGetter.getLevelsByWorldId(2)[0].id, DatabaseGetter.getLevelsByWorldId(2)[9].id });
		Assert.Equal(1, DatabaseGetter.isLevelUnlocked(1));
		Assert.Equal(0, DatabaseGetter.isLevelUnlocked(2));
		DatabaseGetter.unlockLevel(12);
		DatabaseGetter.updateLevelScore(12, 40);
		DatabaseGetter.updateLevelScore(3, 25);
		DatabaseGetter.updateNumberOfStars(12, 2);
		Assert.Equal(1, DatabaseGetter.isLevelUnlocked(12));
		Assert.Equal(40, DatabaseGetter.getLevelScore(12));
		Assert.Equal(2, DatabaseGetter.getLevelStars(12));
		Assert.Equal(2, DatabaseGetter.getNumberOfStars(12));
		// 40 for level 12 plus 25 for level 3 makes a journey score of 65; world 2, holding ids 11
		// to 20, counts only level 12's 40.
		Assert.Equal(65, DatabaseGetter.GetJourneyScore());
		Assert.Equal(40, DatabaseGetter.GetWorldScoreByWorldId(2));
		Assert.Equal(0, DatabaseGetter.GetWorldScoreByWorldId(9));
		Assert.Equal(0, DatabaseGetter.getMushroomsNum());
		// resetLevels clears stars but keeps scores, while resetGame also zeroes the journey score
		// and locks level 12 again, leaving level 1 unlocked.
		DatabaseGetter.resetLevels();
		Assert.Equal(0, DatabaseGetter.getLevelStars(12));
		Assert.Equal(40, DatabaseGetter.getLevelScore(12));
		DatabaseGetter.resetGame();
		Assert.Equal(0, DatabaseGetter.GetJourneyScore());
		Assert.Equal(new[] { 1, 0 }, new[] { DatabaseGetter.isLevelUnlocked(1), DatabaseGetter.isLevelUnlocked(12) });

		Assert.Equal(new[] { 1, 0, 0 }, DatabaseGetter.getWorlds().Select(w => w.Unlocked));
		DatabaseGetter.unlockWorld(2);
		DatabaseGetter.unlockPremiumWorld(3);
		// unlockPremiumWorld(3) leaves the third world's Unlocked value at 0 in this list.
		Assert.Equal(new[] { 1, 1, 0 }, DatabaseGetter.getWorlds().Select(w => w.Unlocked));
		Assert.Equal(230, DatabaseGetter.getWorlds()[0].red);
		DatabaseGetter.updateCharacterSkins(2);
		DatabaseGetter.updateCharacterItems(2);
	}

	[Fact]
	public void ThemesAndQuestions()
	{
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, DatabaseGetter.getThemes().Select(t => t.id));
		int all = DatabaseGetter.getQuestions().Count;
		var history = DatabaseGetter.getQuestionsByThemeId(1);
		Assert.All(history, q => Assert.Equal(1, q.themeid));
		Assert.Equal(all, Enumerable.Range(1, 3).Sum(d => DatabaseGetter.getQuestionsByDifficulty(d).Count));

		DatabaseGetter.updateQuestionAnswered(history[0].id);
		// Marking a question answered drops it from its theme's list but not from getQuestions,
		// and updateQuestionsAnswered brings it back.
		Assert.Equal(history.Count - 1, DatabaseGetter.getQuestionsByThemeId(1).Count);
		Assert.Equal(all, DatabaseGetter.getQuestions().Count);
		DatabaseGetter.updateQuestionsAnswered();
		Assert.Equal(history.Count, DatabaseGetter.getQuestionsByThemeId(1).Count);

		XxTeaHelper xxtea = new XxTeaHelper();
		// Questions are stored encrypted and base64-encoded, so only decrypting the stored value
		// with the helper's key gives a text containing a space.
		Assert.Contains(' ', xxtea.XxteaDecryptFromBase64(history[0].question, xxtea.XXTEAKey));
		DatabaseGetter.updateQuestionsEncryption(history[0].id, "it's", "a", "b", "c");
		QuestionInfo changed = DatabaseGetter.getQuestions().First(q => q.id == history[0].id);
		// The encryption update stores the four strings exactly as passed, apostrophe included,
		// and getQuestions returns them without decrypting.
		Assert.Equal(new[] { "it's", "a", "b", "c" }, new[] { changed.question, changed.trueanswer, changed.false1, changed.false2 });
	}

	[Fact]
	public void EachLookupReleasesItsQuerySoTheDatabaseCanBeWrittenAfterIt()
	{
		string db = Application.persistentDataPath + "/HAM.db";
		foreach (System.Func<object> lookup in new System.Func<object>[] {
			() => DatabaseGetter.getSoundSettings(), () => DatabaseGetter.getControlsSettings(), () => DatabaseGetter.getLanguageSettings(),
			() => DatabaseGetter.isAchievementUnlocked(2), () => DatabaseGetter.getAchievementTextByID(2), () => DatabaseGetter.getAchievementIconByID(2),
			() => DatabaseGetter.getAchievementGCIDByID(2), () => DatabaseGetter.getAchievementAndroidIDByID(2), () => DatabaseGetter.getLevelScore(1),
			() => DatabaseGetter.getLevelStars(1), () => DatabaseGetter.isLevelUnlocked(1), () => DatabaseGetter.getNumberOfStars(1) })
		{
			lookup();
			// Setting ControlType to itself changes no data but still needs write access to the
			// file, so a lookup that left its query open would stand in the way of this write.
			Run.Sql(db, "UPDATE Settings SET ControlType = ControlType");
		}
	}

	[Fact]
	public void WithoutTheCopyDBObjectEachCallFallsBack()
	{
		Object.Destroy(GameObject.Find("CopyDB"));
		// Destroy only queues the object until the end of the frame, so a step is needed before
		// the calls below see CopyDB gone.
		Engine.Step();
		Assert.False(DatabaseGetter.getSoundSettings());
		Assert.Equal(-1, DatabaseGetter.getControlsSettings());
		Assert.Equal("", DatabaseGetter.getLanguageSettings());
		Assert.False(DatabaseGetter.updateSoundSettings(true));
		Assert.Null(DatabaseGetter.getAchievements());
		Assert.Null(DatabaseGetter.getObjectives());
		Assert.Null(DatabaseGetter.getNextObjective());
		Assert.Null(DatabaseGetter.getWorlds());
		Assert.Null(DatabaseGetter.getThemes());
		Assert.Null(DatabaseGetter.getQuestionsByThemeId(1));
		Assert.Null(DatabaseGetter.getLevelsByWorldId(1));
		Assert.Equal(0, DatabaseGetter.GetJourneyScore());
		Assert.Equal(0, DatabaseGetter.isLevelUnlocked(1));
		Assert.Equal("", DatabaseGetter.getAchievementTextByID(1));
		// resetGame is the one call here that throws instead of returning a default.
		Assert.ThrowsAny<System.Exception>(() => DatabaseGetter.resetGame());
		Assert.Null(new AchievementsManager().achievements);
	}
}
