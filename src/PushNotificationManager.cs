/*
 * Declares the same challenge state as PushNotificationManagerAndroid, but its handlers and
 * coroutines have empty bodies. Only Start does work, asking mGameplay to fetch multiplayer
 * questions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PushNotificationManager : MonoBehaviour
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
		// mGameplay must be assigned in the inspector, or this call throws.
		mGameplay.GetMultiplayerQuestions ();
	}

	void CloseRemoteNotification ()
	{

	}

	void FixedUpdate ()
	{

	}

	void StartChallengeAccept (GameObject go)
	{
	}

	void StartChallengeReject (GameObject go)
	{
	}

	/// <summary>
	/// Each coroutine here yields once and ends without sending any request.
	/// </summary>
	public IEnumerator CancelChallenge (string s)
	{
		yield return null;
	}

	IEnumerator CancelChallengeRequest (string s)
	{
		yield return null;
	}

	public IEnumerator UpdateChallenge (string s)
	{
		yield return null;
	}

	IEnumerator UpdateChallengeRequest (string s)
	{
		yield return null;
	}
}
