using UnityEngine;
using System.Collections;

/// <summary>
/// Fills the challenge-friends list (its Table child) with one row a friend the server has for the
/// signed-in player; each row's challenge button goes to ChallengeFriend.
/// </summary>
public class HamFriends : MonoBehaviour {

	public GameObject FriendItem;

	public ChallengeFriend challengeFriend;

	private string url = "https://game-server.example/ham/";

	private XxTeaHelper enc = new XxTeaHelper();

	public void GetMyHAMFriends()
	{
		string encryptedUserText = enc.XxteaEncryptToBase64(GameManager.instance.DBUserID.ToString(), enc.XXTEAKey);
		encryptedUserText = encryptedUserText.Replace("+", "-");
		encryptedUserText = encryptedUserText.Replace("/", "_");
		StartCoroutine("GetFriends", encryptedUserText);
	}

	/// <summary>
	/// Each friend: id,name,fb, ended by '~'. The loader that the challenge button turned on goes off
	/// once the reply is in.
	/// </summary>
	private IEnumerator GetFriends(string s)
	{
		string post_url = url + "getfriends.php?e=" + s;
		Debug.Log("POST URL : " + post_url);
		WWW data_post = new WWW(post_url);
		yield return data_post;
		LoaderController.TurnOffLoader(gameObject);
		if (data_post.error == null) {
			string[] friends = data_post.text.Trim('\n').Split('~');
			for (int i = 0; i < friends.Length - 1; i++) {
				string[] f = friends[i].Split(',');
				GameObject go = Instantiate(FriendItem) as GameObject;
				go.transform.parent = transform.FindChild("Table");
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3(0, -120 * i, 0);
				MultiplayerHAMFriend friend = go.GetComponent<MultiplayerHAMFriend>();
				friend.UserId = int.Parse(f[0]);
				friend.UserName = f[1];
				friend.UserFacebookId = f[2];
				go.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().text = f[1];
				go.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().ConvertText();
				go.transform.FindChild("ChallengeButton").gameObject.GetComponent<UIButtonMessage>().target = challengeFriend.gameObject;
			}
		} else {
			Debug.Log("Error Getting Friends");
		}
	}
}
