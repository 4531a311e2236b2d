using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game part of a multiplayer match: the match's question ids, the players and the score.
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

	public void GetMultiplayerQuestions()
	{
	}

	public void GetQuestion(int i)
	{
	}

	public void GetPlayer2Thumbnail()
	{
	}
}
