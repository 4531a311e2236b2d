// The journey page of the Menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void JourneyPage(GameObject game, MainMenu menu)
	{
		menu.JourneyMode = Obj("JourneyMode", game);
		menu.JourneyInGame = Obj("JourneyGame", menu.JourneyMode);
		menu.WorldsScrollBar = Obj("WorldsScrollBar", menu.JourneyMode, false);
		menu.JourneyWorlds = Obj("WorldsParent", menu.JourneyMode, false);
		menu.JourneyLevels = Obj("JourneyLevels", menu.JourneyMode, false);
		menu.JourneyQuestions = Obj("JourneyQuestions", menu.JourneyMode, false);
		menu.WinScene = Obj("WinScene", menu.JourneyMode, false);
	}
}
