using UnityEngine;

/// <summary>
/// The details page of one game of the games list.
/// </summary>
public class MultiplayerGameDetails : MonoBehaviour {

	public string Player1FB;

	public string Player2FB;

	public int currentPlayer;

	public bool isFriend;
}
