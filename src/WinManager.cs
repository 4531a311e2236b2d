using UnityEngine;

/// <summary>
/// The journey's level-end scene. It shows one to three stars from the level score, keeps the
/// level's best score and stars, and unlocks the next level (and after a world's tenth level the
/// next world).
/// </summary>
public class WinManager : MonoBehaviour {

	public GameObject JourneyMode;
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	public GameObject ScoreLabel;

	/// <summary>
	/// A question gives at most its QuestionTime (20 s) of remaining time, so a level can give
	/// QuestionTime × questionsNumber.
	/// Two thirds of that or more gives three stars, one third or more two, anything else one.
	/// </summary>
	public void CalculateStars(int questionsNumber, float score, int passed)
	{
		float most = questionsNumber * JourneyMode.GetComponent<JourneyMode>().QuestionTime;
		int stars = 1;
		if (score * 3 >= most * 2) {
			stars = 3;
		} else if (score * 3 >= most) {
			stars = 2;
		}
		Star1.SetActive(true);
		Star2.SetActive(stars >= 2);
		Star3.SetActive(stars == 3);
		ScoreLabel.GetComponent<UILabel>().text = score.ToString();

		int level = GameManager.instance.currentLevel;
		if (score > DatabaseGetter.getLevelScore(level)) {
			DatabaseGetter.updateLevelScore(level, (int)score);
		}
		if (stars > DatabaseGetter.getLevelStars(level)) {
			DatabaseGetter.updateNumberOfStars(level, stars);
		}
		DatabaseGetter.unlockLevel(level + 1);
		// Level ids run ten to a world, so every tenth id ends a world and opens the next one.
		if (level % 10 == 0) {
			DatabaseGetter.unlockWorld(level / 10 + 1);
			JourneyMode.GetComponent<JourneyMode>().Level10Finish = true;
		}
	}

	/// <summary>
	/// Called as the player leaves the win scene, so the next level starts from nothing.
	/// </summary>
	public void ResetWin()
	{
		Star1.SetActive(false);
		Star2.SetActive(false);
		Star3.SetActive(false);
		ScoreLabel.GetComponent<UILabel>().text = string.Empty;
		JourneyMode.GetComponent<JourneyMode>().Level10Finish = false;
		JourneyMode.GetComponent<JourneyMode>().Score = 0;
	}
}
