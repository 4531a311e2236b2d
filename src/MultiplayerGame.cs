using UnityEngine;

/// <summary>
/// One row of the games list: a game as the server has it.
/// </summary>
public class MultiplayerGame : MonoBehaviour {

	public int GameId;

	public string GameP1;

	public string GameP1Name;

	public string GameP2;

	public string GameP2Name;

	public int Score1;

	public int Score2;

	public string dateCreated;

	public string questions;
}
