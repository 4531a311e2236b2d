using UnityEngine;
using System.Collections;

/// <summary>
/// Fills the multiplayer games list (its Grid child) with one row a game the server has for the
/// signed-in player: the opponent's name and the scores, the player's first. A tap on a row opens
/// the game's details, or the challenge message for a friend's challenge.
/// </summary>
public class GamesListPopulator : MonoBehaviour {

	public GameObject GameItem;

	public Multiplayer mPlayer;

	public GetChallengeGame getChallengeGame;

	private string url = "https://game-server.example/ham/";

	private XxTeaHelper enc = new XxTeaHelper();

	public void GetMyGames()
	{
		string encryptedUserText = enc.XxteaEncryptToBase64(FB.UserId, enc.XXTEAKey);
		encryptedUserText = encryptedUserText.Replace("+", "-");
		encryptedUserText = encryptedUserText.Replace("/", "_");
		StartCoroutine("GetGames", encryptedUserText);
	}

	private void ShowDetails(GameObject row)
	{
		mPlayer.GameDetails.GetComponent<MultiplayerGameDetails>().Fill(row.GetComponent<MultiplayerGame>());
		mPlayer.mMenu.MultiplayerGameDetailsCall();
	}

	/// <summary>
	/// Each record: 0,gameId,P1Name,P1FB,P2Name,P2FB,Q,Score1,Score2,isActive,isFinished,date, ended
	/// by '~'. A bot opponent has "bot" as its Facebook id and its index in BOTNames as its name.
	/// </summary>
	private IEnumerator GetGames(string s)
	{
		string post_url = url + "getgames.php?e=" + s;
		Debug.Log("POST URL : " + post_url);
		WWW data_post = new WWW(post_url);
		yield return data_post;
		if (data_post.error == null) {
			string[] games = data_post.text.Trim('\n').Split('~');
			for (int i = 0; i < games.Length - 1; i++) {
				string[] g = games[i].Split(',');
				GameObject go = Instantiate(GameItem) as GameObject;
				go.transform.parent = transform.FindChild("Grid");
				go.transform.localScale = Vector3.one;
				MultiplayerGame game = go.GetComponent<MultiplayerGame>();
				game.GameId = int.Parse(g[1]);
				game.GameP1Name = g[2];
				game.GameP1 = g[3];
				game.GameP2 = g[5];
				game.GameP2Name = g[5] == "bot" ? mPlayer.BOTNames[int.Parse(g[4])] : g[4];
				game.questions = g[6];
				game.Score1 = int.Parse(g[7]);
				game.Score2 = int.Parse(g[8]);
				game.dateCreated = g[11];

				bool isPlayer1 = g[3] == FB.UserId;
				string opponentName = isPlayer1 ? game.GameP2Name : g[2];
				// A friend's challenge still waiting for this player opens its message; any other game its details.
				bool challenge = !isPlayer1 && g[9] == "0";
				go.GetComponent<UIButtonMessage>().target = challenge ? getChallengeGame.gameObject : gameObject;
				go.GetComponent<UIButtonMessage>().functionName = challenge ? "StartChallenge" : "ShowDetails";
				go.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().text = opponentName;
				go.transform.FindChild("Name").gameObject.GetComponent<HAMArabicText>().ConvertText();
				go.transform.FindChild("Score").gameObject.GetComponent<UILabel>().text = isPlayer1 ? g[7] + " - " + g[8] : g[8] + " - " + g[7];
			}
			transform.FindChild("Grid").gameObject.GetComponent<UIGrid>().Reposition();
		} else {
			Debug.Log("Error Getting Games");
		}
	}
}
