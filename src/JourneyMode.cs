/*
 * Runs the journey quiz mode: it builds world and level buttons, then plays a level one question
 * at a time. OpenQuestion starts the GetNextQuestion coroutine. That coroutine waits, calls
 * GetNewQuestion to draw a question from one of six theme lists held by mMenu, builds three
 * shuffled answer buttons that UIButtonMessage routes back here, and then starts the
 * AnimateThemeTimer1 countdown. A tap, a timeout or a powerup ends the question: correct answers
 * and skips score the time left and pass control to QuestionsProgress through ProceedInLevel,
 * while misses count up toward a loss on the third in a row. The flags AlreadyAnswered,
 * FreezeTimer, PowerupUsed and lost are shared by all these paths, and both timer coroutines stall
 * through _sync while FreezeTimer is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most references are set in the Unity inspector, but mMenu is replaced in Start by the MainMenu
/// found on the object named "Game".
/// </summary>
public class JourneyMode : MonoBehaviour {

	//===============
	//World
	public MainMenu mMenu;
	/// <summary>
	/// Levels of CurrentWorld, reloaded from DatabaseGetter by both LoadWorld and UpdateLevels
	/// before the level buttons are rebuilt.
	/// </summary>
	public List<LevelInfo> Levels = new List<LevelInfo>();
	/// <summary>
	/// World buttons instantiated by Start and GetWorlds, in the order of mMenu.Worlds.
	/// GoldenKeyPurchased indexes entries 5 to 9 directly, so it needs at least ten entries once
	/// the list is non-empty.
	/// </summary>
	public List<GameObject> WorldsObjects = new List<GameObject>();
	public GameObject WorldItem;
	public GameObject LevelItem;
	public GameObject AnswerItem;
	public GameObject QuestionBackground;
	public GameObject JourneyGame;
	public GameObject WorldsParent;
	public GameObject LevelsParent;
	/// <summary>
	/// Id of the world whose levels are shown, copied from the clicked WorldItem in LoadWorld and
	/// reused by UpdateLevels.
	/// </summary>
	public int CurrentWorld;
	//==============
	//QuestionData
	public List<QuestionInfo> LevelQuestions = new List<QuestionInfo>();
	/// <summary>
	/// FinishRound clears these three pools; nothing in this class adds to them.
	/// </summary>
	public List<QuestionInfo> QuestionsEasyPool = new List<QuestionInfo> ();
	public List<QuestionInfo> QuestionsMediumPool = new List<QuestionInfo>();
	public List<QuestionInfo> QuestionsHardPool = new List<QuestionInfo>();

	//=================
	//Question Prefab
	public	GameObject QuestionPartsParent ;
	public	GameObject AnswersParent;
	public	GameObject QuestionPart 			;
	/// <summary>
	/// Zero-based index of the question within the level. Only a correct answer or a skip
	/// increments it, and the checkpoint tests compare it with 4, 9 and 14, the fifth, tenth and
	/// fifteenth questions.
	/// </summary>
	public 	int 	CurrentQuestion;
	public	List<string> Answers = new List<string>();
	public 	List<GameObject> AnswersObjects = new List<GameObject>();
	/// <summary>
	/// Counted by difficulty in CalculateQuestionScore; the score itself does not use them.
	/// </summary>
	public	int		CorrectEasyAnswers = 0;
	public	int		CorrectMediumAnswers = 0;
	public	int		CorrectHardAnswers = 0;
	/// <summary>
	/// Gate shared by every answer handler and by Skip. GetNewQuestion sets it while the new
	/// answers fade in, and CanAnswer clears it 3.2 s later.
	/// </summary>
	public	bool	AlreadyAnswered;
	public	GameObject QuestionLabel;
	public	GameObject CurrentQuestionLabel;
	public	GameObject LevelQuestionsNumberLabel;
	/// <summary>
	/// Misses in a row. CorrectAnswer and Skip reset it to 0, and IncorrectMeter turns the third
	/// miss into a loss.
	/// </summary>
	public	int		IncorrectAnswers;
	public	GameObject Timer;

	/// <summary>
	/// While true, PauseRoutine keeps looping, so AnimateThemeTimer1 and ResetTimer both stall on
	/// their next step.
	/// </summary>
	public	bool	FreezeTimer = true;
	/// <summary>
	/// Seconds the countdown slider takes to run from 1 to 0. CalculateQuestionScore also
	/// multiplies the slider value by it to get the seconds left.
	/// </summary>
	public	float	QuestionTime = 20;
	public 	GameObject	BulletsParent;
	public	GameObject	Bullets ;
	public	List<GameObject> WrongIcons = new List<GameObject>();
	public	GameObject QuestionsProgress;
	public	bool GameFinished;
	public	GameObject	CurrentLevelObject;
	public	GameObject 	WinScene;
	
	/// <summary>
	/// Running score of the current level. It is rounded up to a whole number after each scored
	/// question and reset by FinishRound.
	/// </summary>
	public	float Score;
	public	GameObject ScoreLabel;
	public  GameObject JourneyScoreLabel;
	public  GameObject JourneyLevelScoreLabel;

	/// <summary>
	/// Third entry of the parameter list; the value 1 doubles each question's score.
	/// </summary>
	public 	int doubleScore;
	public	int				CurrentLevelQuestionsNumber;
	/// <summary>
	/// Second entry of the parameter list, matched against QuestionInfo.difficulty; the values 1, 2
	/// and 3 feed the easy, medium and hard counters.
	/// </summary>
	public	int 			CurrentQuestionDifficulty;
	/// <summary>
	/// Database id of the question on screen. It is used to mark the question answered and to
	/// remove it from the in-memory theme list.
	/// </summary>
	public	int 			CurrentQuestionId;
	public	GameObject 		ScoreProgress;
	public	GameObject 		PyramidProgress;
	public	GameObject 		Star1;
	public	GameObject 		Star2;
	public	GameObject 		Star3;

	//==========
	//Powerups
	//==========
	public	GameObject		PowerupsParent;
	public	UILabel 		FreezeCounterLabel;
	public	UILabel 		SkipCounterLabel;
	public	UILabel 		EliminateCounterLabel;
	/// <summary>
	/// Mirrored from GameManager in Start and again for each new question. Each use decrements the
	/// counter and writes it to PlayerPrefs.
	/// </summary>
	public  int				FreezeCounter;
	public  int				SkipCounter;
	public  int				EliminateCounter;
	/// <summary>
	/// Per-question powerup flags that GetNewQuestion clears. PowerupUsed lets only one powerup of
	/// any kind be used per question.
	/// </summary>
	public	bool			EliminateUsed;
	public	bool 			FreezeUsed;
	public	bool			PowerupUsed;
	public  AudioClip		skipSound;
	public  AudioClip		eliminateSound;
	public  AudioClip		FreezeSound;
	public	GameObject		FreezePowerupObject;
	public	GameObject		EliminatePowerupObject;
	public	GameObject		SkipPowerupObject;
	public  AudioClip		CorrectSound;
	public  AudioClip		WrongSound;
	public  AudioClip		LoseSound;
	public	GameObject 		WrongBanner;
	public	GameObject 		CorrectBanner;
	public  AudioClip		TimerSound;
	public 	AudioClip		NewQuestionSound;
	public  AudioClip		QuestionShowSound;
	public	GameObject		JourneyQuestions;
	/// <summary>
	/// Instance of Questions5, Questions10, Questions15 or Questions20 created by LoadLevel. It is
	/// renamed "Questions" so that other methods can find it under JourneyQuestions, and
	/// UnloadLevel destroys it.
	/// </summary>
	private	GameObject		QuestionsPrefab;
	public	GameObject		Questions5;
	public	GameObject		Questions10;
	public	GameObject		Questions15;
	public	GameObject		Questions20;
	/// <summary>
	/// Values 1 to 6 select the History, Geo, Science, Arts, Sports and Literature lists on mMenu,
	/// in that order, wherever the theme is switched on.
	/// </summary>
	public	int				CurrentTheme;
	/// <summary>
	/// Set by the third miss or by an exit confirmation so that no further question is scheduled;
	/// OpenQuestion clears it.
	/// </summary>
	public	bool 			lost;

	public	GameObject		StoreInGame;

	/// <summary>
	/// Chooses between the two branches of ContinueButton; nothing in this class sets it.
	/// </summary>
	public	bool 			Level10Finish = false;

	//Questions Context
	private XxTeaHelper xxtea = new XxTeaHelper ();
	public	GameObject PremiumWorldMessage;
	public	GameObject LockedWorldMessage;
	public	GameObject ExitMessage;
	public	GameObject FreezeBackground;
	public	GameObject FreezeQuestionBackground;
	/// <summary>
	/// Index into the filtered candidate list built in GetNewQuestion, not a question id. The miss
	/// tracking stores these indexes.
	/// </summary>
	public int currentRandomQuestion;
	public GameObject InGameLevelNumberLabel;

	/// <summary>
	/// Coroutine that receives p = [theme, difficulty, doubleScore]. It is started by name so that
	/// FinishRound can stop it by name. The first 1 s wait leaves the correct or wrong highlight on
	/// screen before the next question replaces it.
	/// </summary>
	private IEnumerator GetNextQuestion(List<int> p)
	{
		if(!GameFinished)
		{
			// Stops any countdown still running, so only one coroutine drains the slider at a
			// time.
			StopCoroutine("AnimateThemeTimer1");

			yield return new WaitForSeconds(1.0f);
			WrongBanner.SetActive(false);
			// Unpausing here also lets a ResetTimer started by a miss begin refilling the slider,
			// since it has been stalled in _sync until now.
			FreezeTimer = false;
			CurrentTheme 				= p[0];
			CurrentQuestionDifficulty	= p[1];
			doubleScore					= p[2];
			getQuestion					= true;
			
			// A theme outside 1 to 6 matches no case, so no question is drawn but the wait and
			// countdown below still run.
			switch (p[0])
			{
			case 1:
				GetNewQuestion(mMenu.QuestionsHistory,p[1]);
				break;
			case 2:
				GetNewQuestion(mMenu.QuestionsGeo,p[1]);
				break;
			case 3:
				GetNewQuestion(mMenu.QuestionsScience,p[1]);
				break;
			case 4:
				GetNewQuestion(mMenu.QuestionsArts,p[1]);
				break;
			case 5:
				GetNewQuestion(mMenu.QuestionsSports,p[1]);
				break;
			case 6:
				GetNewQuestion(mMenu.QuestionsLiterature,p[1]);
				break;
			}

			if(getQuestion)
			{

				// Gives the three new buttons the neutral sprite. It needs exactly three entries,
				// which GetNewQuestion provides when it reaches its draw branch.
				AnswersObjects[0].GetComponent<UISprite>().spriteName = "MainButton";
				AnswersObjects[1].GetComponent<UISprite>().spriteName = "MainButton";
				AnswersObjects[2].GetComponent<UISprite>().spriteName = "MainButton";
				// The 3.5 s wait outlasts the answers' 3 s fade-in delay and the 3.2 s CanAnswer
				// unlock, so the countdown starts only once the player can tap.
				yield return new WaitForSeconds(3.5f);
				StartCoroutine("AnimateThemeTimer1");
			}
		}

	}

	/// <summary>
	/// Tears down a lost level: it destroys the answer buttons, sends the menu back, rewinds
	/// QuestionsProgress to question 0 and starts its Checkpoint coroutine. IncorrectMeter calls it
	/// after 2 s and ExitButtonConfirm through a zero-delay Invoke.
	/// </summary>
	private	void LoseCall()
	{
		foreach (Transform child in AnswersParent.transform) {
			Destroy(child.gameObject);
		}
		
		mMenu.BackButtonCall();
		JourneyQuestions.transform.FindChild("Questions").gameObject.GetComponent<QuestionsProgress>().CurrentQuestion = 0;
		this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
		JourneyQuestions.SetActive(true);
		LevelQuestions.Clear();
		IncorrectAnswers = 0;
		// Checkpoint runs as a coroutine of this component, so it lives as long as this object
		// does.
		StartCoroutine(JourneyQuestions.transform.FindChild("Questions").gameObject.GetComponent<QuestionsProgress>().Checkpoint());
		WrongIcons[0].SetActive(false);
		WrongIcons[1].SetActive(false);
		WrongIcons[2].SetActive(false);
	}
	/// <summary>
	/// Shows the exit dialog and points its close button's message at this object.
	/// </summary>
	public void ExitButton()
	{
		ExitMessage.SetActive(true);
		ExitMessage.transform.FindChild("ConfirmButton").transform.FindChild("CloseButton").GetComponent<UIButtonMessage>().target = this.gameObject;
	}
	/// <summary>
	/// Handles an exit like a third miss. It marks the level lost, clears any freeze visuals and
	/// pauses and resets the countdown before LoseCall runs.
	/// </summary>
	public void ExitButtonConfirm()
	{
		WrongBanner.SetActive(false);
		Debug.Log("TOO MANY WRONG ANSWERS LOSE");
		lost = true;
		// The freeze effect, cooldown and tints may still be showing from a Freeze on this
		// question, so they are undone here.
		FreezeEffect.SetActive(false);
		StopCoroutine("AnimateFreezeCooldown");
		FreezeBackground.GetComponent<UITexture>().color = new Color(1f,1f,1f,1f);
		FreezeQuestionBackground.GetComponent<UISprite>().color =new Color(1f,1f,1f,1f);
		FreezePowerupObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().fillAmount = 0;
		FreezeTimer = true;
		StopCoroutine ("AnimateThemeTimer1");
		Timer.GetComponent<UISlider> ().value = 1;
		Invoke("LoseCall",0f);
	}
	/// <summary>
	/// Callers increment IncorrectAnswers first, so the value is at least 1. The first and second
	/// misses record the candidate index so the next draw avoids it and show one wrong icon each.
	/// For example, misses 1, 2 and 3 show icons 0, 1 and 2, and the third also ends the level.
	/// </summary>
	private void IncorrectMeter()
	{
		if (IncorrectAnswers == 1) {
			firstWrongId = currentRandomQuestion;
		}
		if (IncorrectAnswers == 2) {
			secondWrongId = currentRandomQuestion;
		}

		Debug.Log ("First Wrong Id " +firstWrongId);
		Debug.Log ("Second Wrong Id " +secondWrongId);
		// Because the value is at least 1, IncorrectAnswers-1 stays within 0 to 1 in this branch.
		if (IncorrectAnswers <= 2) {
			if(IncorrectAnswers == 1)
			{
				WrongIcons[IncorrectAnswers-1].transform.parent.gameObject.GetComponent<TweenPosition>().enabled = true;
			}
			WrongIcons[IncorrectAnswers-1].SetActive(true);
		} else {
			WrongBanner.SetActive(false);
			Debug.Log("TOO MANY WRONG ANSWERS LOSE");
			lost = true;
			WrongIcons[2].SetActive(true);
			FreezeTimer = true;
			StopCoroutine ("AnimateThemeTimer1");
			Timer.GetComponent<UISlider> ().value = 1;

			// Clears the remembered indexes so that the next level's draws are not restricted by
			// this level's misses.
			firstWrongId 	= -1;
			secondWrongId 	= -1;

			// The 2 s delay lets the third icon and the wrong sound play before LoseCall tears the
			// screen down.
			Invoke("LoseCall",2f);
		}
	}

	/// <summary>
	/// Difficulty only increments a counter. The points are the seconds left on the timer, rounded
	/// up to hundredths and doubled when doubleScore is 1. For example, a slider at 0.4537 with
	/// QuestionTime 20 gives 9.074, then 907.4 rounded up to 908, then 9.08; doubled that is 18.16,
	/// and a Score of 30 becomes 48.16, which rounds up to 49.
	/// </summary>
	private void CalculateQuestionScore()
	{
		float newscore = 0.0f;
		if (CurrentQuestionDifficulty == 1) {
			CorrectEasyAnswers++;
			UnityEngine.Debug.Log ("Easy Question Score + 50");
		} 
		if (CurrentQuestionDifficulty == 2) {
			CorrectMediumAnswers++;
			UnityEngine.Debug.Log ("Medium Question Score + 75");
		}
		if (CurrentQuestionDifficulty == 3) {
			CorrectHardAnswers++;
			UnityEngine.Debug.Log ("Hard Question Score + 100");
		}

		// Callers set FreezeTimer first, so the slider is no longer moving when its value is read
		// here.
		float RemainingTime = (Mathf.CeilToInt( Timer.GetComponent<UISlider> ().value* QuestionTime*100))/100f ;
		newscore += RemainingTime ;
		Debug.Log ("Remainingtime : " + RemainingTime + " Current Level QuestionsNumber : "+ CurrentLevelQuestionsNumber);
		if (doubleScore == 1) {
			newscore *= 2;
			UnityEngine.Debug.Log ("Double score");
		}
		Score += newscore;
		
		// Rounding the total up after every question means any fraction adds a whole point.
		Score = Mathf.CeilToInt (Score);
		ScoreLabel.GetComponent<UILabel> ().text = Score.ToString ();
	}

	/// <summary>
	/// Runs only once per question, guarded by AlreadyAnswered. FreezeTimer is set inside the
	/// guard, so an ignored tap does not stop the countdown of a question still to be answered.
	/// </summary>
	private void CorrectAnswer(GameObject Button)
	{
		if (!AlreadyAnswered) {
			FreezeTimer = true;
			// A correct answer breaks the miss streak, so the excluded candidate indexes are
			// cleared.
			firstWrongId 	= -1;
			secondWrongId 	= -1;
			NGUITools.PlaySound (CorrectSound);

			// Cancels a running Freeze on this question and resets its tints and cooldown fill to
			// their idle values.
			FreezeEffect.SetActive(false);
			StopCoroutine("AnimateFreezeCooldown");
			FreezeBackground.GetComponent<UITexture>().color = new Color(1f,1f,1f,1f);
			FreezeQuestionBackground.GetComponent<UISprite>().color =new Color(1f,1f,1f,1f);
			FreezePowerupObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().fillAmount =0;

			PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
			// Scoring happens before the level advances and reads the slider, which FreezeTimer
			// has already stopped above.
			CalculateQuestionScore ();
			AlreadyAnswered = true;

			Button.GetComponent<UISprite> ().spriteName = "Answer_Background_Correct";

			// Before the increment, the values 4, 9 and 14 mean the fifth, tenth and fifteenth
			// question was just answered, and QuestionsProgress keeps the score reached at that
			// point.
			if (CurrentQuestion == 4 || CurrentQuestion == 9 || CurrentQuestion == 14) {
				UnityEngine.Debug.Log ("CHECK POINT - Current Question : " + CurrentQuestion);
				JourneyQuestions.transform.FindChild("Questions").gameObject.GetComponent<QuestionsProgress>().CheckpointScore = Score;
			}
			// The increment is done before ProceedInLevel starts, and that coroutine waits 1 s
			// before QuestionsProgress.Progress runs.
			CurrentQuestion ++;
			StartCoroutine ("ProceedInLevel");
			
			// Marks the question answered in the database and drops it from the in-memory theme
			// list, so it is not drawn again until the pools are reset.
			DatabaseGetter.updateQuestionAnswered (CurrentQuestionId);

			switch (CurrentTheme)
			{
			case 1:
				mMenu.QuestionsHistory.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			case 2:
				mMenu.QuestionsGeo.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			case 3:
				mMenu.QuestionsScience.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			case 4:
				mMenu.QuestionsArts.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			case 5:
				mMenu.QuestionsSports.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			case 6:
				mMenu.QuestionsLiterature.RemoveAll(q => q.id == CurrentQuestionId);
				break;
			}

			// Resets the miss streak and hides every wrong icon.
			IncorrectAnswers = 0;
			WrongIcons [0].SetActive (false);
			WrongIcons [1].SetActive (false);
			WrongIcons [2].SetActive (false);
			
			
			CorrectBanner.GetComponent<TweenScale>().enabled = true;
			CorrectBanner.GetComponent<TweenScale>().ResetToBeginning();
			CorrectBanner.GetComponent<TweenAlpha>().enabled = true;
			CorrectBanner.GetComponent<TweenAlpha>().ResetToBeginning();
			CorrectBanner.SetActive (true);
			CorrectBanner.transform.FindChild("Particle").gameObject.particleSystem.Play();
			QuestionLabel.GetComponent<UILabel> ().text = string.Empty;
		}
	}
	
	/// <summary>
	/// After 1 s it hides the correct banner and the game panel, refills the slider, hands control
	/// to QuestionsProgress.Progress and destroys the answer buttons.
	/// </summary>
	private	IEnumerator ProceedInLevel()
	{
		yield return new WaitForSeconds(1.0f);
		CorrectBanner.SetActive (false);
		PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
		this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
		Timer.GetComponent<UISlider> ().value = 1;
		StartCoroutine (JourneyQuestions.transform.FindChild("Questions").gameObject.GetComponent<QuestionsProgress>().Progress());
		
		
		foreach (Transform child in AnswersParent.transform) {
			Destroy(child.gameObject);
		}
		
		QuestionLabel.GetComponent<UILabel> ().text = string.Empty;
	}
	
	/// <summary>
	/// Reached only when AnimateThemeTimer1 runs to the end. An unanswered question counts as a
	/// miss, and unless that miss lost the level, the next question of the same theme, difficulty
	/// and doubling is scheduled.
	/// </summary>
	private void TimerFinish()
	{
		// The pause is set before the guard, so the timer also stops if the question was already
		// answered.
		FreezeTimer = true;
		if (!AlreadyAnswered) {
			PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
			
			
			IncorrectAnswers++;
			IncorrectMeter ();
			
			
			AlreadyAnswered = true;
			NGUITools.PlaySound (WrongSound);
			// ResetTimer stalls in _sync until GetNextQuestion unpauses the timer after its 1 s
			// wait, and only then refills the slider over about 1.5 s.
			StartCoroutine ("ResetTimer");
			List<int> parameters = new List<int>();
			parameters.Add(CurrentTheme);
			parameters.Add(CurrentQuestionDifficulty);
			parameters.Add(doubleScore);
			if(!lost)
			{
				
				StartCoroutine("GetNextQuestion",parameters);
			}
			// Coroutines run up to their first wait when started, so this still marks the current
			// buttons; the new ones are built a second later.
			ShowCorrectAnswer ();
		}

	}

	
	/// <summary>
	/// Same miss handling as FalseAnswer, but without a tapped button to mark and without clearing
	/// the freeze visuals.
	/// </summary>
	private void WrongAnswer()
	{
		FreezeTimer = true;
		if (!AlreadyAnswered) {
			NGUITools.PlaySound (WrongSound);

			IncorrectAnswers++;
			IncorrectMeter ();

			AlreadyAnswered = true;
			// Vibrates only when the GameManager setting allows it.
			if(GameManager.instance.GetVibrateSettings())
			{
				Handheld.Vibrate();
			}
			PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
			List<int> parameters = new List<int>();
			parameters.Add(CurrentTheme);
			parameters.Add(CurrentQuestionDifficulty);
			parameters.Add(doubleScore);
			if(!lost)
			{
				
				StartCoroutine("GetNextQuestion",parameters);
			}

			StartCoroutine ("ResetTimer");
			
			ShowCorrectAnswer ();
			
			
			WrongBanner.GetComponent<TweenScale>().enabled = true;
			WrongBanner.GetComponent<TweenScale>().ResetToBeginning();
			WrongBanner.GetComponent<TweenAlpha>().enabled = true;
			WrongBanner.GetComponent<TweenAlpha>().ResetToBeginning();
			WrongBanner.SetActive (true);
			WrongBanner.transform.FindChild("Particle").gameObject.particleSystem.Play();
			QuestionLabel.GetComponent<UILabel> ().text = string.Empty;
		}
	}
	
	
	/// <summary>
	/// Target of the two wrong-answer buttons, which UIButtonMessage calls with the tapped button.
	/// It works like TimerFinish and also clears freeze visuals and marks the tapped button.
	/// </summary>
	private void FalseAnswer(GameObject Button)
	{
		if (!AlreadyAnswered) {
			FreezeTimer = true;
			
			if(GameManager.instance.GetVibrateSettings())
			{
				Handheld.Vibrate();
			}
			PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
			NGUITools.PlaySound (WrongSound);

			IncorrectAnswers++;
			IncorrectMeter ();
			
			FreezeEffect.SetActive(false);
			StopCoroutine("AnimateFreezeCooldown");
			FreezeBackground.GetComponent<UITexture>().color = new Color(1f,1f,1f,1f);
			FreezeQuestionBackground.GetComponent<UISprite>().color =new Color(1f,1f,1f,1f);
			FreezePowerupObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().fillAmount =0;
			
			AlreadyAnswered = true;
			// The tapped button is marked at once; ShowCorrectAnswer then gives every wrong button
			// the same sprite and fades them out.
			Button.GetComponent<UISprite> ().spriteName = "Answer_Background_False";
			FreezePowerupObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().fillAmount =0;
			List<int> parameters = new List<int>();
			parameters.Add(CurrentTheme);
			parameters.Add(CurrentQuestionDifficulty);
			parameters.Add(doubleScore);
			// IncorrectMeter has just set lost on a third miss, and in that case LoseCall, not a
			// next question, follows.
			if(!lost)
			{
				
				StartCoroutine("GetNextQuestion",parameters);
			}

			StartCoroutine ("ResetTimer");
		
			ShowCorrectAnswer ();

			
			WrongBanner.GetComponent<TweenScale>().enabled = true;
			WrongBanner.GetComponent<TweenScale>().ResetToBeginning();
			WrongBanner.GetComponent<TweenAlpha>().enabled = true;
			WrongBanner.GetComponent<TweenAlpha>().ResetToBeginning();
			WrongBanner.SetActive (true);
			WrongBanner.transform.FindChild("Particle").gameObject.particleSystem.Play();
			QuestionLabel.GetComponent<UILabel> ().text = string.Empty;
		}
		
	}
	
	/// <summary>
	/// Ends the level through FinishLevelSkip, which uses a fixed score of 350 instead of Score.
	/// </summary>
	public	void SkipLevel()
	{
		mMenu.JourneyQuestionStart ();
		FinishLevelSkip ();
	}
	
	/// <summary>
	/// Stops the countdown, hides the game panel and opens the WinScene with stars calculated from
	/// the question count and Score. The passed argument is 0 here.
	/// </summary>
	public	void FinishLevel()
	{
		
		StopCoroutine("AnimateThemeTimer1");
		this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
		int passed =0;
		
		WinScene.SetActive(true);
		WinScene.GetComponent<WinManager>().CalculateStars(CurrentLevelQuestionsNumber,Score,passed);
		
		
		JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(false);
		
		mMenu.OpenWinScene();

		JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();




	}

	/// <summary>
	/// Same as FinishLevel except that the stars are calculated from a fixed score of 350.
	/// </summary>
	public	void FinishLevelSkip()
	{
		
		StopCoroutine("AnimateThemeTimer1");
		this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
		int passed =0;
		
		WinScene.SetActive(true);
		WinScene.GetComponent<WinManager>().CalculateStars(CurrentLevelQuestionsNumber,350f,passed);
		
		
		JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(false);
		
		mMenu.OpenWinScene();
		
		JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
		
		
		
		
	}
	
	/// <summary>
	/// Resets per-level state and cancels a pending GetNextQuestion. GameFinished also makes any
	/// GetNextQuestion started afterwards do nothing.
	/// </summary>
	public	void FinishRound()
	{

		GameFinished = true;
		CurrentQuestion = 0;
		LevelQuestions.Clear ();
		CorrectEasyAnswers = 0;
		CorrectMediumAnswers = 0;
		CorrectHardAnswers = 0;
		QuestionsEasyPool.Clear ();
		QuestionsMediumPool.Clear ();
		QuestionsHardPool.Clear ();
		IncorrectAnswers = 0;
		WrongIcons [0].SetActive (false);
		WrongIcons [1].SetActive (false);
		WrongIcons [2].SetActive (false);

		StopCoroutine("GetNextQuestion");
		Score = 0;
	}
	/// <summary>
	/// Returns from the win scene to the worlds. It destroys the Questions prefab, resets per-level
	/// counters, rebuilds the level buttons and resets the WinManager.
	/// </summary>
	void HomeButton()
	{
		Debug.Log ("HomeButton");
		UnloadLevel ();
		CorrectEasyAnswers = 0;
		CorrectMediumAnswers = 0;
		CorrectHardAnswers = 0;
		WinScene.SetActive(false);
		this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
		
		UpdateLevels();
		
		
		// RESETA AQUI OS PONTOS E ESTADO DE AS ITEMS DO JOURNEY
		CurrentQuestion = 0;
		LevelQuestions.Clear ();
		
		IncorrectAnswers = 0;
		WrongIcons [0].SetActive (false);
		WrongIcons [1].SetActive (false);
		WrongIcons [2].SetActive (false);
		
		
		
		mMenu.GoToWorldsFromWinScene();
		WinScene.GetComponent<WinManager>().ResetWin();
	}
	/// <summary>
	/// With Level10Finish set, this goes back to the worlds like HomeButton. Otherwise it reloads
	/// and shows the level grid of the same world.
	/// </summary>
	void ContinueButton()
	{
		
		if (Level10Finish) {
			Debug.Log("Continue With New World");
			UnloadLevel ();
			CorrectEasyAnswers = 0;
			CorrectMediumAnswers = 0;
			CorrectHardAnswers = 0;
			WinScene.SetActive(false);
			this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
			
			UpdateLevels();
			
			
			// RESETA AQUI OS PONTOS E ESTADO DE AS ITEMS DO JOURNEY
			CurrentQuestion = 0;
			LevelQuestions.Clear ();
			
			IncorrectAnswers = 0;
			WrongIcons [0].SetActive (false);
			WrongIcons [1].SetActive (false);
			WrongIcons [2].SetActive (false);
			
			mMenu.GoToWorldsFromWinScene();
			
			WinScene.GetComponent<WinManager>().ResetWin();
		} else {
			Debug.Log("Continue Button");
			UnloadLevel ();
			// Removes the old level buttons before UpdateLevels instantiates a new set.
			UnloadWorld ();
			mMenu.LoadLevels();
			CorrectEasyAnswers = 0;
			CorrectMediumAnswers = 0;
			CorrectHardAnswers = 0;
			WinScene.SetActive(false);
			JourneyScoreLabel.transform.parent.transform.parent.gameObject.SetActive(true);
			this.transform.FindChild("JourneyGame").gameObject.SetActive(false);
			LevelsParent.transform.parent.gameObject.SetActive(true);
			LevelsParent.SetActive(true);
			
			
			UpdateLevels();
			
			
			// RESETA AQUI OS PONTOS E ESTADO DE AS ITEMS DO JOURNEY
			CurrentQuestion = 0;
			LevelQuestions.Clear ();
			
			IncorrectAnswers = 0;
			WrongIcons [0].SetActive (false);
			WrongIcons [1].SetActive (false);
			WrongIcons [2].SetActive (false);
			
			mMenu.GoToLevelsFromWinScene();
		}
		
	}
	
	public void Reposition() {
		LevelsParent.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Cuts at the first space at or after the given index. For example, "the quick brown" with
	/// length 5 finds the space at index 9 and returns "the quick". Null, strings shorter than
	/// length, and strings with no later space are returned unchanged.
	/// </summary>
	public static string TruncateAtWord(string value, int length) {
		if (value == null || value.Length < length || value.IndexOf(" ", length) == -1)
			return value;

		return value.Substring(0, value.IndexOf(" ", length));
	}
	
	/// <summary>
	/// Starts with the countdown paused, loads the powerup counts from GameManager, finds MainMenu
	/// and builds one world button per entry in mMenu.Worlds.
	/// </summary>
	void Start()
	{
		FreezeTimer = true;
		

		PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
		FreezeCounter = GameManager.instance.GetFreeze();
		SkipCounter = GameManager.instance.GetSkip();
		EliminateCounter = GameManager.instance.GetEliminate();
		
		FreezeCounterLabel.text = FreezeCounter.ToString();
		SkipCounterLabel.text = SkipCounter.ToString();
		EliminateCounterLabel.text = EliminateCounter.ToString();
		
		// This replaces whatever was assigned to mMenu in the inspector; the code above does not
		// use mMenu.
		mMenu = GameObject.Find("Game").GetComponent<MainMenu>();
		
		for (int i = 0; i < mMenu.Worlds.Count; i++) {
			GameObject go = Instantiate(WorldItem) as GameObject;
			go.transform.parent = WorldsParent.transform;
			WorldsObjects.Add(go);
			go.transform.localScale = Vector3.one;
			
			go.transform.FindChild("WorldTitle").gameObject.GetComponent<HAMArabicText>().text = mMenu.Worlds[i].Title;
			go.transform.FindChild("WorldTitle").gameObject.GetComponent<HAMArabicText>().ConvertText();
			go.GetComponent<WorldItem>().id = mMenu.Worlds[i].id;
			go.GetComponent<WorldItem>().title = mMenu.Worlds[i].Title;
			go.GetComponent<WorldItem>().starsToUnlock = mMenu.Worlds[i].StarsToUnlock;
			go.GetComponent<WorldItem>().icon = mMenu.Worlds[i].Icon;
			go.GetComponent<WorldItem>().unlocked = mMenu.Worlds[i].Unlocked;
			go.GetComponent<WorldItem>().premium = mMenu.Worlds[i].Premium;
			go.GetComponent<WorldItem>().red = mMenu.Worlds[i].red;
			go.GetComponent<WorldItem>().green = mMenu.Worlds[i].green;
			go.GetComponent<WorldItem>().blue = mMenu.Worlds[i].blue;
			go.GetComponent<WorldItem>().PremiumLevel = mMenu.Worlds[i].PremiumLevel;
			// A locked world (unlocked 0) is greyed out with 100/255 tints and opens the locked
			// message. Other worlds call LoadWorld and show their score.
			if (go.GetComponent<WorldItem>().unlocked == 0) {
				go.transform.FindChild ("Lock").gameObject.SetActive (true);
				go.transform.FindChild ("Pyramid").gameObject.GetComponent<UISprite> ().color = new Color (100f / 255f, 100f / 255f, 100f / 255f);
				go.transform.FindChild ("Background").gameObject.GetComponent<UISprite> ().color = new Color (100f / 255f, 100f / 255f, 100f / 255f);
				go.transform.FindChild ("WorldTitle").gameObject.GetComponent<UILabel> ().color = new Color (152f / 255f, 152f / 255f, 152f / 255f);
				go.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go.GetComponent<UIButtonMessage> ().functionName = "OpenLockedWorldMessage";
				go.transform.FindChild ("WorldScore").gameObject.SetActive (false);
			} else {
				go.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go.GetComponent<UIButtonMessage> ().functionName = "LoadWorld";
				go.transform.FindChild ("WorldScore").gameObject.SetActive (true);
				// The score is looked up by position plus one, not by the world's id.
				go.transform.FindChild ("WorldScore").transform.FindChild ("Score").gameObject.GetComponent<UILabel> ().text = DatabaseGetter.GetWorldScoreByWorldId (i + 1).ToString ();
			}
			// Premium worlds keep the prefab colour; the others tint the pyramid with the world's
			// 0 to 255 RGB values.
			if (go.GetComponent<WorldItem>().premium == 1)
			{
			}
			else
			{
				go.transform.FindChild("Pyramid").gameObject.GetComponent<UISprite>().color= new Color(go.GetComponent<WorldItem>().red/255f,go.GetComponent<WorldItem>().green/255f,go.GetComponent<WorldItem>().blue/255f);
			}
			go.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = go.GetComponent<WorldItem>().icon;
			WorldsParent.GetComponent<UIGrid>().Reposition();
			JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
			
		}
	}
	
	/// <summary>
	/// Button target for locked worlds; it only shows the message object.
	/// </summary>
	public void OpenLockedWorldMessage()
	{
		LockedWorldMessage.SetActive(true);
	}
	public void OpenPremiumWorldMessage()
	{
		PremiumWorldMessage.SetActive(true);
	}
	public	void OpenStoreFromWorlds()
	{
		mMenu.OpenStoreFromWorlds();

	}
	public void FillWorlds()
	{
	}
	
	public void GoBackToQuestions()
	{
		JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();

	}
	/// <summary>
	/// Clears the premium flag on the world buttons at positions 5 to 9, hides their Premium badge
	/// and sets its number label. The count test only skips an empty list.
	/// </summary>
	public	void GoldenKeyPurchased()
	{
		if (WorldsObjects.Count>0) {
			WorldsObjects[5].GetComponent<WorldItem>().premium = 0;
			WorldsObjects[6].GetComponent<WorldItem>().premium = 0;
			WorldsObjects[7].GetComponent<WorldItem>().premium = 0;
			WorldsObjects[8].GetComponent<WorldItem>().premium = 0;
			WorldsObjects[9].GetComponent<WorldItem>().premium = 0;

			WorldsObjects[5].transform.FindChild("Premium").gameObject.SetActive(false);
			WorldsObjects[5].transform.FindChild("Premium").transform.FindChild("GoldenNumber").gameObject.GetComponent<UILabel>().text = WorldsObjects[5].GetComponent<WorldItem>().PremiumLevel.ToString();
			
			WorldsObjects[6].transform.FindChild("Premium").gameObject.SetActive(false);
			WorldsObjects[6].transform.FindChild("Premium").transform.FindChild("GoldenNumber").gameObject.GetComponent<UILabel>().text = WorldsObjects[6].GetComponent<WorldItem>().PremiumLevel.ToString();
			
			WorldsObjects[7].transform.FindChild("Premium").gameObject.SetActive(false);
			WorldsObjects[7].transform.FindChild("Premium").transform.FindChild("GoldenNumber").gameObject.GetComponent<UILabel>().text = WorldsObjects[7].GetComponent<WorldItem>().PremiumLevel.ToString();
			
			WorldsObjects[8].transform.FindChild("Premium").gameObject.SetActive(false);
			WorldsObjects[8].transform.FindChild("Premium").transform.FindChild("GoldenNumber").gameObject.GetComponent<UILabel>().text = WorldsObjects[8].GetComponent<WorldItem>().PremiumLevel.ToString();
			
			WorldsObjects[9].transform.FindChild("Premium").gameObject.SetActive(false);
			WorldsObjects[9].transform.FindChild("Premium").transform.FindChild("GoldenNumber").gameObject.GetComponent<UILabel>().text = WorldsObjects[9].GetComponent<WorldItem>().PremiumLevel.ToString();

			WorldsObjects[5].GetComponent<UIButtonMessage>().target = this.gameObject;
			WorldsObjects[5].GetComponent<UIButtonMessage>().functionName = "OpenLockedWorldMessage";
			
			WorldsObjects[6].GetComponent<UIButtonMessage>().target = this.gameObject;
			WorldsObjects[6].GetComponent<UIButtonMessage>().functionName = "OpenLockedWorldMessage";
			
			WorldsObjects[7].GetComponent<UIButtonMessage>().target = this.gameObject;
			WorldsObjects[7].GetComponent<UIButtonMessage>().functionName = "OpenLockedWorldMessage";
			
			WorldsObjects[8].GetComponent<UIButtonMessage>().target = this.gameObject;
			WorldsObjects[8].GetComponent<UIButtonMessage>().functionName = "OpenLockedWorldMessage";
			
			WorldsObjects[9].GetComponent<UIButtonMessage>().target = this.gameObject;
			WorldsObjects[9].GetComponent<UIButtonMessage>().functionName = "OpenLockedWorldMessage";
			
		}
	}

	
	/// <summary>
	/// Refreshes mMenu.Worlds and builds the world buttons as Start does. RepositionWorlds then
	/// lays them out and makes the panel visible again.
	/// </summary>
	public void GetWorlds() {
		
		mMenu.getWorlds ();
		for (int i = 0; i < mMenu.Worlds.Count; i++) {
			GameObject go = Instantiate(WorldItem) as GameObject;
			go.transform.parent = WorldsParent.transform;
			WorldsObjects.Add(go);
			go.transform.localScale = Vector3.one;
			
			go.transform.FindChild("WorldTitle").gameObject.GetComponent<HAMArabicText>().text = mMenu.Worlds[i].Title;
			go.transform.FindChild("WorldTitle").gameObject.GetComponent<HAMArabicText>().ConvertText();
			go.GetComponent<WorldItem>().id = mMenu.Worlds[i].id;
			go.GetComponent<WorldItem>().title = mMenu.Worlds[i].Title;
			go.GetComponent<WorldItem>().starsToUnlock = mMenu.Worlds[i].StarsToUnlock;
			go.GetComponent<WorldItem>().icon = mMenu.Worlds[i].Icon;
			go.GetComponent<WorldItem>().unlocked = mMenu.Worlds[i].Unlocked;
			go.GetComponent<WorldItem>().premium = mMenu.Worlds[i].Premium;
			go.GetComponent<WorldItem>().red = mMenu.Worlds[i].red;
			go.GetComponent<WorldItem>().green = mMenu.Worlds[i].green;
			go.GetComponent<WorldItem>().blue = mMenu.Worlds[i].blue;
			go.GetComponent<WorldItem>().PremiumLevel = mMenu.Worlds[i].PremiumLevel;

			if (go.GetComponent<WorldItem>().unlocked == 0) {
				go.transform.FindChild ("Lock").gameObject.SetActive (true);
				go.transform.FindChild ("Pyramid").gameObject.GetComponent<UISprite> ().color = new Color (100f / 255f, 100f / 255f, 100f / 255f);
				go.transform.FindChild ("Background").gameObject.GetComponent<UISprite> ().color = new Color (100f / 255f, 100f / 255f, 100f / 255f);
				go.transform.FindChild ("WorldTitle").gameObject.GetComponent<UILabel> ().color = new Color (152f / 255f, 152f / 255f, 152f / 255f);
				go.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go.GetComponent<UIButtonMessage> ().functionName = "OpenLockedWorldMessage";
				go.transform.FindChild ("WorldScore").gameObject.SetActive (false);
			} else {
				go.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go.GetComponent<UIButtonMessage> ().functionName = "LoadWorld";
				go.transform.FindChild ("WorldScore").gameObject.SetActive (true);
				go.transform.FindChild ("WorldScore").transform.FindChild ("Score").gameObject.GetComponent<UILabel> ().text = DatabaseGetter.GetWorldScoreByWorldId (i + 1).ToString ();
			}
			if (go.GetComponent<WorldItem>().premium == 1)
			{
			}
			else
			{
				go.transform.FindChild("Pyramid").gameObject.GetComponent<UISprite>().color= new Color(go.GetComponent<WorldItem>().red/255f,go.GetComponent<WorldItem>().green/255f,go.GetComponent<WorldItem>().blue/255f);
				
			}
			go.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = go.GetComponent<WorldItem>().icon;
			WorldsParent.GetComponent<UIGrid>().Reposition();
			JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
		}
		
		StartCoroutine ("RepositionWorlds");
	}

	/// <summary>
	/// Waits briefly before repositioning so the new children are in place. After another 0.1 s it
	/// restores the panel alpha that LoadWorld set to 0.
	/// </summary>
	private IEnumerator RepositionWorlds()
	{

		yield return new WaitForSeconds (0.001f);
		WorldsParent.GetComponent<UIGrid> ().Reposition ();
		
		yield return new WaitForSeconds (0.1f);
		WorldsParent.GetComponent<UIPanel> ().alpha = 1;
	}
	
	public void DeleteWorlds() {
		foreach (Transform child in WorldsParent.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Target of unlocked world buttons, called with the clicked button. It hides and destroys the
	/// world buttons, reads the world id from that button and builds one level button per level.
	/// </summary>
	private void LoadWorld(GameObject go)
	{
		mMenu.LoadLevels();
		WorldsParent.GetComponent<UIPanel> ().alpha = 0;
		foreach (Transform child in WorldsParent.transform) {
			Destroy(child.gameObject);
			WorldsObjects.Clear();
		} 
		// The id is read from go, the clicked button, so destroying the world buttons above does
		// not affect it in this frame.
		CurrentWorld = go.GetComponent<WorldItem> ().id;
		
		Levels = DatabaseGetter.getLevelsByWorldId(CurrentWorld);
		
		for (int i = 0; i < Levels.Count; i++) {
			GameObject go2 = Instantiate(LevelItem) as GameObject;
			go2.transform.parent = LevelsParent.transform;
			go2.transform.localScale = Vector3.one;
			go2.GetComponent<LevelItem>().id = Levels[i].id;
			go2.GetComponent<LevelItem>().unlocked = Levels[i].Unlocked;
			go2.GetComponent<LevelItem>().worldId = Levels[i].WorldId;
			go2.GetComponent<LevelItem>().levelNumber = Levels[i].LevelNumber;
			go2.GetComponent<LevelItem>().score = Levels[i].Score;
			go2.GetComponent<LevelItem>().QuestionsNumber = Levels[i].QuestionsNumber;
			go2.GetComponent<LevelItem>().EasyQuestions = Levels[i].EasyQuestions;
			go2.GetComponent<LevelItem>().MediumQuestions = Levels[i].MediumQuestions;
			go2.GetComponent<LevelItem>().HardQuestions = Levels[i].HardQuestions;
			
			go2.GetComponent<UIButtonMessage>().target = this.gameObject;
			go2.GetComponent<UIButtonMessage>().functionName = "LoadLevel";
			go2.transform.FindChild("LevelNumber").gameObject.GetComponent<UILabel>().text = Levels[i].LevelNumber.ToString();
			// An unlocked level shows its number and 0 to 3 stars; any other star value leaves the
			// prefab's stars as they are.
			if (Levels[i].Unlocked == 1) {
				
				go2.gameObject.GetComponent<UISprite>().color = new Color(1f,1f,1f,1f);
				go2.transform.FindChild("LevelNumber").gameObject.SetActive (true);
				go2.transform.FindChild("Stars").gameObject.SetActive(true);
				go2.transform.FindChild("Lock").gameObject.SetActive(false);
				
				if(Levels[i].Stars == 0)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 1)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 2)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 3)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(true);
				}
				// Compares the current level id modulo 10 with the button position. For example,
				// level 23 highlights and pulses the button at index 3.
				if(GameManager.instance.currentLevel % 10 == i )
				{
					go2.transform.FindChild("Highlight").gameObject.SetActive(true);
					go2.GetComponent<TweenScale>().enabled = true;
				}

				
			} else {
				go2.transform.FindChild("LevelNumber").gameObject.SetActive (false);
				
				go2.transform.FindChild("Stars").gameObject.SetActive(false);
				go2.transform.FindChild("Lock").gameObject.SetActive(true);
				// Locked levels are dimmed to 0.4 grey and show only the lock.
				go2.gameObject.GetComponent<UISprite>().color = new Color(0.4f,0.4f,0.4f);
			}
			LevelsParent.GetComponent<UIGrid>().Reposition();
			JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
		}

	}
	/// <summary>
	/// Rebuilds the level buttons of CurrentWorld from fresh database data, with the same star and
	/// highlight rules as LoadWorld, then updates the journey score and repositions the grid.
	/// </summary>
	public void UpdateLevels()
	{
		Levels = DatabaseGetter.getLevelsByWorldId(CurrentWorld);
		
		for (int i = 0; i < Levels.Count; i++) {
			GameObject go2 = Instantiate(LevelItem) as GameObject;
			go2.transform.parent = LevelsParent.transform;
			go2.transform.localScale = Vector3.one;
			go2.GetComponent<LevelItem>().id = Levels[i].id;
			go2.GetComponent<LevelItem>().unlocked = Levels[i].Unlocked;
			go2.GetComponent<LevelItem>().worldId = Levels[i].WorldId;
			go2.GetComponent<LevelItem>().levelNumber = Levels[i].LevelNumber;
			go2.GetComponent<LevelItem>().score = Levels[i].Score;
			go2.GetComponent<LevelItem>().QuestionsNumber = Levels[i].QuestionsNumber;
			go2.GetComponent<LevelItem>().EasyQuestions = Levels[i].EasyQuestions;
			go2.GetComponent<LevelItem>().MediumQuestions = Levels[i].MediumQuestions;
			go2.GetComponent<LevelItem>().HardQuestions = Levels[i].HardQuestions;
			
			go2.GetComponent<UIButtonMessage>().target = this.gameObject;
			go2.GetComponent<UIButtonMessage>().functionName = "LoadLevel";
			go2.transform.FindChild("LevelNumber").gameObject.GetComponent<UILabel>().text = Levels[i].LevelNumber.ToString();
			if (Levels[i].Unlocked == 1) {
				
				
				go2.transform.FindChild("LevelNumber").gameObject.SetActive (true);
				go2.transform.FindChild("Stars").gameObject.SetActive(true);
				go2.transform.FindChild("Lock").gameObject.SetActive(false);
				
				if(Levels[i].Stars == 0)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 1)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(false);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 2)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(false);
				}
				if(Levels[i].Stars == 3)
				{
					go2.transform.FindChild("Stars").transform.FindChild("Star1").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star2").gameObject.SetActive(true);
					go2.transform.FindChild("Stars").transform.FindChild("Star3").gameObject.SetActive(true);
				}
				
				if(GameManager.instance.currentLevel % 10 == i )
				{
					go2.transform.FindChild("Highlight").gameObject.SetActive(true);
					go2.GetComponent<TweenScale>().enabled = true;
				}
				
				
			} else {
				go2.transform.FindChild("LevelNumber").gameObject.SetActive (false);
				
				go2.transform.FindChild("Stars").gameObject.SetActive(false);
				go2.transform.FindChild("Lock").gameObject.SetActive(true);
				go2.gameObject.GetComponent<UISprite>().color = new Color(0.4f,0.4f,0.4f);
			}
			LevelsParent.GetComponent<UIGrid>().Reposition();
			
		}
		JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
		LevelsParent.GetComponent<UIGrid>().Reposition();
		Debug.Log("repositioning Levels");
		
	}

	public void UnloadWorld()
	{
		foreach (Transform child in LevelsParent.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Ignores taps on locked levels. For an unlocked one it records the level id in GameManager
	/// and creates the progress prefab that matches the level's question count.
	/// </summary>
	private void LoadLevel(GameObject go)
	{
		if (go.GetComponent<LevelItem> ().unlocked == 1) {
			GameManager.instance.currentLevel = go.GetComponent<LevelItem> ().id;
			CurrentLevelObject = go;
			mMenu.JourneyGameStart ();
			CurrentQuestion = 0;
			CorrectEasyAnswers 		= 0;
			CorrectMediumAnswers 	= 0;
			CorrectHardAnswers 		= 0;
			
			
			// Only counts of 5, 10, 15 and 20 create a prefab; any other count leaves
			// QuestionsPrefab and CurrentLevelQuestionsNumber unchanged.
			if (go.GetComponent<LevelItem> ().QuestionsNumber == 5) {
				CurrentLevelQuestionsNumber = 5;
				QuestionsPrefab = Instantiate (Questions5) as GameObject;
				// LoseCall, CorrectAnswer, Skip and ProceedInLevel find this instance by the name
				// "Questions".
				QuestionsPrefab.name = "Questions";
				QuestionsPrefab.transform.parent = JourneyQuestions.transform;
				QuestionsPrefab.transform.localScale = Vector3.one;
				QuestionsPrefab.transform.localPosition = Vector3.zero;
			}
			if (go.GetComponent<LevelItem> ().QuestionsNumber == 10) {
				CurrentLevelQuestionsNumber = 10;
				QuestionsPrefab = Instantiate (Questions10) as GameObject;
				QuestionsPrefab.name = "Questions";
				QuestionsPrefab.transform.parent = JourneyQuestions.transform;
				QuestionsPrefab.transform.localScale = Vector3.one;
				QuestionsPrefab.transform.localPosition = Vector3.zero;
				// The 10, 15 and 20 question layouts are hooked to the drag area so they can
				// scroll; the 5 question layout is not.
				JourneyQuestions.transform.FindChild ("QuestionsDrag").gameObject.GetComponent<UIDragScrollView> ().scrollView = QuestionsPrefab.GetComponent<UIScrollView> ();
				Debug.Log ("Load 10");
			}
			if (go.GetComponent<LevelItem> ().QuestionsNumber == 15) {
				CurrentLevelQuestionsNumber = 15;
				QuestionsPrefab = Instantiate (Questions15) as GameObject;
				QuestionsPrefab.name = "Questions";
				QuestionsPrefab.transform.parent = JourneyQuestions.transform;
				QuestionsPrefab.transform.localScale = Vector3.one;
				QuestionsPrefab.transform.localPosition = Vector3.zero;
				JourneyQuestions.transform.FindChild ("QuestionsDrag").gameObject.GetComponent<UIDragScrollView> ().scrollView = QuestionsPrefab.GetComponent<UIScrollView> ();
			}
			if (go.GetComponent<LevelItem> ().QuestionsNumber == 20) {
				CurrentLevelQuestionsNumber = 20;
				QuestionsPrefab = Instantiate (Questions20) as GameObject;
				QuestionsPrefab.name = "Questions";
				QuestionsPrefab.transform.parent = JourneyQuestions.transform;
				QuestionsPrefab.transform.localScale = Vector3.one;
				QuestionsPrefab.transform.localPosition = Vector3.zero;
				JourneyQuestions.transform.FindChild ("QuestionsDrag").gameObject.GetComponent<UIDragScrollView> ().scrollView = QuestionsPrefab.GetComponent<UIScrollView> ();
			}
			JourneyScoreLabel.GetComponent<UILabel>().text = GameManager.instance.GetJourneyScore();
		}
	}
	public void UnloadLevel()
	{
		Destroy (QuestionsPrefab);
	}
	/// <summary>
	/// Entry point for each question, with p in the same [theme, difficulty, doubleScore] form as
	/// GetNextQuestion. It refreshes the score, shows the question number counted from 1 and clears
	/// lost before the question is fetched.
	/// </summary>
	public void OpenQuestion(List<int> p)
	{
		ScoreLabel.GetComponent<UILabel>().text = Score.ToString();
		lost = false;
		WrongBanner.SetActive (false);
		PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
		StopCoroutine("AnimateThemeTimer1");
		InGameLevelNumberLabel.GetComponent<UILabel>().text = (CurrentQuestion + 1).ToString();
		QuestionLabel.GetComponent<UILabel> ().text = string.Empty;

		Timer.GetComponent<UISlider> ().value = 1;
		
		mMenu.JourneyQuestionStart ();

		StartCoroutine ("GetNextQuestion",p);

	}
	
	/// <summary>
	/// Checked by GetNextQuestion after a draw; nothing in this class sets it to false.
	/// </summary>
	public bool getQuestion = true;
	/// <summary>
	/// Candidate-list indexes of the first and second miss in the current streak, with -1 meaning
	/// none. GetNewQuestion redraws when it lands on either one.
	/// </summary>
	public int firstWrongId = -1;
	public int secondWrongId = -1;
	/// <summary>
	/// Clears the per-question powerup flags. It then filters the theme list to unanswered
	/// questions of the given difficulty, reloads the pools when needed and draws a random
	/// candidate. Finally it decrypts and shows the question, builds three answer buttons and locks
	/// answering during the fade-in.
	/// </summary>
	private void GetNewQuestion(List<QuestionInfo> themeList, int difficulty)
	{
		PowerupsParent.GetComponent<UIPanel> ().alpha = 0;
		EliminateUsed = false;
		FreezeUsed = false;
		PowerupUsed = false;

		int previousRandomQuestion = currentRandomQuestion;
		
		QuestionLabel.GetComponent<UILabel> ().text = string.Empty;

		if (mMenu.QuestionsHistory.Count > 0) {
			Debug.Log("History Available Questions : "+mMenu.QuestionsHistory.Count);
		}
		if (mMenu.QuestionsLiterature.Count > 0) {
			Debug.Log("Literature Available Questions : "+mMenu.QuestionsLiterature.Count);
		}
		if (mMenu.QuestionsSports.Count > 0) {
			Debug.Log("Sports Available Questions : "+mMenu.QuestionsSports.Count);
		}
		if (mMenu.QuestionsArts.Count >0) {
			Debug.Log("Arts Available Questions : "+mMenu.QuestionsArts.Count);
		}
		if (mMenu.QuestionsGeo.Count > 0) {
			Debug.Log("Geography Available Questions : "+mMenu.QuestionsGeo.Count);
		}
		if (mMenu.QuestionsScience.Count > 0) {
			Debug.Log("Science Available Questions : "+mMenu.QuestionsScience.Count);
		}
		// Only questions that match the difficulty and have answered == 0 are candidates.
		List<QuestionInfo> newLevelQuestions = new List<QuestionInfo> ();
		// Matching entries are appended in list order, so an index into this list shifts whenever
		// the theme list changes.
		for (int i = 0; i < themeList.Count; i++) {
			if(themeList[i].difficulty == difficulty)
			{
				if(themeList[i].answered == 0)
					newLevelQuestions.Add(themeList[i]);
			}
		}
		// The draw below needs a candidate whose index is not one of the last missed ones.
		bool drawable = false;
		// For example, with two candidates and the excluded indexes 0 and 1, no index qualifies
		// and drawable stays false.
		for (int i = 0; i < newLevelQuestions.Count; i++)
			drawable = drawable || (i != firstWrongId && i != secondWrongId);

		// If any of the six theme pools holds five or fewer questions, or the theme has no
		// candidate to draw, all answered flags are reset, the pools are reloaded, and the pick
		// is retried from the reloaded pool of the current theme.
		if (mMenu.QuestionsHistory.Count <= 5 || mMenu.QuestionsLiterature.Count <=5 || mMenu.QuestionsSports.Count <=5 || mMenu.QuestionsArts.Count <=5 || mMenu.QuestionsGeo.Count <=5 || mMenu.QuestionsScience.Count <=5 || !drawable) 
		{
			Debug.Log("We Need to Restart the Database");
			DatabaseGetter.updateQuestionsAnswered();
			mMenu.ResetQuestions();
			// Themes are indexed as CurrentTheme - 1 in the same order as the switch in
			// GetNextQuestion, so theme 3 picks QuestionsScience. The retry ends only once every
			// reloaded list holds more than five questions and a drawable candidate exists.
			GetNewQuestion(new List<QuestionInfo>[] { mMenu.QuestionsHistory, mMenu.QuestionsGeo, mMenu.QuestionsScience, mMenu.QuestionsArts, mMenu.QuestionsSports, mMenu.QuestionsLiterature } [CurrentTheme - 1], difficulty);
		}
		else
		{
			// The upper bound of the integer Random.Range is exclusive, so the index falls in 0 to
			// Count-1.
			currentRandomQuestion = Random.Range (0, newLevelQuestions.Count);
			Debug.Log ("First Random "+firstWrongId);
			Debug.Log ("Second Random "+secondWrongId);
			Debug.Log ("New Random "+currentRandomQuestion);
			// The drawable check above guarantees an index outside the excluded pair, so the
			// redraws end. For example, with three candidates and excluded indexes 0 and 2, only
			// index 1 is accepted.
			if(firstWrongId == currentRandomQuestion || secondWrongId == currentRandomQuestion)
			{
				Debug.Log ("Duplicate get new question");
				GetNewQuestion(themeList, difficulty);
			}
			else
			{
				CurrentQuestionId = newLevelQuestions [currentRandomQuestion].id;
				// The stored text is decrypted with the helper's key before HAMArabicText converts
				// it for display.
				QuestionLabel.GetComponent<HAMArabicText> ().text = xxtea.XxteaDecryptFromBase64 (newLevelQuestions [currentRandomQuestion].question, xxtea.XXTEAKey);
				QuestionLabel.GetComponent<HAMArabicText> ().ConvertText ();
				QuestionLabel.GetComponent<TweenScale> ().enabled = true;
				QuestionLabel.GetComponent<TweenScale> ().ResetToBeginning ();
				QuestionLabel.GetComponent<TweenAlpha> ().enabled = true;
				QuestionLabel.GetComponent<TweenAlpha> ().ResetToBeginning ();
				
				Answers.Clear ();
				AnswersObjects.Clear ();
				
				foreach (Transform child in AnswersParent.transform) {
					Destroy (child.gameObject);
				}
				
				
				
				// Answers keeps the stored, still encrypted strings, while each button label gets
				// the decrypted text.
				Answers.Add (newLevelQuestions [currentRandomQuestion].trueanswer);
				GameObject go2 = Instantiate (AnswerItem) as GameObject;
				go2.transform.parent = AnswersParent.transform;
				go2.transform.localScale = Vector3.one;
				// The CorrectAnswer value of 1 on the Answer component is what Eliminate and
				// ShowCorrectAnswer use to tell this button apart from the wrong ones.
				go2.GetComponent<Answer> ().CorrectAnswer = 1;
				go2.transform.FindChild ("Label").gameObject.GetComponent<HAMArabicText> ().text = xxtea.XxteaDecryptFromBase64 (newLevelQuestions [currentRandomQuestion].trueanswer, xxtea.XXTEAKey);
				go2.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go2.GetComponent<UIButtonMessage> ().functionName = "CorrectAnswer";
				// The buttons start fully transparent so that their TweenAlpha, delayed by 3 s
				// below, can fade them in.
				go2.GetComponent<UISprite> ().color = new Color (1, 1, 1, 0);
				AnswersObjects.Add (go2);
				AnswersObjects [0].transform.localPosition = new Vector3 (0, 0, 0);
				
				Answers.Add (newLevelQuestions [currentRandomQuestion].false1);
				GameObject go3 = Instantiate (AnswerItem) as GameObject;
				go3.transform.parent = AnswersParent.transform;
				go3.transform.localScale = Vector3.one;
				go3.GetComponent<Answer> ().CorrectAnswer = 0;
				go3.transform.FindChild ("Label").gameObject.GetComponent<HAMArabicText> ().text = xxtea.XxteaDecryptFromBase64 (newLevelQuestions [currentRandomQuestion].false1, xxtea.XXTEAKey);
				go3.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go3.GetComponent<UIButtonMessage> ().functionName = "FalseAnswer";
				go3.GetComponent<UISprite> ().color = new Color (1, 1, 1, 0);
				AnswersObjects.Add (go3);
				AnswersObjects [1].transform.localPosition = new Vector3 (0, -130, 0); 
				
				Answers.Add (newLevelQuestions [currentRandomQuestion].false2);
				GameObject go4 = Instantiate (AnswerItem) as GameObject;
				go4.transform.parent = AnswersParent.transform;
				go4.transform.localScale = Vector3.one;
				go4.GetComponent<Answer> ().CorrectAnswer = 0;
				go4.transform.FindChild ("Label").gameObject.GetComponent<HAMArabicText> ().text = xxtea.XxteaDecryptFromBase64 (newLevelQuestions [currentRandomQuestion].false2, xxtea.XXTEAKey);
				go4.GetComponent<UIButtonMessage> ().target = this.gameObject;
				go4.GetComponent<UIButtonMessage> ().functionName = "FalseAnswer";
				go4.GetComponent<UISprite> ().color = new Color (1, 1, 1, 0);
				AnswersObjects.Add (go4);
				AnswersObjects [2].transform.localPosition = new Vector3 (0, -260, 0);
				
				// After shuffling, names and positions are reassigned by the new order. This puts
				// the correct answer in a random slot and overrides the positions set above.
				ReshuffleList (AnswersObjects);
				AnswersObjects [0].name = "1-Answer";
				AnswersObjects [1].name = "2-Answer";
				AnswersObjects [2].name = "3-Answer";
				
				AnswersObjects [0].transform.localPosition = new Vector3 (0, 0, 0);
				AnswersObjects [0].GetComponent<TweenAlpha> ().delay = 3;
				AnswersObjects [1].transform.localPosition = new Vector3 (0, -130, 0);
				AnswersObjects [1].GetComponent<TweenAlpha> ().delay = 3;
				AnswersObjects [2].transform.localPosition = new Vector3 (0, -260, 0);
				AnswersObjects [2].GetComponent<TweenAlpha> ().delay = 3;
				PowerupsParent.GetComponent<TweenAlpha> ().ResetToBeginning ();
				PowerupsParent.GetComponent<TweenAlpha> ().enabled = true;
				
				// The counts are read again from GameManager for each question, so purchases made
				// elsewhere show up.
				FreezeCounter = GameManager.instance.GetFreeze();
				SkipCounter = GameManager.instance.GetSkip();
				EliminateCounter = GameManager.instance.GetEliminate();
				
				FreezeCounterLabel.text = FreezeCounter.ToString();
				SkipCounterLabel.text = SkipCounter.ToString();
				EliminateCounterLabel.text = EliminateCounter.ToString();
				NGUITools.PlaySound(QuestionShowSound);
				// Locks every answer path until CanAnswer runs 3.2 s later, just after the 3 s
				// fade-in delay.
				AlreadyAnswered = true;
				Invoke("CanAnswer",3.2f);
				
			}
		}
	}
	private void CanAnswer()
	{
		AlreadyAnswered = false;
		
	}
	
	/// <summary>
	/// Fisher–Yates shuffle in place. Each step swaps position t with a random position from t to
	/// the end, because the integer upper bound is exclusive. For three items, t=0 picks from 0 to
	/// 2 and t=1 from 1 to 2.
	/// </summary>
	private void ReshuffleList(List<GameObject> answers)
	{
		for (int t = 0; t < answers.Count; t++ )
		{
			GameObject tmp = answers[t];
			int r = Random.Range(t, answers.Count);
			answers[t] = answers[r];
			answers[r] = tmp;
		}
	}
	
	/// <summary>
	/// Drains the slider from 1 to 0 and then calls TimerFinish. Each pass first waits in _sync, so
	/// it stops advancing while FreezeTimer is true.
	/// </summary>
	private IEnumerator AnimateThemeTimer1() {
		float i = 0.0f;
		float rate = 1/QuestionTime;
		while (i <= 1) {
			yield return _sync();
			// Each pass adds one frame's deltaTime divided by QuestionTime. At 60 fps and 20 s
			// that is about 0.016 / 20, or 0.0008.
			i += (rate * Time.deltaTime);
			Timer.GetComponent<UISlider> ().value = Mathf.Lerp (1, 0, i);
			
			yield return new WaitForSeconds( rate * Time.deltaTime);
		}
		i = 0;
		
		// Only a run that is not stopped by name elsewhere reaches TimerFinish.
		TimerFinish ();
	}
	/// <summary>
	/// Moves the slider from its current value back to 1 at a rate of 1/1.5 per second of
	/// deltaTime, and like the countdown it stalls while FreezeTimer is true.
	/// </summary>
	IEnumerator ResetTimer() {
		float i = 0.0f;
		float from 		= Timer.GetComponent<UISlider> ().value;
		float rate = 1/1.5f;
		while (i <= 1) {
			yield return _sync();
			i += (rate * Time.deltaTime);
			Timer.GetComponent<UISlider> ().value = Mathf.Lerp(from, 1, i);
			yield return new WaitForSeconds( rate * Time.deltaTime);
		}
		i = 1;
	}
	
	/// <summary>
	/// Its CameraShake is triggered by Eliminate.
	/// </summary>
	public 	GameObject 	MCamera;
	public	GameObject FreezeEffect;
	
	/// <summary>
	/// Needs at least one freeze left and no powerup used on this question. It pauses the countdown
	/// through FreezeTimer, plays the effect and starts the cooldown visuals.
	/// </summary>
	public void Freeze(GameObject go)
	{
		if (FreezeCounter>0) {
			
			if (!FreezeUsed && !PowerupUsed) {
				FreezeEffect.SetActive(true);
				FreezeEffect.GetComponent<TweenScale>().enabled = true;
				FreezeEffect.GetComponent<TweenScale>().ResetToBeginning();
				NGUITools.PlaySound (FreezeSound);
				go.transform.FindChild("Particle").gameObject.particleSystem.Play();
				PowerupUsed = true;
				PowerupsParent.GetComponent<UIPanel> ().alpha = 0.6f;
				FreezeUsed = true;
				
				FreezeCounter--;
				FreezeCounterLabel.text = FreezeCounter.ToString();
				// The remaining count is written to PlayerPrefs and saved right away.
				PlayerPrefs.SetInt("FreezeCounter",FreezeCounter);
				PlayerPrefs.Save();
				FreezeTimer = true;
				StartCoroutine("AnimateFreezeCooldown");
				// Unfreeze at 10 s matches the cooldown animation below. Its fill drops by 0.1 per
				// second, from 1 to 0, in 10 s. A pending Unfreeze of an earlier freeze is dropped
				// first, so it cannot end this one early.
				CancelInvoke("Unfreeze");
				Invoke("Unfreeze",10f);
			}
		}
		
		
	}
	/// <summary>
	/// Counts i down from 1 at 0.1 per second of deltaTime. The cooldown fill equals i, and the red
	/// channel of both backgrounds goes from 0.7 back to 1; for example, i = 0.5 gives 0.85.
	/// </summary>
	private IEnumerator AnimateFreezeCooldown(){
		
		float i = 1.0f;
		float rate = 0.1f;
		while (i >= 0)
		{
			i -= (rate * Time.deltaTime);
			FreezePowerupObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().fillAmount = Mathf.Lerp(0, 1, i);
			FreezeBackground.GetComponent<UITexture>().color = new Color(Mathf.Lerp(1, 0.7f, i),1f,1f);
			FreezeQuestionBackground.GetComponent<UISprite>().color =new Color(Mathf.Lerp(1, 0.7f, i),1f,1f);
			yield return new WaitForSeconds( rate * Time.deltaTime);
		}
		
		
		Debug.Log("Freeze Finished");
		
	}
	/// <summary>
	/// Plays the thaw sound only if the effect is still showing. It then hides the effect, unpauses
	/// the countdown and frees the freeze flag.
	/// </summary>
	public void Unfreeze()
	{
		if(FreezeEffect.gameObject.activeInHierarchy)
		{
			NGUITools.PlaySound(FreezeSound,1,0.8f);
			
		}
		FreezeEffect.SetActive(false);
		FreezeTimer = false;
		FreezeUsed = false;
	}
	
	/// <summary>
	/// Needs at least one eliminate left and no powerup used on this question. It picks one wrong
	/// answer at random, disables its collider so it cannot be tapped and slides it 800 units to
	/// the right.
	/// </summary>
	public void Eliminate(GameObject go)
	{
		if (EliminateCounter>0) {
			
			if (!EliminateUsed && !PowerupUsed) {
				EliminateUsed = true;
				PowerupUsed = true;
				
				go.transform.FindChild("Particle").gameObject.particleSystem.Play();
				PowerupsParent.GetComponent<UIPanel> ().alpha = 0.6f;
				
				if(GameManager.instance.GetVibrateSettings())
				{
					Handheld.Vibrate();
				}
				
				MCamera.GetComponent<CameraShake>().shakeNow = true;
				NGUITools.PlaySound (eliminateSound);
				
				EliminateCounter--;
				EliminateCounterLabel.text = EliminateCounter.ToString();
				PlayerPrefs.SetInt("EliminateCounter",EliminateCounter);
				PlayerPrefs.Save();
				
				List<GameObject> toDestroy = new List<GameObject>() ;
				
				// Collects every button whose Answer.CorrectAnswer is 0; after GetNewQuestion
				// there are two.
				for(int i = 0; i< AnswersObjects.Count;i++)
				{
					if(AnswersObjects[i].GetComponent<Answer>().CorrectAnswer == 0)
					{
						toDestroy.Add(AnswersObjects[i]);
					}
				}
				// With two wrong answers, the exclusive upper bound gives 0 or 1.
				int rand = Random.Range(0,toDestroy.Count);
				toDestroy[rand].GetComponent<TweenPosition>().delay = 0f;
				toDestroy[rand].collider.enabled = false;
				TweenPosition.Begin(toDestroy[rand],0.4f,new Vector3(toDestroy[rand].transform.localPosition.x+800,
				                                                     toDestroy[rand].transform.localPosition.y,
				                                                     toDestroy[rand].transform.localPosition.z ));
			}
		}
		
	}
	
	/// <summary>
	/// Turns the correct button green and gives the others the false sprite while fading them from
	/// alpha 1 to 0.
	/// </summary>
	private void ShowCorrectAnswer()
	{
		for (int i = 0; i < AnswersObjects.Count; i++) {
			if(AnswersObjects[i].GetComponent<Answer>().CorrectAnswer==1)
			{
				AnswersObjects [i].GetComponent<UISprite> ().spriteName = "Answer_Background_Correct";
			}
			else
			{
				AnswersObjects [i].GetComponent<UISprite> ().spriteName = "Answer_Background_False";
				AnswersObjects[i].GetComponent<TweenAlpha>().from =  1;
				AnswersObjects[i].GetComponent<TweenAlpha>().to =  0;
				AnswersObjects[i].GetComponent<TweenAlpha>().ResetToBeginning();
				AnswersObjects[i].GetComponent<TweenAlpha>().enabled  = true;
			}
		}
	}
	
	/// <summary>
	/// Needs at least one skip left, an open question and no powerup used yet. It scores the
	/// question as if answered correctly and moves the level on.
	/// </summary>
	private void Skip(GameObject go)
	{
		if (SkipCounter>0) {
			// AlreadyAnswered blocks a skip during the 3.2 s fade-in and after an answer.
			if (!AlreadyAnswered  && !PowerupUsed) 
			{
				FreezeTimer = true;
				PowerupUsed = true;
				firstWrongId		= -1;
				secondWrongId		= -1;
			
				
				PowerupsParent.GetComponent<UIPanel> ().alpha = 0.6f;
				NGUITools.PlaySound (skipSound);
				SkipCounter--;
				SkipCounterLabel.text = SkipCounter.ToString();
				PlayerPrefs.SetInt("SkipCounter",SkipCounter);
				PlayerPrefs.Save();
				go.transform.FindChild("Particle").gameObject.particleSystem.Play();
				go.transform.FindChild("Particle2").gameObject.particleSystem.Play();
				
				// FreezeTimer was set just above, so the score uses the seconds left at the moment
				// of the skip.
				CalculateQuestionScore ();
				
				QuestionLabel.GetComponent<UILabel> ().text = string.Empty;
				AlreadyAnswered = true; 
				
				if (CurrentQuestion == 4 || CurrentQuestion == 9 || CurrentQuestion == 14) {
					UnityEngine.Debug.Log ("CHECK POINT - Current Question : " + CurrentQuestion);
					JourneyQuestions.transform.FindChild("Questions").gameObject.GetComponent<QuestionsProgress>().CheckpointScore = Score;
				}
				

				// Slides all three buttons 800 units to the right, using the x position of the
				// first button for each of them.
				TweenPosition.Begin (AnswersObjects [0], 0.4f, new Vector3 (AnswersObjects [0].transform.localPosition.x + 800, AnswersObjects [0].transform.localPosition.y, AnswersObjects [0].transform.localPosition.z));
				TweenPosition.Begin (AnswersObjects [1], 0.4f, new Vector3 (AnswersObjects [0].transform.localPosition.x + 800, AnswersObjects [1].transform.localPosition.y, AnswersObjects [1].transform.localPosition.z));
				TweenPosition.Begin (AnswersObjects [2], 0.4f, new Vector3 (AnswersObjects [0].transform.localPosition.x + 800, AnswersObjects [2].transform.localPosition.y, AnswersObjects [2].transform.localPosition.z)); 
				
				// The checkpoint test above runs before this increment, matching the order in
				// CorrectAnswer.
				CurrentQuestion++;
				DatabaseGetter.updateQuestionAnswered (CurrentQuestionId);
				
				switch (CurrentTheme)
				{
				case 1:
				{
					mMenu.QuestionsHistory.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				case 2:
				{
					mMenu.QuestionsGeo.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				case 3:
				{
					mMenu.QuestionsScience.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				case 4:
				{
					mMenu.QuestionsArts.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				case 5:
				{
					mMenu.QuestionsSports.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				case 6:
				{
					mMenu.QuestionsLiterature.RemoveAll(q => q.id == CurrentQuestionId);
					break;
				}
				}
				
				StartCoroutine("ProceedInLevel");
				IncorrectAnswers = 0;
				WrongIcons [0].SetActive (false);
				WrongIcons [1].SetActive (false);
				WrongIcons [2].SetActive (false);
			}
		}
		
	}
	/// <summary>
	/// Logs only when the pause flag is true.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(paused)
		{
			Debug.Log("Game Opened Again");
		}
	}
	void OnApplicationQuit()
	{
		Debug.Log("Application Quit");
		
	}
	/// <summary>
	/// Hides the in-game store, shows the answers again and unpauses the countdown.
	/// </summary>
	void CloseInGameStore()
	{
		FreezeTimer = false;
		StoreInGame.SetActive(false);
		AnswersParent.SetActive(true);
	}
	/// <summary>
	/// Passes straight through to DatabaseGetter.resetLevels.
	/// </summary>
	void ResetLevels()
	{
		DatabaseGetter.resetLevels();	
	}
	
	/// <summary>
	/// Starts PauseRoutine as a nested coroutine; a caller that yields the returned Coroutine
	/// resumes only when PauseRoutine finishes.
	/// </summary>
	public	Coroutine _sync() {
		return  StartCoroutine(PauseRoutine());
	}
	
	/// <summary>
	/// Polls at every fixed update while FreezeTimer is true, then waits for the end of the frame.
	/// When not paused it still costs the caller that one end-of-frame wait.
	/// </summary>
	public System.Collections.IEnumerator PauseRoutine() {
		while (FreezeTimer) {
			yield return new WaitForFixedUpdate();
		}	
		yield return new WaitForEndOfFrame();
		
	}
}
