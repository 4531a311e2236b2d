using UnityEngine;

/// <summary>
/// The message that offers a friend's challenge; ChallengeGame is the games-list row it came from.
/// </summary>
public class ChallengeMessage : MonoBehaviour {

	public GameObject ChallengeGame;
}
