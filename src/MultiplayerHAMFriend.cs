using UnityEngine;

/// <summary>
/// One row of the challenge-friends list.
/// </summary>
public class MultiplayerHAMFriend : MonoBehaviour {

	public int UserId;

	public string UserName;

	public string UserFacebookId;
}
