/*
 * Runs online multiplayer matchmaking over HTTP. Each request encrypts a small '~'-joined string
 * with XXTEA, swaps characters in the Base64 so it can travel as the e query parameter, and sends
 * it to a PHP endpoint. GetGames starts GameRoutine, which waits for the inactive-game cleanup
 * before asking for a game. A reply starting with 2 joins a waiting game and starts play at once.
 * A reply of 1 or 3 leaves this player waiting, and TestReply polls until an opponent is active
 * or, on the third poll without one, assigns a bot. Progress is passed through fields on
 * MultiplayerGameplay and on the MultiplayerSearchForOpponent component.
 */
#pragma warning disable 0219

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System.Linq;

public class Multiplayer : MonoBehaviour
{
	public GameObject MultiplayerGameObject;

	public GameObject MultiplayerGamesParent;

	public GameObject SearchingForOpponent;

	public GameObject GamePage;

	public GameObject GameDetails;

	public GameObject GameScroll;

	public MainMenu mMenu;

	public GameObject resultTest;

	public GameObject BackButton;

	/// <summary>
	/// Blocks overlapping game requests. GetGames sets it, a 5-second Invoke clears it, and
	/// starting a game also clears it.
	/// </summary>
	public bool StartNewGame = false;

	public MultiplayerGameplay mGameplay;

	public GameObject WinScene;

	public GameObject FriendPicture;

	public GameObject Loader;

	public GameObject FriendsScroll;

	public GameObject GamesScrollGrid;

	/// <summary>
	/// Base address that every request extends with an endpoint name and the encoded parameter.
	/// </summary>
	private string url = "https://game-server.example/ham/";

	private XxTeaHelper enc = new XxTeaHelper();

	/// <summary>
	/// Shared by GetGames and GetMyHAMFriends, and each call overwrites it. CheckReply and
	/// UpdateBotRoutine use locals of the same name instead.
	/// </summary>
	private string encryptedUserText = string.Empty;

	public List<Texture> BOTThumbs = new List<Texture>();

	/// <summary>
	/// TestReply picks a random index into this list and sends that index both to the server and to
	/// MultiplayerSearchForOpponent as BOTId.
	/// </summary>
	public List<string> BOTNames = new List<string>();

	/// <summary>
	/// GetMyFriendsRoutine fills this list. It is cleared at the start of each GetMyHAMFriends
	/// call, so it stays empty until the reply arrives.
	/// </summary>
	public List<int> friendsId = new List<int>();

