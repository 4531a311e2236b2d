/*
 * Starts the game on new or reused data folders and checks what the Loading scene installs and
 * leaves behind. The version tests edit the installed and bundled HAM.db directly with Run.Sql
 * between runs, either to force replacement or to leave the database in place.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The Loading scene installs the database, makes the GameManager and opens the menu.</summary>
public class StartupTests
{
	[Fact]
	public void FirstRunInstallsTheDatabaseAndOpensTheMenuAfterFourSeconds()
	{
		string data = Run.NewFolder();
		Host.Start(data, Run.Bundle);
		// The database file appears before 3.8 seconds, but the menu only comes up by 4.2 seconds.
		Engine.Run(3.8f);
		Assert.Null(GameObject.Find("Game"));
		Assert.True(File.Exists(Path.Combine(data, "HAM.db")));
		Engine.Run(0.4f);
		Assert.NotNull(GameObject.Find("Game"));
		Assert.DoesNotContain(Engine.Roots, r => r.GetComponent<LoadGame>() != null);
		Assert.Single(Engine.Roots, r => r.name == "GameManager");
		// A first run grants 30 eliminate, 20 freeze and 15 skip powerups.
		Assert.Equal(new[] { 30, 20, 15 }, new[] { GameManager.instance.GetEliminate(), GameManager.instance.GetFreeze(), GameManager.instance.GetSkip() });
		Assert.Equal(3, GameManager.instance.worlds.Count);
	}

	[Fact]
	public void PowerupsAreGivenOnTheFirstRunOnly()
	{
		string data = Run.NewFolder();
		Run.ToMenu(data);
		// Spending five of 20 freezes leaves 15. The restart keeps 15 instead of granting them
		// again, and PlayerPrefs.txt records InitialPowerups=1.
		GameManager.instance.AddFreeze(-5);
		Host.Stop();
		Run.ToMenu(data);
		Assert.Equal(15, GameManager.instance.GetFreeze());
		Assert.Equal(30, GameManager.instance.GetEliminate());
		Assert.Contains("InitialPowerups=1", File.ReadAllText(Path.Combine(data, "PlayerPrefs.txt")));
	}

	[Fact]
	public void AHigherBundledVersionReplacesTheInstalledDatabaseAndCarriesTheThemeFlags()
	{
		string data = Run.NewFolder(), bundle = Run.NewFolder();
		// Uses a private bundle so that raising its version leaves the shared Run.Bundle untouched
		// for other tests.
		Host.BuildDatabase(bundle);
		Run.ToMenu(data, bundle);
		DatabaseGetter.updateLevelScore(1, 99);
		string installed = Path.Combine(data, "HAM.db");
		Run.Sql(installed, "UPDATE Themes SET unlocked = $1 WHERE id = $2", 0, 3);
		Run.Sql(Path.Combine(bundle, "HAM.db"), "UPDATE Version SET VersionNumber = $1", 2);

		Run.ToMenu(data, bundle);

		// Replacement shows as the bundled version 2 and a level score reset from 99 to 0. Item
		// 3's lock made in the old file is carried into CharacterItems, while item 2 stays
		// unlocked.
		Assert.Equal(2L, Run.Sql(installed, "SELECT VersionNumber FROM Version"));
		Assert.Equal(0, DatabaseGetter.getLevelScore(1));
		Assert.Equal(0L, Run.Sql(installed, "SELECT unlocked FROM CharacterItems WHERE id = 3"));
		Assert.Equal(1L, Run.Sql(installed, "SELECT unlocked FROM CharacterItems WHERE id = 2"));
	}

	[Fact]
	public void AnEqualBundledVersionKeepsTheInstalledDatabase()
	{
		string data = Run.NewFolder();
		Run.ToMenu(data);
		DatabaseGetter.updateLevelScore(1, 99);
		// The same bundle version keeps the score of 99 and leaves HAM_Temp.db in the data folder.
		Run.ToMenu(data);
		Assert.Equal(99, DatabaseGetter.getLevelScore(1));
		Assert.True(File.Exists(Path.Combine(data, "HAM_Temp.db")));
	}
}
