using UnityEngine;

/// <summary>
/// Fills the challenge-friends list.
/// </summary>
public class HamFriends : MonoBehaviour {

	public void GetMyHAMFriends()
	{
	}
}
