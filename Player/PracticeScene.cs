// The practice page of the Menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void PracticePage(GameObject game, MainMenu menu)
	{
		menu.PracticeMode = Obj("PracticeMode", game, false);
		menu.PracticeThemes = Obj("ThemesParent", menu.PracticeMode);
		menu.PracticeInGame = Obj("PracticeGame", menu.PracticeMode, false);
	}
}
