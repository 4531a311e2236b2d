/*
 * Runs multiplayer mode against a game server started in process from the HAM.sql bundled next to
 * the tests; the test's own server.Answer calls act as the other players. The constructor picks a
 * free loopback port and points the game at it through HAM_SERVER. xUnit makes a new instance for
 * each test, so each test gets a freshly started server, and Dispose stops it and clears both
 * environment variables. The helpers sign in, find components under Game/Multiplayer and answer a
 * match's ten questions. The tests cover finding a player or a bot, joining, the games list, an
 * unreachable server and kept user ids.
 */
extern alias server;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Finding a game and the games list, through the game server stand-in on a free loopback port; the other player is the test's own requests.</summary>
public partial class MultiplayerTests : IDisposable
{
	readonly server::GameServer server;

	public MultiplayerTests()
	{
		// Port 0 has the system choose a free port, and the listener is stopped at once so the
		// server can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = server::GameServer.Start(port, Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "HAM.sql"));
		Environment.SetEnvironmentVariable("HAM_SERVER", "http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("HAM_SERVER", null);
		Environment.SetEnvironmentVariable("HAM_FB_USER", null);
	}

	/// <summary>A new run, signed in as the Facebook user, on the multiplayer page.</summary>
	static void SignedIn(string user, string data = null)
	{
		// OnMenu leaves the run on the main menu, so only the play and multiplayer taps remain.
		OnMenu(user, data);
		Run.Tap("PlayButton", "MultiplayerButton");
	}

	static T Part<T>(string path) where T : class
	{
		// Paths are relative to Game/Multiplayer. TrimEnd drops the trailing slash, so "" finds
		// Game/Multiplayer itself.
		return Host.Find(("Game/Multiplayer/" + path).TrimEnd('/')).GetComponent<T>();
	}

	static string Text(string path)
	{
		return Part<HAMArabicText>(path).text;
	}

	static MultiplayerGameplay Gameplay { get { return Part<MultiplayerGameplay>("MultiplayerInGame"); } }

	/// <summary>Answers the ten questions, the first `right` of them right.</summary>
	static void Play(int right)
	{
		for (int i = 0; i < 10; i++)
		{
			// Taps the first answer whose correctness matches i < right. With right = 4, questions
			// 0-3 get a right answer and 4-9 a wrong one, and 1.1 seconds moves on to the next
			// question.
			foreach (Transform answer in Host.Find("Game/Multiplayer/MultiplayerInGame/Answers").transform)
				if ((answer.GetComponent<Answer>().CorrectAnswer == 1) == (i < right)) { Run.Tap("Game/Multiplayer/MultiplayerInGame/Answers/" + answer.name); break; }
			Engine.Run(1.1f);
		}
	}

	[Fact]
	public void AloneABotComesAfterThreeChecksAndTheMatchIsScoredAgainstIt()
	{
		SignedIn("1001,Sara");
		Run.Tap("FindGameButton");
		Engine.Run(0.2f);
		Assert.True(Run.Shown("SearchingForOpponent"));
		Assert.Equal("Sara", Text("SearchingForOpponent/Player1/Name"));
		// At 7.5 seconds no opponent is shown; by 8.5 the bot is, with the name and picture at its
		// BOTId.
		Engine.Run(7.3f);
		Assert.Equal("", Text("SearchingForOpponent/Player2/Name"));
		Engine.Run(1);
		Multiplayer multiplayer = Part<Multiplayer>("");
		int bot = Part<MultiplayerSearchForOpponent>("SearchingForOpponent").BOTId;
		Assert.Equal(multiplayer.BOTNames[bot], Text("SearchingForOpponent/Player2/Name"));
		Assert.Same(multiplayer.BOTThumbs[bot], Part<UITexture>("SearchingForOpponent/Player2/Picture").mainTexture);
		Engine.Run(2);

		Assert.True(Run.Shown("MultiplayerInGame") && Gameplay.isBOT);
		Assert.Same(multiplayer.BOTThumbs[bot], Gameplay.player2TextureInGame.mainTexture);
		// Record fields 2-10 are: player 1's name and Facebook id, the bot id and "bot" in player
		// 2's place, the questions joined with "|", player 1's score 0, the bot's score, then 1
		// and 0.
		string[] game = server.Answer("getgames", "1001").TrimEnd('~').Split(',');
		Assert.Equal(new[] { "Sara", "1001", bot.ToString(), "bot", string.Join("|", Gameplay.questions), "0", Gameplay.botScore.ToString(), "1", "0" }, game[2..11]);
		// The question id is looked up in the bundled database, where the text is stored
		// encrypted, and the decrypted text must match the label.
		string first = (string)Run.Sql(Path.Combine(Run.Bundle, "HAM.db"), "SELECT question FROM Questions WHERE id = $1", Gameplay.questions[0]);
		XxTeaHelper xxtea = new XxTeaHelper();
		Assert.Equal(xxtea.XxteaDecryptFromBase64(first, xxtea.XXTEAKey), Text("MultiplayerInGame/QuestionLabel"));
		Assert.Equal(3, Host.Find("Game/Multiplayer/MultiplayerInGame/Answers").transform.childCount);

		// One more than the bot's score guarantees a win, and the label shows this player's score
		// first.
		int score = Gameplay.botScore + 1;
		Play(score);
		Assert.True(Run.Shown("MultiplayerScoreScene") && Run.Shown("BackButton"));
		Assert.False(Run.Shown("MultiplayerInGame") || Run.Shown("Game/Multiplayer/MultiplayerScoreScene/AddFriendButton"));
		Assert.Equal("فزت " + score + " - " + Gameplay.botScore, Text("MultiplayerScoreScene/ResultLabel"));
		// After the match, fields 7-10 hold both scores and two 1s, and the gameplay counters are
		// reset.
		Assert.Equal(new[] { score.ToString(), Gameplay.botScore.ToString(), "1", "1" }, server.Answer("getgames", "1001").Split(',')[7..11]);
		Assert.Equal(0, Gameplay.currentQuestion);
		Assert.Equal("0", Gameplay.ScoreLabel.text);

		Run.Tap("BackButton");
		Engine.Run(0.5f);
		// Back from the score scene lands on a page, so the pages background is shown and the menu
		// background hidden.
		Assert.Equal((0f, 1f), (Host.Find("Backgrounds/MenuBackground").GetComponent<UISprite>().alpha, Host.Find("Backgrounds/PagesBackground").GetComponent<UISprite>().alpha));
		Run.Tap("NewGameButton", "FindGameButton");
		Engine.Run(0.2f);
		Assert.True(Run.Shown("SearchingForOpponent"));
	}

	[Fact]
	public void APlayerWhoJoinsIsShownAndPlaysTheSameQuestions()
	{
		SignedIn("1001,Sara");
		Run.Tap("FindGameButton");
		Engine.Run(1);
		// The test joins the waiting game. The reply has "2" at index 0, the game id at 1, the
		// opponent's name and id at 2-3, the questions at 4 and the creation date at 5.
		string[] joined = server.Answer("newgame", "Ali", "2002").Split(',');
		Assert.Equal(new[] { "2", "Sara", "1001" }, new[] { joined[0], joined[2], joined[3] });
		Engine.Run(8);
		Assert.Equal("Ali", Text("SearchingForOpponent/Player2/Name"));
		Assert.Equal("2002", Part<UITexture>("SearchingForOpponent/Player2/Picture").mainTexture.name);
		Engine.Run(2.5f);

		Assert.True(Run.Shown("MultiplayerInGame"));
		Assert.False(Gameplay.isBOT);
		Assert.Equal(joined[4], string.Join("|", Gameplay.questions));
		Assert.Equal("2002", Gameplay.player2TextureInGame.mainTexture.name);
		Play(4);
		Assert.Equal("لم يلعب منافسك بعد", Text("MultiplayerScoreScene/ResultLabel"));
		// This player's 6 as player 2 completes the game, and the updatescore reply holds 4 and 6
		// followed by two 1s.
		Assert.StartsWith("0," + joined[1] + ",Sara,1001,Ali,2002," + joined[4] + ",4,6,1,1,", server.Answer("updatescore", joined[1], "2", "6"));
	}

	[Fact]
	public void APlayerWhoJoinsJustBeforeTheThirdCheckIsShownInsteadOfABot()
	{
		SignedIn("1001,Sara");
		Run.Tap("FindGameButton");
		Engine.Run(6);
		// A join at 6 seconds comes before the bot would, so the real player must be shown.
		server.Answer("newgame", "Ali", "2002");
		Engine.Run(7);
		Assert.Equal("Ali", Text("SearchingForOpponent/Player2/Name"));
		Engine.Run(3);
		Assert.True(Run.Shown("MultiplayerInGame"));
		Assert.Equal((false, "2002"), (Gameplay.isBOT, Gameplay.player2TextureInGame.mainTexture.name));
	}

	[Fact]
	public void FindingAWaitingGameJoinsItAsPlayerTwo()
	{
		// A new waiting game's reply has the questions at index 1 and its creation date at index
		// 2.
		string[] waiting = server.Answer("newgame", "Ali", "2002").Split(',');
		SignedIn("1001,Sara");
		Run.Tap("FindGameButton");
		Engine.Run(1.5f);
		Assert.Equal("Ali", Text("SearchingForOpponent/Player2/Name"));
		Assert.Equal("Sara", Text("SearchingForOpponent/Player1/Name"));
		Assert.False(Run.Shown("BackButton") || Run.Shown("GamePage"));
		Engine.Run(5);

		Assert.True(Run.Shown("MultiplayerInGame"));
		Assert.False(Run.Shown("SearchingForOpponent"));
		Assert.Equal(2, Gameplay.CurrentPlayer);
		Assert.Equal(waiting[1], string.Join("|", Gameplay.questions));
		Assert.Equal("2002", Gameplay.player2TextureInGame.mainTexture.name);
		// The opponent's 3 as player 1 against three right answers gives the draw label 3 - 3.
		server.Answer("updatescore", Gameplay.CurrentGameId.ToString(), "1", "3");
		Play(3);
		Assert.Equal("تعادل 3 - 3", Text("MultiplayerScoreScene/ResultLabel"));
	}

	[Fact]
	public void FindingAgainWhileAlreadyWaitingKeepsTheWaitingGame()
	{
		SignedIn("1001,Sara");
		// The signed-in user already has a waiting game, so finding reuses it: same questions and
		// date, still only one game.
		string[] waiting = server.Answer("newgame", "Sara", "1001").Split(',');
		Run.Tap("FindGameButton");
		Engine.Run(0.2f);
		Assert.True(Run.Shown("SearchingForOpponent"));
		Assert.False(Run.Shown("BackButton") || Run.Shown("Loader/LoaderParent"));
		Assert.Equal(waiting[1], string.Join("|", Gameplay.questions));
		Assert.Equal(waiting[2], Gameplay.GameDateCreated);
		Assert.Single(server.Answer("getgames", "1001").TrimEnd('~').Split('~'));
	}

	[Fact]
	public void TheGamesListShowsEachOpponentWithTheScoresAndSignedOutAsksToSignIn()
	{
		Run.ToMenu();
		Run.Tap("EnterButton", "PlayButton", "MultiplayerButton");
		// Signed out, multiplayer shows the message center instead of the page.
		Assert.True(Run.Shown("Game/MultiplayerMessageCenter"));
		Assert.False(Run.Shown("Game/Multiplayer"));

		server.Answer("newgame", "Ali", "2002");
		string[] game = server.Answer("newgame", "Sara", "1001").Split(',');
		server.Answer("updatescore", game[1], "1", "7");
		server.Answer("updatescore", game[1], "2", "4");
		// A second, still waiting game of this user is added along with a bot game where bot 3
		// scores 5; the waiting game is not listed.
		server.Answer("newgame", "Sara", "1001");
		server.Answer("newgamebot", "3", "2", "5");
		Environment.SetEnvironmentVariable("HAM_FB_USER", "1001,Sara");
		Run.Tap("BackButton", "FacebookSignin", "PlayButton", "MultiplayerButton");

		Transform grid = Host.Find(Grid).transform;
		// Rows run newest first and show this user's score first: the bot game 0 - 5, then the
		// joined game 4 - 7.
		Assert.Equal(2, grid.childCount);
		Assert.Equal(Part<Multiplayer>("").BOTNames[3], grid.GetChild(0).FindChild("Name").GetComponent<HAMArabicText>().text);
		Assert.Equal("0 - 5", grid.GetChild(0).FindChild("Score").GetComponent<UILabel>().text);
		Assert.Equal("Ali", grid.GetChild(1).FindChild("Name").GetComponent<HAMArabicText>().text);
		Assert.Equal("4 - 7", grid.GetChild(1).FindChild("Score").GetComponent<UILabel>().text);
		MultiplayerGame row = grid.GetChild(1).GetComponent<MultiplayerGame>();
		// The row keeps the game id, the opponent as GameP1 with name, and the questions and
		// creation date from the join reply.
		Assert.Equal(new[] { game[1], "2002", "Ali", game[4], game[5] }, new[] { row.GameId.ToString(), row.GameP1, row.GameP1Name, row.questions, row.dateCreated });
		Run.Tap(Grid + "/#1");
		Assert.Equal(Part<Multiplayer>("").BOTNames[3], Text("MultiplayerGameDetail/Player2/Name"));
		Assert.False(Run.Shown("AddFriendButton"));
	}

	[Fact]
	public void WithTheServerUnreachableNothingCrashesAndTheLoaderGivesWayToTheNoticeUntilBack()
	{
		server.Stop();
		string printed = Run.Printed(() =>
		{
			SignedIn("1001,Sara");
			Run.Tap("FindGameButton");
			Engine.Run(0.2f);
			// With the server stopped, the loader gives way to the notice at once, and the find
			// button stays.
			Assert.False(Run.Shown("Loader/LoaderParent"));
			Assert.True(Run.Shown("Loader/ConnectionProblem") && Run.Shown("FindGameButton"));
			Run.Tap("BackButton");
		});
		Assert.False(Run.Shown("Loader/LoaderParent") || Run.Shown("SearchingForOpponent"));
		Assert.True(Run.Shown("Game/GameSelect"));
		Assert.Equal(0, GameManager.instance.DBUserID);
		Assert.DoesNotContain("Exception", printed);
		Assert.DoesNotContain("http://", printed);
	}

	[Fact]
	public void EachPlayerGetsTheirOwnServerIdKeptAcrossRuns()
	{
		string sara = Run.NewFolder();
		SignedIn("1001,Sara", sara);
		// Ids follow sign-in order, 1 then 2, and the first user's data folder keeps id 1 into a
		// new run.
		Assert.Equal(1, GameManager.instance.DBUserID);
		SignedIn("2002,Ali");
		Assert.Equal(2, GameManager.instance.DBUserID);
		Host.Stop();
		Run.ToMenu(sara);
		Assert.Equal(1, GameManager.instance.DBUserID);
	}
}
