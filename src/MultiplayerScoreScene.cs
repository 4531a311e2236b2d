using UnityEngine;

/// <summary>
/// The result page shown after a multiplayer match.
/// </summary>
public class MultiplayerScoreScene : MonoBehaviour {

	public string Player1FbId;

	public string Player2FbId;

	public int currentPlayer;

	public GameObject ResultLabel;

	/// <summary>
	/// Win, loss or draw with both scores once the opponent has played, else that the opponent has
	/// not played yet. A player opponent can be added as a friend.
	/// </summary>
	public void ShowResult(int score, int opponentScore, bool opponentPlayed)
	{
		string result = "لم يلعب منافسك بعد";
		if (opponentPlayed) {
			result = (score > opponentScore ? "فزت" : score < opponentScore ? "خسرت" : "تعادل") + " " + score + " - " + opponentScore;
		}
		ResultLabel.GetComponent<HAMArabicText>().text = result;
		ResultLabel.GetComponent<HAMArabicText>().ConvertText();
		transform.FindChild("AddFriendButton").gameObject.SetActive(Player2FbId != "bot");
	}
}
