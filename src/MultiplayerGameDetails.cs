using UnityEngine;

/// <summary>
/// The details page of one game of the games list: both players' names and scores, in game order.
/// </summary>
public class MultiplayerGameDetails : MonoBehaviour {

	public string Player1FB;

	public string Player2FB;

	public int currentPlayer;

	public bool isFriend;

	public GameObject AddFriendButton;

	/// <summary>
	/// Shows the game; the add-friend button only when the opponent is a player.
	/// </summary>
	public void Fill(MultiplayerGame game)
	{
		Player1FB = game.GameP1;
		Player2FB = game.GameP2;
		currentPlayer = game.GameP1 == FB.UserId ? 1 : 2;
		ShowPlayer("Player1", game.GameP1Name, game.Score1);
		ShowPlayer("Player2", game.GameP2Name, game.Score2);
		AddFriendButton.SetActive(Player2FB != "" && Player2FB != "bot");
	}

	private void ShowPlayer(string player, string name, int score)
	{
		transform.FindChild(player).FindChild("Name").gameObject.GetComponent<HAMArabicText>().text = name;
		transform.FindChild(player).FindChild("Name").gameObject.GetComponent<HAMArabicText>().ConvertText();
		transform.FindChild(player).FindChild("Score").gameObject.GetComponent<UILabel>().text = score.ToString();
	}
}
