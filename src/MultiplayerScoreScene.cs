using UnityEngine;

/// <summary>
/// The result page shown after a multiplayer match.
/// </summary>
public class MultiplayerScoreScene : MonoBehaviour {

	public string Player1FbId;

	public string Player2FbId;

	public int currentPlayer;

	public GameObject ResultLabel;
}
