// Stand-in for the game's own game server (the PHP endpoints the scripts call: newgame.php, getfriends.php, ...):
// users, friends, games and pushes kept in memory, question ids drawn from the bundled database script.
// Run: dotnet run --project stubs/GameServer -- PORT Assets/StreamingAssets/HAM.sql (listens on 127.0.0.1:PORT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

public class GameServer
{
	class User { public int Id; public string Name, Fb; }

	class Game
	{
		public int Id, Score1, Score2;
		public string P1Name, P1, P2Name = "", P2 = "", Questions, Date;
		public bool Active, Played1, Played2, Challenge;
		public DateTime Created = DateTime.Now;
		public bool Finished { get { return Played1 && Played2; } }
		// A random game that nobody has joined yet (a challenge waits for its friend instead).
		public bool Waiting { get { return !Active && !Challenge; } }

		/// <summary>The layout PushNotificationManagerAndroid.GetChallengeInfo reads.</summary>
		public string Record()
		{
			return string.Join(",", "0", Id, P1Name, P1, P2Name, P2, Questions, Score1, Score2, Active ? 1 : 0, Finished ? 1 : 0, Date);
		}
	}

	// A waiting game older than this is stale: deleteinactivegames drops it.
	static readonly TimeSpan StaleAfter = TimeSpan.FromMinutes(5);

	readonly List<User> users = new List<User>();
	readonly List<Game> games = new List<Game>();
	readonly HashSet<string> friends = new HashSet<string>();
	/// <summary>Every push sent, as "to FBid: payload": a challenge's game record, or an add-friend text.</summary>
	public readonly List<string> Pushes = new List<string>();
	readonly XxTeaHelper enc = new XxTeaHelper();
	readonly SqliteConnection database = new SqliteConnection("Data Source=:memory:");
	readonly HttpListener listener = new HttpListener();
	TextWriter log = TextWriter.Null;
	int lastGameId;

