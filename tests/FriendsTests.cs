/*
 * Drives the friend features end to end against the in-process game server that the
 * MultiplayerTests constructor starts: adding an opponent as a friend from a game's details or the
 * score scene, challenging a friend, answering challenges from the badge list or from pushes, and
 * the empty and unreachable cases. Each test first seeds the server through server.Answer calls
 * that act as the other players. It then signs in a Facebook user with OnMenu or SignedIn, taps
 * through the scene, and checks the UI along with the server's records, friend lists and recorded
 * pushes. Server user ids follow registration order, so the first registered user is id 1 and the
 * next one id 2.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A game's details and add friend; friends, their challenges and pushes, against the same in-process server.</summary>
public partial class MultiplayerTests
{
	/// <summary>
	/// Path of the games grid. A row is addressed as Grid + "/#n", and #1 is the grid's first
	/// child, as the games list test shows with GetChild(0).
	/// </summary>
	const string Grid = "Game/Multiplayer/MultiplayerGames/InfiniteScroller/Grid";

	/// <summary>A new run on the menu, signed in as the Facebook user, with a moment for the server's replies.</summary>
	static void OnMenu(string user, string data = null)
	{
		Run.ToMenu(data);
		// The sign-in takes its user from HAM_FB_USER as "facebookId,name". The variable stays set
		// for the rest of the test, so a later sign-in reuses it, and Dispose clears it.
		Environment.SetEnvironmentVariable("HAM_FB_USER", user);
		Run.Tap("EnterButton", "FacebookSignin");
		// Half a second lets the sign-in's server requests answer before the caller checks ids or
		// lists.
		Engine.Run(0.5f);
	}

	/// <summary>
	/// The raw reply holds one "id,name,facebookId" record per friend, each ended by "~".
	/// </summary>
	string Friends(string userId)
	{
		return server.Answer("getfriends", userId);
	}

	[Fact]
	public void AGamesRowOpensItsDetailsWhereAddFriendAddsTheOpponentOnceAndPushes()
	{
		// The opponent registers first, so it is server id 1, and then opens a waiting game. The
		// signed-in user's newgame joins that game, and the join reply carries the game id at
		// index 1.
		server.Answer("adduser", "Ali", "2002");
		server.Answer("newgame", "Ali", "2002");
		string game = server.Answer("newgame", "Sara", "1001").Split(',')[1];
		// Scores are set by slot: 7 for slot 1 (the game's creator) and 4 for slot 2 (the joiner).
		// The details page lists players in slot order, not with its own user first.
		server.Answer("updatescore", game, "1", "7");
		server.Answer("updatescore", game, "2", "4");
		SignedIn("1001,Sara");
		Run.Tap(Grid + "/#1");

		Assert.True(Run.Shown("MultiplayerGameDetail") && Run.Shown("BackButton"));
		Assert.False(Run.Shown("MultiplayerGames"));
		Assert.Equal(new[] { "Ali", "Sara" }, new[] { Text("MultiplayerGameDetail/Player1/Name"), Text("MultiplayerGameDetail/Player2/Name") });
		Assert.Equal(new[] { "7", "4" }, new[] { Part<UILabel>("MultiplayerGameDetail/Player1/Score").text, Part<UILabel>("MultiplayerGameDetail/Player2/Score").text });
		Run.Tap("AddFriendButton");
		Engine.Run(0.2f);
		// After adding, the button, loader and error are all hidden. The signed-in user is server
		// id 2, so getfriends for "2" lists the opponent, and exactly one push goes to the
		// opponent's Facebook id.
		Assert.False(Run.Shown("AddFriendButton") || Run.Shown("Loader/LoaderParent") || Run.Shown("AddFriendErrorMessage"));
		Assert.True(Part<MultiplayerGameDetails>("MultiplayerGameDetail").isFriend);
		Assert.Equal("1,Ali,2002~", Friends("2"));
		Assert.Equal(new[] { "2002: Sara أضافك صديقاً" }, server.Pushes);

		// Reopening the same row and adding again must show the error and send no second push.
		Run.Tap("BackButton", Grid + "/#1", "AddFriendButton");
		Engine.Run(0.2f);
		Assert.True(Run.Shown("AddFriendErrorMessage"));
		Assert.False(Run.Shown("AddFriendButton"));
		Assert.Single(server.Pushes);
	}

	[Fact]
	public void TheScoreScenesAddFriendAddsTheOpponentOfTheMatch()
	{
		server.Answer("adduser", "Ali", "2002");
		server.Answer("newgame", "Ali", "2002");
		SignedIn("1001,Sara");
		// Finding a game joins the opponent's waiting game as player two, and 6.5 seconds covers
		// the search up to the match start.
		Run.Tap("FindGameButton");
		Engine.Run(6.5f);
		Play(2);
		Run.Tap("Game/Multiplayer/MultiplayerScoreScene/AddFriendButton");
		Engine.Run(0.2f);
		Assert.False(Run.Shown("Game/Multiplayer/MultiplayerScoreScene/AddFriendButton"));
		Assert.Equal("1,Ali,2002~", Friends("2"));
		Assert.Single(server.Pushes, "2002: Sara أضافك صديقاً");
	}

	[Fact]
	public void ChallengingAFriendPlaysTheNewGameAndPushesAndAgainWhilePendingOrUnreachableSaysSo()
	{
		server.Answer("adduser", "Ali", "2002");
		// The friendship is made on the server by Facebook ids before sign-in, so the friends
		// table is filled on the first visit.
		server.Answer("addfriend", "1001", "2002");
		SignedIn("1001,Sara");
		Run.Tap("ChallengeButton");
		Assert.False(Run.Shown("Loader/LoaderParent") || Run.Shown("GamePage"));
		GameObject[] rows = Run.Children("Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table");
		MultiplayerHAMFriend ali = Assert.Single(rows).GetComponent<MultiplayerHAMFriend>();
		Assert.Equal((1, "Ali", "2002"), (ali.UserId, ali.UserName, ali.UserFacebookId));
		Assert.Equal("Ali", rows[0].transform.FindChild("Name").GetComponent<HAMArabicText>().text);

		Run.Tap("Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table/#1/ChallengeButton");
		// 3.2 seconds covers the challenge request and the move into the match, which this user
		// plays as player 1 against the friend's Facebook id.
		Engine.Run(3.2f);
		Assert.True(Run.Shown("MultiplayerInGame"));
		Assert.Equal((1, "2002"), (Gameplay.CurrentPlayer, Gameplay.Player2FacebookId));
		// The push to the friend is "facebookId: " followed by the same record getgames returns
		// without its trailing "~". Field 6 of that record holds the questions joined with "|".
		string record = server.Answer("getgames", "2002").TrimEnd('~');
		Assert.Equal(new[] { "2002: " + record }, server.Pushes);
		Assert.Equal(record.Split(',')[6], string.Join("|", Gameplay.questions));
		// The friend has not played yet, so the result shows the same waiting-opponent text as a
		// fresh joined game, and field 7 holds this player's 10.
		Play(10);
		Assert.Equal("لم يلعب منافسك بعد", Text("MultiplayerScoreScene/ResultLabel"));
		Assert.Equal("10", server.Answer("getgames", "2002").Split(',')[7]);

		// A second challenge while that game is pending shows the message center instead of a
		// match and creates no second game.
		Run.Tap("BackButton", "NewGameButton", "ChallengeButton", "Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table/#1/ChallengeButton");
		Engine.Run(0.2f);
		Assert.True(Run.Shown("Game/MessageCenter"));
		Assert.Equal("لديك مباراة قائمة مع هذا اللاعب", Host.Find("Game/MessageCenter/Text").GetComponent<HAMArabicText>().text);
		Assert.False(Run.Shown("MultiplayerInGame") || Run.Shown("Loader/LoaderParent"));
		Assert.Single(server.Answer("getgames", "1001").TrimEnd('~').Split('~'));

		server.Stop();
		Run.Tap("Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table/#1/ChallengeButton");
		Engine.Run(0.2f);
		Assert.False(Run.Shown("Loader/LoaderParent"));
		Assert.True(Run.Shown("Loader/ConnectionProblem"));
	}

	[Fact]
	public void TheBadgeCountsFriendsChallengesARejectedOneIsCancelledAndAnAcceptedOnePlaysAsPlayerTwo()
	{
		server.Answer("adduser", "Sara", "1001");
		server.Answer("adduser", "Omar", "3003");
		// Each challengefriend reply carries the questions at index 1 and the game id at index 3.
		// The first challenger has already scored 6 as player 1.
		string[] sara = server.Answer("challengefriend", "Sara", "1001", "Ali", "2002", "1").Split(',');
		server.Answer("challengefriend", "Omar", "3003", "Ali", "2002", "2");
		server.Answer("updatescore", sara[3], "1", "6");
		OnMenu("2002,Ali");
		Assert.True(Run.Shown("ChallengesHome"));
		Assert.Equal("2", Host.Find("Game/Menu/ChallengesHome/Label").GetComponent<UILabel>().text);

		// Rows run newest first, so #1 is the later challenge.
		Run.Tap("ChallengesHome", Grid + "/#1");
		Assert.True(Run.Shown("Game/ChallengeMessage"));
		Assert.Equal("Omar", Host.Find("Game/ChallengeMessage/Name").GetComponent<HAMArabicText>().text);
		// The reject request is read from the printed output: it must go as a POST to an https
		// URL, and nothing may be printed with plain http.
		string printed = Run.Printed(() => { Run.Tap("Game/ChallengeMessage/Buttons/RejectButton"); Engine.Run(0.2f); });
		Assert.Contains("POST URL : https://", printed);
		Assert.DoesNotContain("http://", printed);
		Assert.False(Run.Shown("Game/ChallengeMessage") || Run.Shown("Loader/LoaderParent"));
		Assert.DoesNotContain("Omar", server.Answer("getgames", "2002"));
		Assert.Single(Run.Children(Grid));

		Run.Tap(Grid + "/#1");
		Assert.Equal("Sara", Host.Find("Game/ChallengeMessage/Name").GetComponent<HAMArabicText>().text);
		// Accepting plays as player 2 on the challenger's game id and questions, and field 9 of
		// the record reads 1.
		Run.Tap("Game/ChallengeMessage/Buttons/AcceptButton");
		Assert.True(Run.Shown("MultiplayerInGame"));
		Assert.Equal((2, "1001", int.Parse(sara[3])), (Gameplay.CurrentPlayer, Gameplay.Player2FacebookId, Gameplay.CurrentGameId));
		Assert.Equal(sara[1], string.Join("|", Gameplay.questions));
		Assert.Equal("1", server.Answer("getgames", "2002").Split(',')[9]);
		// Four right answers against the challenger's 6 is a loss, and the label puts this
		// player's score first: 4 - 6.
		Play(4);
		Assert.Equal("خسرت 4 - 6", Text("MultiplayerScoreScene/ResultLabel"));
	}

	[Fact]
	public void AChallengePushOffersTheGameAndAFriendPushShowsItsTextAndRefreshesTheFriends()
	{
		server.Answer("adduser", "Sara", "1001");
		server.Answer("adduser", "Omar", "3003");
		string omar = server.Answer("challengefriend", "Omar", "3003", "Ali", "2002", "2").Split(',')[3];
		string sara = server.Answer("challengefriend", "Sara", "1001", "Ali", "2002", "1").Split(',')[3];
		OnMenu("2002,Ali");
		// simplepush replies "facebookId: record". "2002: " is six characters, so Substring(6)
		// leaves the bare record for the host's push command, which itself returns an empty
		// string.
		Assert.Equal("", Host.Execute("push challenge " + server.Answer("simplepush", "2002", omar, "2").Substring(6)));
		Assert.Equal("Omar", Host.Find("Game/PushChallengeMessage/Name").GetComponent<HAMArabicText>().text);
		Run.Tap("Game/PushChallengeMessage/Buttons/RejectButton");
		Engine.Run(0.2f);
		Assert.False(Run.Shown("Game/PushChallengeMessage") || Run.Shown("Loader/LoaderParent"));
		Assert.DoesNotContain("Omar", server.Answer("getgames", "2002"));

		string record = server.Answer("simplepush", "2002", sara, "1").Substring(6);
		Host.Execute("push challenge " + record);
		Run.Tap("Game/PushChallengeMessage/Buttons/AcceptButton");
		Assert.True(Run.Shown("MultiplayerInGame"));
		// A challenge accepted from a push goes straight into the match, with the menu and back
		// button hidden.
		Assert.False(Run.Shown("Game/Menu") || Run.Shown("BackButton"));
		Assert.Equal((2, "1001", record.Split(',')[6]), (Gameplay.CurrentPlayer, Gameplay.Player2FacebookId, string.Join("|", Gameplay.questions)));
		Assert.Equal("1", server.Answer("getgames", "2002").Split(',')[9]);

		server.Answer("addfriend", "3003", "2002");
		Host.Execute("push friend Omar أضافك صديقاً");
		Assert.True(Run.Shown("AddFriendMessage"));
		Assert.Equal("Omar أضافك صديقاً", Host.Find("Game/AddFriendMessage/Text").GetComponent<HAMArabicText>().text);
		// After 0.2 seconds the friend list is reloaded and holds only id 2, the user registered
		// second, who made the friendship.
		Engine.Run(0.2f);
		Assert.Equal(new[] { 2 }, Part<Multiplayer>("").friendsId);
	}

	[Fact]
	public void WithNoFriendsOrNoServerTheFriendsTableStaysEmptyAndTheLoaderGoesOff()
	{
		// With no friends, the table stays empty, the loader turns off and the challenge badge
		// stays hidden.
		SignedIn("1001,Sara");
		Run.Tap("ChallengeButton");
		Assert.Empty(Run.Children("Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table"));
		Assert.False(Run.Shown("Loader/LoaderParent") || Run.Shown("ChallengesHome"));

		server.Stop();
		// Eleven seconds runs past the loader's ten-second warning. With the server down, the
		// table stays empty, neither loader nor notice remains, and no exception text is printed.
		string printed = Run.Printed(() => { SignedIn("1001,Sara"); Run.Tap("ChallengeButton"); Engine.Run(11); });
		Assert.Empty(Run.Children("Game/Multiplayer/MultiplayerChallengeFriends/HAMFriendsScroll/Table"));
		Assert.False(Run.Shown("Loader/LoaderParent") || Run.Shown("Loader/ConnectionProblem"));
		Assert.DoesNotContain("Exception", printed);
	}
}