	void Update ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		Debug.Log ("FACEBOOK ID : " + FB.UserId);
		GetMyHAMFriends ();
	}

	void ChallengeFriend ()
	{
		// Refreshes the friend IDs, swaps the game page for the loader and asks the menu to open
		// the challenge screen.
		GetMyHAMFriends ();
		GamePage.SetActive (false);
		LoaderController.TurnOnLoader ();
		mMenu.MultiplayerChallengeFriendsCall ();

		//clean Scroll
		foreach (Transform child in GamesScrollGrid.transform) {
			// Destroy is deferred to the end of the frame, so the grid's children still exist
			// during this loop.
			Destroy (child.gameObject);
		}
	}

	void FindGame ()
	{
		GetGames ();
	}

	void TurnStartNewGameOff ()
	{
		StartNewGame = false;
	}

	void GetGames ()
	{
		// Ignores repeat calls while the guard is set. The timed reset reopens the guard after 5 s
		// even if the server has not answered.
		if (!StartNewGame) {
			LoaderController.TurnOnLoader ();
			// Start a new game
			StartNewGame = true;
			Invoke ("TurnStartNewGameOff", 5f);

			string stringToEncrypt = GameStateManager.Username + "~" + FB.UserId;
			Debug.Log ("String to Encrypt : " + stringToEncrypt);
			encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
			Debug.Log ("Encrypted Text : " + encryptedUserText);
			// Replacing '+' with '-' and '/' with '_' keeps the Base64 text intact inside a query
			// string. Every other request builder here does the same.
			encryptedUserText = encryptedUserText.Replace ("+", "-");
			encryptedUserText = encryptedUserText.Replace ("/", "_");
			Debug.Log ("Cleaned Text : " + encryptedUserText);
			StartCoroutine ("GameRoutine", encryptedUserText);
		}
	}

	IEnumerator GameRoutine (string s)
	{
		// Waits until the cleanup request has finished, whether it succeeded or not, before
		// newgame is requested.
		yield return StartCoroutine ("DeleteInactiveGames", s);
		StartCoroutine ("Game", s);
		yield break;
	}

	IEnumerator Game (string s)
	{
		string post_url = url + "newgame.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		WWW data_post = new WWW (post_url);
		yield return data_post;
		string gameID = string.Empty;
		string opponentFacebookId = string.Empty;
		string GameP1Name = string.Empty;
		string GameP1 = string.Empty;
		string questions = string.Empty;
		List<string> questionsList = new List<string> ();
		string date = string.Empty;
		if (data_post.error == null) {
			string reply = data_post.text;
			// The reply is comma-separated and its first field is a status code.
			reply = reply.Trim ('\n');
			string[] g = reply.Split (',');
			if (g.Length > 0) {
				gameID = g [0];
			} else {
				gameID = string.Empty;
			}
			// Status 1 means fields 1 and 2 are the '|'-separated questions and the creation date.
			// For example, 'a|b|c' gives the list [a, b, c]. This player becomes player 1 and
			// waits for an opponent.
			if (g [0] == "1") {
				Debug.Log ("return is 1");
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().GameRequest = 1;
				questions = g [1];
				questionsList = questions.Split ('|').ToList ();
				mGameplay.questions = questionsList;
				date = g [2];
				Debug.Log ("Date Created : " + date);
				StartCoroutine ("CheckReply", date);
				mGameplay.CurrentPlayer = 1;
				mGameplay.GameDateCreated = date;

				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Fill ();
				SearchingForOpponent.SetActive (true);
				LoaderController.TurnOffLoader (this.gameObject);
			} else if (g [0] == "2") {

				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().GameRequest = 2;
				gameID = g [1];
				GameP1Name = g [2];
				GameP1 = g [3];
				questions = g [4];
				questionsList = questions.Split ('|').ToList ();
				mGameplay.questions = questionsList;
				// int.Parse throws on a non-numeric ID, which ends this coroutine.
				mGameplay.CurrentGameId = int.Parse (gameID);
				date = g [5];
				Debug.Log ("return is 2, Game Id : " + gameID + " Date : " + date);
				BackButton.SetActive (false);
				Debug.Log ("Batata");

				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Player2Name = GameP1Name;
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Player2FB = GameP1;
				yield return StartCoroutine (SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ShowOpponent ());
				mGameplay.isBOT = false;
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Fill ();
				SearchingForOpponent.SetActive (true);
				LoaderController.TurnOffLoader (this.gameObject);
				GamePage.SetActive (false);
				// Keeps the opponent reveal on screen for 5 s before gameplay replaces it.
				yield return new WaitForSeconds (5f);
				BackButton.SetActive (false);
				Debug.Log ("Here");
				SearchingForOpponent.SetActive (false);
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ResetOpponent ();
				mGameplay.gameObject.SetActive (true);
				mGameplay.GetPlayer2Thumbnail ();
				mGameplay.CurrentPlayer = 2;
				mGameplay.GameDateCreated = date;
				mGameplay.GetQuestion (mGameplay.currentQuestion);


				mMenu.MultiplayerInGame ();
				StartNewGame = false;
			} else if (g [0] == "3") {
				Debug.Log ("return is 3");
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().GameRequest = 3;
				questions = g [1];
				questionsList = questions.Split ('|').ToList ();
				mGameplay.questions = questionsList;
				date = g [2];
				Debug.Log (questions);
				Debug.Log ("Date Created : " + date);
				SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Fill ();
				SearchingForOpponent.SetActive (true);
				LoaderController.TurnOffLoader (this.gameObject);
				BackButton.SetActive (false);
				StartCoroutine ("CheckReply", date);
				mGameplay.CurrentPlayer = 1;
				mGameplay.GameDateCreated = date;
			}
			// This runs after every status code, including unrecognised ones, so any successful
			// reply hides the game page and the loader.
			GamePage.SetActive (false);
			LoaderController.TurnOffLoader (this.gameObject);
		
		} else {
			Debug.Log ("WWW Error: " + data_post.error);
			LoaderController.TurnOffLoader (this.gameObject);
			// On a network error the loader closes and the connection-problem panel opens.
			LoaderController.instance.ConnectionProblem.SetActive (true);
		}
	}

	IEnumerator CheckReply (string date)
	{
		// The poll token adds the game's creation date to the username and Facebook ID. TestReply
		// is started without waiting for it.
		string stringToEncrypt = GameStateManager.Username + "~" + FB.UserId + "~" + date;
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		StartCoroutine ("TestReply", encryptedUserText);
		
		yield return null;
	}

	IEnumerator DeleteInactiveGames (string s)
	{
		Debug.Log ("Deleting Inactive Games");
		string post_url = url + "deleteinactivegames.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {
			Debug.Log ("Inactive Games Deleted Successfully");
		} else {
			Debug.Log ("Error");
		}
		yield return null;
	}

	/// <summary>
	/// Polls newgamecheck. A reply's fields are status, game ID, active flag, opponent Facebook ID
	/// and opponent name.
	/// </summary>
	IEnumerator TestReply (string s)
	{
		int testReplyCounter = 0;
		int gameIsActive = 0;
		string[] g = null;
		int randname = 0;
		string botname = string.Empty;
		// The loop always ends by the third status-1 reply, because on each of them the active
		// flag is either '1' or a bot is assigned on the third.
		while (gameIsActive == 0) {
			Debug.Log ("Testing for Reply");
			string post_url = url + "newgamecheck.php?e=" + s;
			Debug.Log ("POST URL : " + post_url);
			WWW data_post = new WWW (post_url);
			yield return data_post;
			// After a network error the loop polls again at once with no delay. Non-1 statuses
			// wait 4 s and are not counted.
			if (data_post.error == null) {
				string reply = data_post.text;
				reply = reply.Trim ('\n');
				g = reply.Split (',');
				if (g [0] == "1") {
					Debug.Log ("Game " + g [1] + " is Active : " + g [2]);
					
					mGameplay.CurrentGameId = int.Parse (g [1]);
					
					testReplyCounter++;
					if (testReplyCounter == 3 && g [2] != "1") {
						// The upper bound is exclusive, so the bot score is 3 to 7.
						mGameplay.botScore = Random.Range (3, 8);
						gameIsActive = 1;
						// BOTNames needs at least one entry, because Range(0, 0) returns 0 and the
						// lookup would then throw.
						randname = Random.Range (0, BOTNames.Count);
						botname = BOTNames [randname];
						SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().BOTId = randname;
						Debug.Log ("Counter " + testReplyCounter + " BOT NAME " + botname + " BOT SCORE " + mGameplay.botScore);
						SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Player2Name = botname;
						
						SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ShowBot ();
						
						// The bot payload is botIndex~gameId~score, for example "2~57~5".
						string stringToEncrypt = randname + "~" + g [1] + "~" + mGameplay.botScore;
						Debug.Log ("Get Bot");
						mGameplay.isBOT = true;
						mGameplay.GetPlayer2Thumbnail ();
						UpdateBot (stringToEncrypt);
						yield return new WaitForSeconds (2f);
						
						// Leaving the loop here skips the 4-second wait below.
						break;
					} else {
						if (g [2] == "1") {
							gameIsActive = 1;
						}
					}
				} else {
					Debug.Log ("game " + g [1] + " is not 1");
				}
				yield return new WaitForSeconds (4f);
				
			} else {
				Debug.Log ("Error batata");
			}
		}
		Debug.Log ("Game Is Active Stop Routine");
		Debug.Log ("Counter " + testReplyCounter);
		// The same test as in the loop tells the bot case apart from a real opponent. The human
		// case reads the name from field 4 and the Facebook ID from field 3.
		if (testReplyCounter == 3 && g [2] != "1") {
			StartMultiplayerGameAfterThumbnail ();
		} else {
			Debug.Log ("Counter " + testReplyCounter);
			SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Player2Name = g [4];
			SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().Player2FB = g [3];
			yield return StartCoroutine (SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ShowOpponent ());
			mGameplay.isBOT = false;
		}
		
		yield return new WaitForSeconds (2f);
	}

	public void StartMultiplayerGameAfterThumbnail ()
	{
		
		// A player who joined a waiting game (reply 2) is started by Game itself, not by the picture loader.
		if (SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().GameRequest == 2)
			return;
		Debug.Log ("Here2");
		
		// Hides the search screen, shows gameplay with the score label reset to 0 and the current
		// question, and clears the start guard.
		SearchingForOpponent.SetActive (false);
		SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ResetOpponent ();
		mGameplay.gameObject.SetActive (true);
		mGameplay.GetPlayer2Thumbnail ();
		mGameplay.ScoreLabel.text = "0";
		mGameplay.GetQuestion (mGameplay.currentQuestion);
		
		BackButton.SetActive (false);
		resultTest.GetComponent<UILabel> ().text = string.Empty;
		mMenu.MultiplayerInGame ();
		BackButton.SetActive (false);
		StartNewGame = false;
	}

	#region In Game

	public void ShowWinScene ()
	{
		// Swaps the search screen and gameplay for the win scene and restores the back button.
		BackButton.SetActive (true);
		SearchingForOpponent.SetActive (false);
		SearchingForOpponent.GetComponent<MultiplayerSearchForOpponent> ().ResetOpponent ();
		WinScene.SetActive (true);
		mGameplay.gameObject.SetActive (false);
	}

	public void UpdateBot (string s)
	{
		// Fire-and-forget: the bot update runs as a coroutine and its outcome is only logged.
		StartCoroutine ("UpdateBotRoutine", s);
	}

	public IEnumerator UpdateBotRoutine (string s)
	{
		string stringToEncrypt = s;
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		// Starts the request without waiting, so this coroutine ends on its next frame.
		StartCoroutine ("UpdateBotRequest", encryptedUserText);
		yield return null;
	}

	IEnumerator UpdateBotRequest (string s)
	{
		Debug.Log ("Sending UpdateBotGame");
		string post_url = url + "newgamebot.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {
			Debug.Log ("Bot Game Updated");
		} else {
			Debug.Log ("Error Updating Bot Game");
		}
	}
	
	public void GetMyHAMFriends ()
	{
		friendsId.Clear ();
		// The token here is only the database user ID.
		string stringToEncrypt = GameManager.instance.DBUserID.ToString();
		encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		StartCoroutine ("GetMyFriendsRoutine", encryptedUserText);
	}

	IEnumerator GetMyFriendsRoutine (string s)
	{
		string post_url = url + "getfriends.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {
			string reply = data_post.text;
			Debug.Log("RETURN FROM getfriends : "+reply);
			reply = reply.Trim('\n');
			string[] friends = reply.Split ('~');
			Debug.Log("Number of friends " + (friends.Length - 1));
			// The last '~'-separated piece is always skipped. For example, '12,a~34,b~' yields 12
			// and 34, while '12,a~34,b' yields only 12. int.Parse throws if a piece does not start
			// with a number.
			for(int i = 0; i < friends.Length - 1; i++) {
				string[] friendDetails = friends[i].Split(',');
				friendsId.Add(int.Parse(friendDetails[0]));
			}
		}
	}

	#endregion
}