	public static void Main(string[] args)
	{
		GameServer server = Start(int.Parse(args[0]), args[1]);
		server.log = Console.Out;
		Console.WriteLine("game server stand-in on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Loads the database script and answers on 127.0.0.1:port until Stop.</summary>
	public static GameServer Start(int port, string sqlPath)
	{
		return new GameServer(port, sqlPath);
	}

	GameServer(int port, string sqlPath)
	{
		database.Open();
		SqliteCommand load = database.CreateCommand();
		load.CommandText = File.ReadAllText(sqlPath);
		load.ExecuteNonQuery();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
		lock (games) database.Close();
	}

	/// <summary>GET /any/path/ENDPOINT.php?e=PAYLOAD: the payload decrypted, its fields split at '~'.</summary>
	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string endpoint = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath), payload = "", reply;
			try
			{
				payload = enc.XxteaDecryptFromBase64((context.Request.QueryString["e"] ?? "").Replace('-', '+').Replace('_', '/'), enc.XXTEAKey);
				reply = Answer(endpoint, payload.Split('~'));
				if (reply == null) { context.Response.StatusCode = 404; reply = "no endpoint " + endpoint; }
			}
			catch (Exception e) { context.Response.StatusCode = 400; reply = e.Message; }
			log.WriteLine(endpoint + " " + payload + " -> " + reply);
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>The reply to one request, from the state; null for an unknown endpoint.</summary>
	public string Answer(string endpoint, params string[] f)
	{
		lock (games)
		{
			Game game;
			switch (endpoint)
			{
				case "adduser": // Username~FBid -> the user's id
					User user = users.Find(u => u.Fb == f[1]);
					if (user == null) users.Add(user = new User { Id = users.Count + 1, Fb = f[1] });
					user.Name = f[0];
					return user.Id.ToString();
				case "deleteinactivegames": // Username~FBid
					games.RemoveAll(g => g.P1 == f[1] && g.Waiting && DateTime.Now - g.Created > StaleAfter);
					return "1";
				case "newgame": // Username~FBid
					game = games.LastOrDefault(g => g.P1 == f[1] && g.Waiting);
					if (game != null) return string.Join(",", "3", game.Questions, game.Date);
					game = games.FirstOrDefault(g => g.P1 != f[1] && g.Waiting);
					if (game == null)
					{
						game = NewGame(f[0], f[1]);
						return string.Join(",", "1", game.Questions, game.Date);
					}
					game.P2Name = f[0];
					game.P2 = f[1];
					game.Active = true;
					return string.Join(",", "2", game.Id, game.P1Name, game.P1, game.Questions, game.Date);
				case "newgamecheck": // Username~FBid~date
					game = games.LastOrDefault(g => g.P1 == f[1] && g.Date == f[2] && !g.Challenge);
					return game == null ? "0,0" : string.Join(",", "1", game.Id, game.Active ? 1 : 0, game.P2, game.P2Name);
				case "newgamebot": // botId~gameId~botScore: the bot is player 2 and has played
					game = Find(f[1]);
					game.P2Name = f[0];
					game.P2 = "bot";
					game.Score2 = int.Parse(f[2]);
					game.Played2 = game.Active = true;
					return "1";
				case "getfriends": // DBUserID
					string me = FacebookId(f[0]);
					return string.Concat(users.Where(u => friends.Contains(Pair(me, u.Fb))).Select(u => u.Id + "," + u.Name + "," + u.Fb + "~"));
				case "addfriend": // P1FB~P2FB
					return (friends.Add(Pair(f[0], f[1])) ? "0," : "1,") + f[0] + "," + f[1];
				case "pushaddfriend": // friendFB~DBUserID -> toFB,fromName
					string from = users.Where(u => u.Id.ToString() == f[1]).Select(u => u.Name).FirstOrDefault() ?? "";
					Pushes.Add(f[0] + ": " + from + " أضافك صديقاً");
					return f[0] + "," + from;
				case "challengefriend": // Username~FBid~friendName~friendFB~DBUserID
					if (games.Any(g => !g.Finished && (g.P1 == f[1] && g.P2 == f[3] || g.P1 == f[3] && g.P2 == f[1]))) return "2";
					game = NewGame(f[0], f[1]);
					game.P2Name = f[2];
					game.P2 = f[3];
					game.Challenge = true;
					return string.Join(",", "1", game.Questions, game.Date, game.Id);
				case "simplepush":
				case "sendpush": // friendFB~gameId~DBUserID -> the push, with the game record
					Pushes.Add(f[0] + ": " + Find(f[1]).Record());
					return Pushes.Last();
				case "gamesfriendrequest": // DBUserID -> the challenges waiting for the caller
					string fb = FacebookId(f[0]);
					return string.Concat(games.Where(g => g.Challenge && !g.Active && g.P2 == fb).Select(g => g.Record() + "~"));
				case "cancelchallengefriend": // gameId
					games.Remove(Find(f[0]));
					return "1";
				case "updatechallengefriend": // gameId
					Find(f[0]).Active = true;
					return "1";
				case "getgames": // FBid -> the caller's games, newest first
					return string.Concat(games.Where(g => g.P1 == f[0] || g.P2 == f[0]).Reverse().Select(g => g.Record() + "~"));
				case "updatescore": // gameId~player~score -> the game's record
					game = Find(f[0]);
					if (f[1] == "1") { game.Score1 = int.Parse(f[2]); game.Played1 = true; }
					else { game.Score2 = int.Parse(f[2]); game.Played2 = true; }
					return game.Record();
				default:
					return null;
			}
		}
	}

	/// <summary>A new game of ten questions drawn from the bundled Questions table, waiting for player 2.</summary>
	Game NewGame(string name, string fb)
	{
		List<string> ids = new List<string>();
		SqliteCommand draw = database.CreateCommand();
		draw.CommandText = "SELECT id FROM Questions ORDER BY random() LIMIT 10";
		using (SqliteDataReader row = draw.ExecuteReader())
			while (row.Read()) ids.Add(row.GetInt64(0).ToString());
		Game game = new Game { Id = ++lastGameId, P1Name = name, P1 = fb, Questions = string.Join("|", ids), Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
		games.Add(game);
		return game;
	}

	Game Find(string id)
	{
		return games.First(g => g.Id.ToString() == id);
	}

	string FacebookId(string userId)
	{
		return users.Where(u => u.Id.ToString() == userId).Select(u => u.Fb).FirstOrDefault() ?? "";
	}

	static string Pair(string a, string b)
	{
		return string.CompareOrdinal(a, b) < 0 ? a + "~" + b : b + "~" + a;
	}
}
