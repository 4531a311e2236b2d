using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The in-game part of a multiplayer match: the match's question ids, the players and the score.
/// A right answer adds one to the score label; after the last question the score goes to the
/// server and the score scene shows the result.
/// </summary>
public class MultiplayerGameplay : MonoBehaviour {

	public List<string> questions = new List<string>();

	public int currentQuestion;

	public int CurrentPlayer;

	public int CurrentGameId;

	public string GameDateCreated;

	public bool isBOT;

	public int botScore;

	public int botIdInGame;

	public string Player2FacebookId;

	public UITexture player2TextureInGame;

	public UILabel ScoreLabel;

	public Multiplayer mPlayer;

	public MultiplayerScoreScene mpScore;

	public GameObject QuestionLabel;

	public GameObject AnswersParent;

	public GameObject AnswerItem;

	public List<GameObject> AnswersObjects = new List<GameObject>();

	public bool AlreadyAnswered;

	private List<QuestionInfo> questionsPool = new List<QuestionInfo>();

	private string url = "https://game-server.example/ham/";

	private XxTeaHelper xxtea = new XxTeaHelper();

	/// <summary>
	/// The pool the match's question ids are looked up in: every question of the bundled database.
	/// </summary>
	public void GetMultiplayerQuestions()
	{
		questionsPool = DatabaseGetter.getQuestions();
	}

	/// <summary>
	/// Shows question questions[i] decrypted, with its three answers in a random order. The
	/// answers are built as JourneyMode builds them; the right one has CorrectAnswer = 1.
	/// </summary>
	public void GetQuestion(int i)
	{
		QuestionInfo question = questionsPool.Find(q => q.id.ToString() == questions[i]);
		QuestionLabel.GetComponent<HAMArabicText>().text = xxtea.XxteaDecryptFromBase64(question.question, xxtea.XXTEAKey);
		QuestionLabel.GetComponent<HAMArabicText>().ConvertText();

		foreach (Transform child in AnswersParent.transform) {
			Destroy(child.gameObject);
		}
		// Each answer goes in at a random place among those already in, which shuffles the three.
		AnswersObjects.Clear();
		AnswersObjects.Add(NewAnswer(question.trueanswer, 1, "CorrectAnswer"));
		AnswersObjects.Insert(Random.Range(0, 2), NewAnswer(question.false1, 0, "FalseAnswer"));
		AnswersObjects.Insert(Random.Range(0, 3), NewAnswer(question.false2, 0, "FalseAnswer"));
		for (int t = 0; t < AnswersObjects.Count; t++) {
			AnswersObjects[t].name = (t + 1) + "-Answer";
			AnswersObjects[t].transform.localPosition = new Vector3(0, -130 * t, 0);
		}
		AlreadyAnswered = false;
	}

	private GameObject NewAnswer(string answer, int correct, string function)
	{
		GameObject go = Instantiate(AnswerItem) as GameObject;
		go.transform.parent = AnswersParent.transform;
		go.transform.localScale = Vector3.one;
		go.GetComponent<Answer>().CorrectAnswer = correct;
		go.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = xxtea.XxteaDecryptFromBase64(answer, xxtea.XXTEAKey);
		go.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().ConvertText();
		go.GetComponent<UIButtonMessage>().target = this.gameObject;
		go.GetComponent<UIButtonMessage>().functionName = function;
		return go;
	}

	private void CorrectAnswer(GameObject Button)
	{
		if (!AlreadyAnswered) {
			AlreadyAnswered = true;
			Button.GetComponent<UISprite>().spriteName = "Answer_Background_Correct";
			ScoreLabel.text = (int.Parse(ScoreLabel.text) + 1).ToString();
			StartCoroutine("NextQuestion");
		}
	}

	private void FalseAnswer(GameObject Button)
	{
		if (!AlreadyAnswered) {
			AlreadyAnswered = true;
			Button.GetComponent<UISprite>().spriteName = "Answer_Background_False";
			StartCoroutine("NextQuestion");
		}
	}

	/// <summary>
	/// One second after an answer the next question shows; after the last one the score goes to
	/// the server.
	/// </summary>
	private IEnumerator NextQuestion()
	{
		yield return new WaitForSeconds(1f);
		currentQuestion++;
		if (currentQuestion < questions.Count) {
			GetQuestion(currentQuestion);
		} else {
			foreach (Transform child in AnswersParent.transform) {
				Destroy(child.gameObject);
			}
			QuestionLabel.GetComponent<UILabel>().text = string.Empty;
			string stringToEncrypt = CurrentGameId + "~" + CurrentPlayer + "~" + ScoreLabel.text;
			Debug.Log("String to Encrypt : " + stringToEncrypt);
			string encryptedUserText = xxtea.XxteaEncryptToBase64(stringToEncrypt, xxtea.XXTEAKey);
			encryptedUserText = encryptedUserText.Replace("+", "-");
			encryptedUserText = encryptedUserText.Replace("/", "_");
			StartCoroutine("UpdateScore", encryptedUserText);
		}
	}

	/// <summary>
	/// Sends the score and shows the score scene from the game's record the server sends back:
	/// against a bot its score counts, against a player the other score once the game is finished.
	/// The object is then ready for the next match.
	/// </summary>
	private IEnumerator UpdateScore(string s)
	{
		string post_url = url + "updatescore.php?e=" + s;
		Debug.Log("POST URL : " + post_url);
		WWW data_post = new WWW(post_url);
		yield return data_post;
		int score = int.Parse(ScoreLabel.text);
		int opponentScore = botScore;
		bool opponentPlayed = isBOT;
		if (data_post.error == null) {
			string[] g = data_post.text.Trim('\n').Split(',');
			mpScore.Player1FbId = g[3];
			mpScore.Player2FbId = g[5];
			if (!isBOT) {
				opponentScore = int.Parse(g[CurrentPlayer == 1 ? 8 : 7]);
				opponentPlayed = g[10] == "1";
			}
		} else {
			Debug.Log("Error Updating Score");
		}
		mpScore.currentPlayer = CurrentPlayer;
		mpScore.ShowResult(score, opponentScore, opponentPlayed);

		currentQuestion = 0;
		ScoreLabel.text = "0";
		mPlayer.ShowWinScene();
	}

	/// <summary>
	/// The opponent's picture in game: a bot's thumbnail, or the player's Facebook picture.
	/// </summary>
	public void GetPlayer2Thumbnail()
	{
		if (isBOT) {
			player2TextureInGame.mainTexture = mPlayer.BOTThumbs[botIdInGame];
		} else {
			mPlayer.mMenu.LoadPicture(Util.GetPictureURL(Player2FacebookId, 128, 128), delegate(Texture texture) {
				if (texture != null) {
					player2TextureInGame.mainTexture = texture;
				}
			});
		}
	}
}
