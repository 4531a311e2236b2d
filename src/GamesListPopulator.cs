using UnityEngine;

/// <summary>
/// Fills the multiplayer games list.
/// </summary>
public class GamesListPopulator : MonoBehaviour {

	public void GetMyGames()
	{
	}
}
