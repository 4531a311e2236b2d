/*
 * Receives a challenge payload, shows it, and lets the player accept or reject it.
 * GetChallengeInfo must run first, because it fills the fields that StartChallengeAccept and
 * StartChallengeReject later read. Accepting moves the game data into mGameplay, opens the match
 * through the menu and starts UpdateChallenge; rejecting starts CancelChallenge. Both encrypt the
 * game id, make it URL-safe and hand it to a second coroutine that sends the GET request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class PushNotificationManagerAndroid : MonoBehaviour
{
	public GameObject ChallengeMessage;
	public bool remoteNotification;
	public MultiplayerGameplay mGameplay;
	public MainMenu mMenu;
	public GameObject BackButton;

	public int CurrentGameID;
	public string P1Name;
	public string P2Name;
	public string P1;
	public string P2;
	public string DateCreated;
	public int Score1;
	public int Score2;
	public int isActive;
	public int isFinished;
	string url = "https://api.example/ham/";
	XxTeaHelper enc = new XxTeaHelper();
	List<string> questionsList = new List<string>();

	void Start ()
	{
		mGameplay.GetMultiplayerQuestions ();
	}

	/// <summary>
	/// Parses a comma-separated challenge payload. Field 0 is skipped; fields 1 to 11 are game id,
	/// player 1 name and id, player 2 name and id, the question list, two scores, active and
	/// finished flags, and the creation date. Fewer than 12 fields or a non-integer numeric field
	/// throws. The challenge message then offers the game with the challenger's name.
	/// </summary>
	public void GetChallengeInfo (string s)
	{
		string[] GameInfo = s.Split (',');
		
		CurrentGameID = int.Parse (GameInfo [1]);
		P1Name = GameInfo [2];
		P1 = GameInfo [3];
		P2Name = GameInfo [4];
		P2 = GameInfo [5];
		// Entries are split on '|': "5|9|12" gives three, while an empty field gives one empty
		// string, so the count check in StartChallengeAccept still passes.
		questionsList = GameInfo [6].Split ('|').ToList ();
		Score1 = int.Parse (GameInfo [7]);
		Score2 = int.Parse (GameInfo [8]);
		isActive = int.Parse (GameInfo [9]);
		isFinished = int.Parse (GameInfo [10]);
		DateCreated = GameInfo [11];
		ChallengeMessage.transform.FindChild ("Name").gameObject.GetComponent<HAMArabicText> ().text = P1Name;
		ChallengeMessage.transform.FindChild ("Name").gameObject.GetComponent<HAMArabicText> ().ConvertText ();
		ChallengeMessage.SetActive (true);
	}

	void StartChallengeAccept (GameObject go)
	{
		// The accepting player is player 2, so the opponent is player 1, whose id P1 goes to
		// Player2FacebookId below.
		mGameplay.CurrentPlayer = 2;
		
		mGameplay.GameDateCreated = DateCreated;
		
		mGameplay.questions = questionsList;	
		
		Debug.Log ("GamePlay Questions " + mGameplay.questions.Count);
		Debug.Log ("Get Questions with currentquestion : " + 0);
		
		Debug.Log ("CurrentId " + CurrentGameID);
		mGameplay.CurrentGameId = CurrentGameID;
		
		Debug.Log ("MultiplayerInGameFromAnywhere");
		BackButton.SetActive (false);
		// The menu switch runs before mGameplay is activated and asked for its first question.
		mMenu.MultiplayerInGameFromAnywhere ();		
		mGameplay.isBOT = false;
	
		mGameplay.gameObject.SetActive (true);
		// GetQuestion(0) runs only when at least one question arrived.
		if (mGameplay.questions.Count != 0)
			mGameplay.GetQuestion (0);	
		else
			Debug.Log ("mGamePlay Questions is equal to 0");
		
		mGameplay.Player2FacebookId = P1;
		mGameplay.GetPlayer2Thumbnail ();

		Debug.Log ("Start Update Routine");
		// Started by name with the game id as text, e.g. 42 becomes "42", which is encrypted on
		// its own.
		StartCoroutine ("UpdateChallenge", CurrentGameID.ToString ());
	}

	void StartChallengeReject (GameObject go)
	{
		// CancelChallengeRequest turns the loader off on both success and error.
		LoaderController.TurnOnLoader ();
		StartCoroutine ("CancelChallenge", CurrentGameID.ToString ());
	}

	public IEnumerator CancelChallenge (string s)
	{
		string stringToEncrypt = s;
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		
		StartCoroutine ("CancelChallengeRequest", encryptedUserText);
		yield return null;
	}

	IEnumerator CancelChallengeRequest (string s)
	{
		Debug.Log ("canceling Challenge");
		string post_url = url + "cancelchallengefriend.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		
		WWW data_post = new WWW (post_url);
		yield return data_post;
		// The reply body is not read; only the error state decides the log message.
		if (data_post.error == null) {						
			LoaderController.TurnOffLoader (this.gameObject);
			Debug.Log ("Challenge Canceled");
		} else {
			LoaderController.TurnOffLoader (this.gameObject);
			Debug.Log ("Error Canceling Challenge");
		}
		yield return null;
	}

	public IEnumerator UpdateChallenge (string s)
	{
		string stringToEncrypt = s;
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		
		StartCoroutine ("UpdateChallengeRequest", encryptedUserText);
		yield return null;
	}

	/// <summary>
	/// The server's answer is only logged; the match has already started either way.
	/// </summary>
	IEnumerator UpdateChallengeRequest (string s)
	{
		Debug.Log ("Updating Challenge");
		string post_url = url + "updatechallengefriend.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {			
			Debug.Log ("Challenge Updated");
		} else {
			Debug.Log ("Error Updating Challenge");
		}
		yield return null;
	}
}
