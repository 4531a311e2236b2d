using UnityEngine;

/// <summary>
/// The journey's level-end scene.
/// </summary>
public class WinManager : MonoBehaviour {

	public void CalculateStars(int questionsNumber, float score, int passed)
	{
	}

	public void ResetWin()
	{
	}
}
