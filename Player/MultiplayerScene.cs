// The multiplayer pages and messages of the Menu scene.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the multiplayer tree under an inactive Multiplayer object and wires its scripts to
	/// one another. It reads menu.BackButton, so Menu must create that button before calling this.
	/// </summary>
	static void MultiplayerPage(GameObject game, MainMenu menu)
	{
		menu.Multiplayer = Obj("Multiplayer", game, false);
		Multiplayer multiplayer = menu.Multiplayer.AddComponent<Multiplayer>();
		multiplayer.mMenu = menu;
		multiplayer.BackButton = menu.BackButton;
		string[] bots = { "سالم", "نورة", "فهد", "ليلى", "خالد" };
		// Names and thumbnails are added in step, so BOTNames[i] pairs with the texture named bot
		// plus i. For example, bots[1] goes with bot1.
		for (int i = 0; i < bots.Length; i++)
		{
			multiplayer.BOTNames.Add(bots[i]);
			multiplayer.BOTThumbs.Add(new Texture2D(1, 1) { name = "bot" + i });
		}

		multiplayer.GamePage = Obj("GamePage", menu.Multiplayer);
		// Both buttons send to the Multiplayer object, where its component takes the message.
		Button("FindGameButton", multiplayer.GamePage, menu.Multiplayer, "FindGame", "ابحث عن منافس");
		Button("ChallengeButton", multiplayer.GamePage, menu.Multiplayer, "ChallengeFriend", "تحد أصدقاءك");

		// The games list: one GameItem row a game.
		menu.MultiplayerGames = Obj("MultiplayerGames", menu.Multiplayer);
		multiplayer.MultiplayerGamesParent = menu.MultiplayerGames;
		multiplayer.GameScroll = Obj("InfiniteScroller", menu.MultiplayerGames);
		multiplayer.GameScroll.AddComponent<UIScrollView>();
		multiplayer.GamesScrollGrid = Obj("Grid", multiplayer.GameScroll);
		multiplayer.GamesScrollGrid.AddComponent<UIGrid>();
		// The populator sits on the scroller rather than on the grid, and reaches the multiplayer
		// script through mPlayer.
		GamesListPopulator games = multiplayer.GameScroll.AddComponent<GamesListPopulator>();
		games.mPlayer = multiplayer;
		// This is a root template with no target, function or Label child; its Name and Score
		// labels are added below.
		games.GameItem = Engine.Prefab(Button("GameItem", null, null, null, null, "GameRow"));
		games.GameItem.AddComponent<MultiplayerGame>();
		Label("Name", games.GameItem, "", true);
		Label("Score", games.GameItem, "");
		// Find game and Challenge friends close on a choice; this button opens them again.
		UIButtonActivate opens = Sprite("NewGameButton", menu.MultiplayerGames, "Button").gameObject.AddComponent<UIButtonActivate>();
		opens.target = multiplayer.GamePage;
		Label("Label", opens.gameObject, "مباراة جديدة", true);

		// The in-game object and the AnswerItem prefab of its answers.
		menu.MultiplayerInGameObject = Obj("MultiplayerInGame", menu.Multiplayer, false);
		MultiplayerGameplay gameplay = menu.MultiplayerInGameObject.AddComponent<MultiplayerGameplay>();
		multiplayer.MultiplayerGameObject = menu.MultiplayerInGameObject;
		multiplayer.mGameplay = gameplay;
		gameplay.mPlayer = multiplayer;
		gameplay.player2TextureInGame = Obj("Player2Picture", menu.MultiplayerInGameObject).AddComponent<UITexture>();
		gameplay.ScoreLabel = Label("ScoreLabel", menu.MultiplayerInGameObject, "0");
		gameplay.QuestionLabel = Label("QuestionLabel", menu.MultiplayerInGameObject, "", true).gameObject;
		gameplay.AnswersParent = Obj("Answers", menu.MultiplayerInGameObject);
		// Unlike the journey answer template, this one gets no collider and no tweens.
		gameplay.AnswerItem = Engine.Prefab(Button("AnswerItem", null, null, null, "", "MainButton"));
		gameplay.AnswerItem.AddComponent<Answer>();

		// The search screen: the player, and the opponent sliding in from below.
		multiplayer.SearchingForOpponent = Obj("SearchingForOpponent", menu.Multiplayer, false);
		MultiplayerSearchForOpponent search = multiplayer.SearchingForOpponent.AddComponent<MultiplayerSearchForOpponent>();
		search.mPlayer = multiplayer;
		search.mGamePlay = gameplay;
		search.EmptyThumb = new Texture2D(1, 1) { name = "EmptyThumb" };
		search.TextLabel = Label("TextLabel", multiplayer.SearchingForOpponent, "جاري البحث عن منافس", true).gameObject;
		GameObject player1 = Obj("Player1", multiplayer.SearchingForOpponent);
		search.player1Name = Label("Name", player1, "", true);
		search.player1Texture = Obj("Picture", player1).AddComponent<UITexture>();
		search.Player2 = Obj("Player2", multiplayer.SearchingForOpponent);
		// Player2 starts 1012 below the centre, and the slide's from takes a copy of that
		// position. The tween stays off until the search script starts it.
		search.Player2.transform.localPosition = new Vector3(0, -1012, 0);
		TweenPosition slide = search.Player2.AddComponent<TweenPosition>();
		slide.from = search.Player2.transform.localPosition;
		slide.duration = 0.5f;
		slide.enabled = false;
		search.player2Name = Label("Name", search.Player2, "", true);
		search.player2Texture = Obj("Picture", search.Player2).AddComponent<UITexture>();

		// The score scene; its result label is the one Multiplayer clears for a new match.
		menu.MultiplayerScoreScene = Obj("MultiplayerScoreScene", menu.Multiplayer, false);
		multiplayer.WinScene = menu.MultiplayerScoreScene;
		gameplay.mpScore = menu.MultiplayerScoreScene.AddComponent<MultiplayerScoreScene>();
		Label("Title", menu.MultiplayerScoreScene, "النتيجة", true);
		// One label object is both the score scene's ResultLabel and Multiplayer's resultTest.
		gameplay.mpScore.ResultLabel = multiplayer.resultTest = Label("ResultLabel", menu.MultiplayerScoreScene, "", true).gameObject;

		// The holders of the friends' scripts, and the messages they show.
		AddFriend addFriend = Obj("AddFriend").AddComponent<AddFriend>();
		addFriend.Multiplayer = menu.Multiplayer;
		// Both add-friend popups sit under Game. The plain message starts with empty text.
		addFriend.AddFriendMessage = Popup("AddFriendMessage", game, "");
		addFriend.AddFriendErrorMessage = Popup("AddFriendErrorMessage", game, "أنتما صديقان بالفعل");
		// ChallengeFriend and GetChallengeGame, like AddFriend, sit on root objects outside the
		// Game tree.
		ChallengeFriend challenge = Obj("ChallengeFriend").AddComponent<ChallengeFriend>();
		GetChallengeGame getChallenge = Obj("GetChallengeGame").AddComponent<GetChallengeGame>();
		games.getChallengeGame = getChallenge;
		// Its Accept and Reject buttons send to the GetChallengeGame object, and MainMenu keeps
		// the same message.
		menu.ChallengeMessage = getChallenge.ChallengeMessage = ChallengeMessage("ChallengeMessage", game, getChallenge.gameObject);
		// Both challenge scripts share the gameplay, menu, back button and game page.
		// challenge.mpScore copies gameplay.mpScore, so the score scene must be built first.
		challenge.mGameplay = getChallenge.mGameplay = gameplay;
		challenge.mMenu = getChallenge.mMenu = menu;
		challenge.BackButton = getChallenge.BackButton = menu.BackButton;
		challenge.GamePage = getChallenge.GamePage = multiplayer.GamePage;
		challenge.mpScore = gameplay.mpScore;

		// The game details page, and the add-friend button of the score scene.
		menu.MultiplayerGameDetail = multiplayer.GameDetails = addFriend.GameDetails = Page("MultiplayerGameDetail", menu.Multiplayer, "تفاصيل المباراة");
		MultiplayerGameDetails details = menu.MultiplayerGameDetail.AddComponent<MultiplayerGameDetails>();
		// Each player block gets its own Name and Score labels. No field holds them, so only their
		// parent's name tells them apart.
		foreach (string player in new[] { "Player1", "Player2" })
		{
			GameObject p = Obj(player, menu.MultiplayerGameDetail);
			Label("Name", p, "", true);
			Label("Score", p, "0");
		}
		// The details button sends Add and the score-scene button sends AddScoreScene, both to the
		// AddFriend object, though the two share the name AddFriendButton.
		details.AddFriendButton = Button("AddFriendButton", Obj("Buttons", menu.MultiplayerGameDetail), addFriend.gameObject, "Add", "أضف صديقاً");
		Button("AddFriendButton", menu.MultiplayerScoreScene, addFriend.gameObject, "AddScoreScene", "أضف صديقاً");

		// The challenge-friends page: one FriendItem row a friend, its button challenges them.
		menu.MultiplayerChallengeFriends = challenge.ChallengeFriends = getChallenge.ChallengeFriends = Page("MultiplayerChallengeFriends", menu.Multiplayer, "تحد أصدقاءك");
		multiplayer.FriendsScroll = Obj("HAMFriendsScroll", menu.MultiplayerChallengeFriends);
		HamFriends friends = multiplayer.FriendsScroll.AddComponent<HamFriends>();
		friends.challengeFriend = challenge;
		// Table is an empty child of the friends scroll.
		Obj("Table", multiplayer.FriendsScroll);
		// The friend template is a root sprite. Its ChallengeButton gets only the
		// SendChallengeFriend function name and no target here.
		friends.FriendItem = Engine.Prefab(Sprite("FriendItem", null, "FriendRow").gameObject);
		friends.FriendItem.AddComponent<MultiplayerHAMFriend>();
		Label("Name", friends.FriendItem, "", true);
		Button("ChallengeButton", friends.FriendItem, null, "SendChallengeFriend", "تحدّ");

		// The push plugin's receiver, with a challenge message of its own; its Start loads the match question pool.
		PushNotificationManagerAndroid push = Obj("PushNotificationManager").AddComponent<PushNotificationManagerAndroid>();
		// This second challenge message sends Accept and Reject to the push object instead of
		// GetChallengeGame.
		push.ChallengeMessage = ChallengeMessage("PushChallengeMessage", game, push.gameObject);
		push.mGameplay = gameplay;
		push.mMenu = menu;
		push.BackButton = menu.BackButton;
	}

	/// <summary>A friend's challenge: the challenger's name, and accept and reject buttons that also close it.</summary>
	static GameObject ChallengeMessage(string name, GameObject parent, GameObject target)
	{
		// The popup starts inactive under parent. Each button carries both a UIButtonMessage to
		// target and a UIButtonActivate that hides the popup, so one tap answers and closes it.
		GameObject message = Obj(name, parent, false);
		message.AddComponent<ChallengeMessage>();
		Label("Text", message, "يتحداك", true);
		// The Text label is fixed, while the Name label starts empty for the challenger.
		Label("Name", message, "", true);
		GameObject buttons = Obj("Buttons", message);
		Closes(Button("AcceptButton", buttons, target, "StartChallengeAccept", "اقبل"), message);
		Closes(Button("RejectButton", buttons, target, "StartChallengeReject", "ارفض"), message);
		return message;
	}
}
