// The multiplayer pages and messages of the Menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void MultiplayerPage(GameObject game, MainMenu menu)
	{
		menu.Multiplayer = Obj("Multiplayer", game, false);
		menu.MultiplayerGames = Obj("MultiplayerGames", menu.Multiplayer);
		menu.MultiplayerGameDetail = Obj("MultiplayerGameDetail", menu.Multiplayer, false);
		menu.MultiplayerScoreScene = Obj("MultiplayerScoreScene", menu.Multiplayer, false);
		menu.MultiplayerChallengeFriends = Obj("MultiplayerChallengeFriends", menu.Multiplayer, false);
		menu.MultiplayerInGameObject = Obj("MultiplayerInGame", menu.Multiplayer, false);
		menu.ChallengeMessage = Obj("ChallengeMessage", game, false);
	}
}
