/*
 * Sends a friend request for the two players of a multiplayer game, then notifies the opponent.
 * Add or AddScoreScene reads both player ids from the clicked button's ancestors, picks the
 * opponent and starts AddFriendRequest, which encrypts the pair and hands it to AddFriendRoutine
 * for the GET request. On success SendPush repeats the same encrypt-then-request steps for the
 * push call. GameP1, GameP2, opponentFacebookId and button are set before each request and read
 * when its reply arrives, so a second click before the reply overwrites them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class AddFriend : MonoBehaviour
{	
	public string GameP1;
	public string GameP2;
	public string opponentFacebookId;
	public GameObject button;
	private bool remoteAddFriendNotification;
	public GameObject AddFriendMessage;
	public GameObject AddFriendErrorMessage;
	public GameObject Multiplayer;
	public GameObject GameDetails;
	/// <summary>
	/// Base address; each request appends a script name and an e= query parameter.
	/// </summary>
	string url = "https://api.example/ham/";
	/// <summary>
	/// One encryptor serves both payloads, always with its own XXTEAKey.
	/// </summary>
	XxTeaHelper enc = new XxTeaHelper ();
	
	void Start ()
	{
	}

	void CloseRemoteNotification ()
	{
		remoteAddFriendNotification = false;
	}

	/// <summary>
	/// Puts the incoming push text in the message's Text child, runs ConvertText on it, shows the
	/// message, then reloads the friend list.
	/// </summary>
	public void GetAddFriendPushNotification (string s)
	{

		AddFriendMessage.transform.FindChild ("Text").gameObject.GetComponent<HAMArabicText> ().text = s;
		AddFriendMessage.transform.FindChild ("Text").gameObject.GetComponent<HAMArabicText> ().ConvertText ();
		AddFriendMessage.SetActive (true);
		Multiplayer.GetComponent<Multiplayer> ().GetMyHAMFriends ();
	}
	
	void FixedUpdate ()
	{
	}

	/// <summary>
	/// The MultiplayerGameDetails sits two levels above the button. currentPlayer 1 makes GameP2
	/// the opponent; any other value, such as 2, makes it GameP1.
	/// </summary>
	public void Add (GameObject go)
	{
		button = go;
		GameP1 = go.transform.parent.transform.parent.GetComponent<MultiplayerGameDetails> ().Player1FB;
		GameP2 = go.transform.parent.transform.parent.GetComponent<MultiplayerGameDetails> ().Player2FB;
		if (go.transform.parent.transform.parent.GetComponent<MultiplayerGameDetails> ().currentPlayer == 1) {
			opponentFacebookId = GameP2;
		} else {			
			opponentFacebookId = GameP1;
		}
		StartCoroutine ("AddFriendRequest");	
		// The loader is switched on here and off only inside AddFriendRoutine once the reply
		// arrives.
		LoaderController.TurnOnLoader ();
	}

	/// <summary>
	/// Same as Add, but the MultiplayerScoreScene is the button's direct parent.
	/// </summary>
	public void AddScoreScene (GameObject go)
	{
		button = go;
		GameP1 = go.transform.parent.GetComponent<MultiplayerScoreScene> ().Player1FbId;
		GameP2 = go.transform.parent.GetComponent<MultiplayerScoreScene> ().Player2FbId;	
		if (go.transform.parent.GetComponent<MultiplayerScoreScene> ().currentPlayer == 1) {
			opponentFacebookId = GameP2;
		} else {			
			opponentFacebookId = GameP1;
		}
		StartCoroutine ("AddFriendRequest");	
		LoaderController.TurnOnLoader ();
	}
	
	public IEnumerator AddFriendRequest ()
	{
		// Ids are joined with a tilde, player 1 first whoever clicked: ids 111 and 222 give
		// "111~222".
		string stringToEncrypt = GameP1 + "~" + GameP2;
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		// Swapping + and / for - and _ keeps the encrypted text intact inside the query string,
		// where + can be read as a space.
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		
		StartCoroutine ("AddFriendRoutine", encryptedUserText);
		yield return null;
	}
	
	IEnumerator AddFriendRoutine (string s)
	{
		string post_url = url + "addfriend.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {
			string crypted = data_post.text;
			// Only newlines are trimmed; the first comma-separated field decides the outcome.
			crypted = crypted.Trim (new char[]{'\n'});
			string[] GameInfo = crypted.Split (',');
			// "1" means already friends; any other first field, even an empty reply, counts as
			// success. Both branches hide the button and set isFriend on the assigned GameDetails
			// object, not on the button's ancestor.
			if (GameInfo [0] == "1") {
				AddFriendErrorMessage.SetActive (true);
				Debug.Log ("Already Friends");
				LoaderController.TurnOffLoader (this.gameObject);
				button.SetActive (false);
				GameDetails.GetComponent<MultiplayerGameDetails> ().isFriend = true;
			} else {
				Debug.Log ("Friend Added");
				Multiplayer.GetComponent<Multiplayer> ().GetMyHAMFriends ();
				LoaderController.TurnOffLoader (this.gameObject);
				button.SetActive (false);
				GameDetails.GetComponent<MultiplayerGameDetails> ().isFriend = true;
				// Only a newly made friendship sends the push to the opponent.
				SendPush (opponentFacebookId);
			}
		} else {
			// On a network error the button stays visible, so the request can be made again.
			LoaderController.TurnOffLoader (this.gameObject);
			Debug.Log ("Error Adding Friend");
		}
	}

	public void SendPush (string s)
	{
		StartCoroutine ("SendPushRoutine", s);
	}

	public IEnumerator SendPushRoutine (string s)
	{
		// Payload is the opponent id, a tilde, then this player's database id.
		string stringToEncrypt = s + "~" + GameManager.instance.DBUserID.ToString ();
		Debug.Log ("String to Encrypt : " + stringToEncrypt);
		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		encryptedUserText = encryptedUserText.Replace ("+", "-");
		encryptedUserText = encryptedUserText.Replace ("/", "_");
		
		StartCoroutine ("SendPushRequest", encryptedUserText);
		yield return null;
	}

	IEnumerator SendPushRequest (string s)
	{
		Debug.Log ("Sending Push Notification");
		string post_url = url + "pushaddfriend.php?e=" + s;
		Debug.Log ("POST URL : " + post_url);
		
		WWW data_post = new WWW (post_url);
		yield return data_post;
		if (data_post.error == null) {
			
			string crypted = data_post.text;

			crypted = crypted.Trim (new char[]{'\n'});
			// A reply with no comma makes GameInfo[1] throw, ending the coroutine after the first
			// log.
			string[] GameInfo = crypted.Split (',');
			Debug.Log ("Push Sent Add Friend");
			Debug.Log ("APP 42 add friend push notification to : " + GameInfo [0] + " from : " + GameInfo [1]);		
		} else {			
			Debug.Log ("Error Pushing Notification");
		}
	}
}
