/*
 * Starts the game through Host and advances engine time with Engine.Run to check timed visuals,
 * sound output and saved preferences. Played clips are observed as bracketed lines that
 * Run.Printed captures from console output.
 */
using UnityEngine;
using Xunit;

/// <summary>The banner, background cross-fade, question sounds, SQLiteManager and JourneyPreferences.</summary>
public class SmallPartsTests
{
	[Fact]
	public void TheBannerGoesAfterFourSecondsAndBackgroundsCrossFade()
	{
		Host.Start(Run.NewFolder(), Run.Bundle);
		// The banner still exists 4.1 seconds in and is gone by 8.1 seconds.
		Engine.Run(4.1f);
		Assert.NotNull(GameObject.Find("Banner"));
		Engine.Run(4f);
		Assert.Null(GameObject.Find("Banner"));

		// At 0.15 seconds the outgoing sprite is partway faded, and by 0.35 seconds the fade has
		// finished.
		BackgroundManager.instance.CrossFadeBackground(2, 3);
		Engine.Run(0.15f);
		float fading = Host.Find("Backgrounds/PagesBackground").GetComponent<UISprite>().alpha;
		Assert.True(fading > 0f && fading < 1f);
		Engine.Run(0.2f);
		Assert.Equal(0f, Host.Find("Backgrounds/PagesBackground").GetComponent<UISprite>().alpha);
		Assert.Equal(1f, Host.Find("Backgrounds/PracticeBackground").GetComponent<UISprite>().alpha);
	}

	[Fact]
	public void QuestionSoundsPlayOnlyWithSoundOn()
	{
		Run.ToMenu();
		QuestionItem item = new GameObject("Question").AddComponent<QuestionItem>();
		item.UnlockedSound = new AudioClip("unlocked");
		item.CompletedSound = new AudioClip("completed");
		item.TurnOffSound = new AudioClip("off");
		// Carriage returns are stripped so the comparison also holds where lines end in CRLF.
		Assert.Equal("[sound unlocked]\n[sound completed]\n[sound off]\n", Run.Printed(() => { item.PlayUnlockedSound(); item.PlayCompletedSound(); item.PlayTurnOffSound(); }).Replace("\r", ""));
		// With audio turned off, none of the three calls prints anything.
		GameManager.instance.SetAudioSettings(false);
		Assert.Equal("", Run.Printed(() => { item.PlayUnlockedSound(); item.PlayCompletedSound(); item.PlayTurnOffSound(); }));
	}

	[Fact]
	public void OneSQLiteManagerAndTheJourneyPlaceIsKept()
	{
		string data = Run.NewFolder();
		Run.ToMenu(data);
		SQLiteManager manager = SQLiteManager.Instance;
		Assert.Same(manager, SQLiteManager.Instance);
		Assert.Same(manager.gameObject, GameObject.Find("SQLiteManager"));
		JourneyPreferences.SetCurrentLevel(7);
		JourneyPreferences.SetCurrentQuestion(3);

		// The second run reuses the same data folder, so the level and question must come from
		// stored preferences.
		Run.ToMenu(data);
		Assert.Equal(7, JourneyPreferences.GetCurrentLevel());
		Assert.Equal(3, JourneyPreferences.GetCurrentQuestion());
	}
}
