/*
 * Counts pending friend challenges for the current player and shows the number on the
 * ChallengesHome badge. The player's DBUserID is encrypted, made URL-safe and sent as the e
 * parameter, and the count in the reply updates the badge label.
 */
using UnityEngine;
using System.Collections;

public class FriendsChallenges : MonoBehaviour {


	public GameObject ChallengesHome;

	string url = "https://challenges.example/game/";
	XxTeaHelper enc = new XxTeaHelper ();

	// Use this for initialization
	void Start () {
		StartCoroutine("GetFriendsChallenges");
	}

	
	public void GetMyChallenges () {
		StartCoroutine("GetFriendsChallenges");
	}

	public IEnumerator GetFriendsChallenges(){
		string stringToEncrypt = GameManager.instance.DBUserID.ToString ();
		Debug.Log ("String to Encrypt : " + stringToEncrypt);

		string encryptedUserText = enc.XxteaEncryptToBase64 (stringToEncrypt, enc.XXTEAKey);
		
		Debug.Log ("Encrypted Text : " + encryptedUserText);
		// Base64 uses + and /, which clash with URL syntax, so they become - and _ before going
		// into the query string.
		encryptedUserText = encryptedUserText.Replace("+", "-");
		encryptedUserText = encryptedUserText.Replace("/", "_");

		StartCoroutine ("GetChallenges", encryptedUserText);
			
			yield return null;
		
		
	}

	IEnumerator GetChallenges(string s){
		
		string post_url = url+"gamesfriendrequest.php?e="+s;
		Debug.Log ("POST URL : " + post_url);

		WWW data_post = new WWW (post_url);
		yield return data_post;
		
		if (data_post.error == null)
		{
			string c = data_post.text;
			c=c.Trim(new char[] {'\n'});
			string[] challenges = c.Split('~');
			// Pieces minus one gives the count, e.g. "a~b~" splits into three pieces, meaning two
			// challenges.
			if (challenges.Length - 1 > 0) {
				if (FB.IsLoggedIn) {
					ChallengesHome.SetActive (true);
					ChallengesHome.transform.FindChild ("Label").gameObject.GetComponent<UILabel> ().text = (challenges.Length - 1).ToString ();
				}
			} else {
				ChallengesHome.SetActive (false);
				ChallengesHome.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = "0";
			}
		} else {
			Debug.Log("Error Getting Requests");
		}


	}


	
}
