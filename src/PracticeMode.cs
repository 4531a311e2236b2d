/*
 * Runs the single-player practice quiz. On start it lists every theme from DatabaseGetter as a
 * button, and clicking one shows a random question from that theme. The picked question's text and
 * answers are decrypted with XXTEA from Base64. The question is then split over two lines near its
 * middle, and the true answer's button and the two false answers' buttons are shuffled. The first
 * click on an answer marks it and reveals the correct one if wrong, and two seconds later another
 * question from the same theme loads. AlreadyAnswered blocks further clicks until then.
 */
#pragma warning disable 0659
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Community.CsharpSqlite.SQLiteClient;
using System;

public class PracticeMode : MonoBehaviour {


	public GameObject QuestionBackground;
	
	public GameObject ThemeItem;
	
	public GameObject AnswerItem;
	
	public GameObject QuestionPart;
	
	public GameObject ThemesParent;
	
	public GameObject AnswersParent;

	public GameObject PracticeGame;

	public GameObject QuestionPartsParent;

	public GameObject GameMenu;

	/// <summary>
	/// The theme ID set by the clicked button and reused for every following question.
	/// </summary>
	public int CurrentTheme = 0;
	
	public List<ThemeInfo> Themes = new List<ThemeInfo>();

	public List<QuestionInfo> Questions = new List<QuestionInfo>();

	public List<string> Answers = new List<string>();

	public List<GameObject> AnswersObjects = new List<GameObject>();

	public List<HAMArabicText> AnswersLabels = new List<HAMArabicText>();

	/// <summary>
	/// Set by the first answer click and cleared by GetNewQuestion.
	/// </summary>
	public bool AlreadyAnswered = false;

	private XxTeaHelper xxtea = new XxTeaHelper ();



	void Start () {
		
		Themes = DatabaseGetter.getThemes();
		
		for(int i = 0; i < Themes.Count; i ++)
		{
			GameObject theme = Instantiate(ThemeItem) as GameObject;
			
			theme.transform.parent = ThemesParent.transform;
			
			theme.name = Themes[i].ThemeTitle;
			
			theme.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = Themes[i].ThemeTitle;

			
			theme.GetComponent<UISprite>().spriteName = Themes[i].Icon;
			
			theme.transform.localScale = new Vector3(1f,1f,1f);
			
			// UIButtonMessage calls StartGameByTheme on this object and passes the clicked button,
			// whose ThemeButton supplies the ID.
			theme.GetComponent<UIButtonMessage>().target = this.gameObject;
			
			theme.GetComponent<UIButtonMessage>().functionName = "StartGameByTheme";

			theme.GetComponent<ThemeButton>().ThemeId = Themes[i].id;
		}
		
		// Lays out the grid once, after all the theme buttons exist.
		ThemesParent.GetComponent<UIGrid>().Reposition();
		
	}
	
	void StartGameByTheme(GameObject ThemeButton)
	{
		CurrentTheme = ThemeButton.GetComponent<ThemeButton>().ThemeId;
		GetNewQuestion(CurrentTheme);
		GameMenu.GetComponent<MainMenu>().PracticeGameStart();
	}
	
	void GetNewQuestion(int themeid)
	{
		AlreadyAnswered = false;
		// The theme's questions are reloaded on every call, so each pick is uniform over the full
		// set and may repeat.
		Questions = DatabaseGetter.getQuestionsByThemeId(themeid);
		
		if(Questions.Count > 0)
		{
			// The integer upper bound is exclusive, so the index runs from 0 to Count - 1.
			int questionIndex = UnityEngine.Random.Range(0,Questions.Count);
			QuestionInfo picked = Questions[questionIndex];
			picked.question = xxtea.XxteaDecryptFromBase64(picked.question, xxtea.XXTEAKey);
			picked.trueanswer = xxtea.XxteaDecryptFromBase64(picked.trueanswer, xxtea.XXTEAKey);
			picked.false1 = xxtea.XxteaDecryptFromBase64(picked.false1, xxtea.XXTEAKey);
			picked.false2 = xxtea.XxteaDecryptFromBase64(picked.false2, xxtea.XXTEAKey);

			foreach(Transform child in QuestionPartsParent.transform)
			{
				Destroy(child.gameObject);
			}

			// Cuts at the first space at or after the midpoint. For "ab cd ef" (length 8, midpoint
			// 4) the space at index 5 gives "ab cd", and the second line gets " ef".
			string question1 = TruncateAtWord(Questions[questionIndex].question, Questions[questionIndex].question.Length / 2);

			GameObject questionPart1 = Instantiate(QuestionPart) as GameObject;
			questionPart1.transform.parent = QuestionPartsParent.transform;
			questionPart1.transform.localScale = Vector3.one;
			questionPart1.transform.localPosition = new Vector3(0,0,0);
			
			questionPart1.transform.GetComponent<HAMArabicText>().text = question1;

			questionPart1.GetComponent<HAMArabicText>().ConvertText();

			string question2 = Questions[questionIndex].question.Substring(question1.Length, Questions[questionIndex].question.Length - question1.Length);
			
			GameObject questionPart2 = Instantiate(QuestionPart) as GameObject;
			questionPart2.transform.parent = QuestionPartsParent.transform;
			questionPart2.transform.localScale = Vector3.one;
			questionPart2.transform.localPosition = new Vector3(0,-70,0);
			
			questionPart2.transform.GetComponent<HAMArabicText>().text = question2;

			questionPart2.GetComponent<HAMArabicText>().ConvertText();

			// With no space after the midpoint the whole question sits on line one, which moves to
			// -35, halfway between the two line positions.
			if(question2.Length == 0)
			{
				questionPart1.transform.localPosition = new Vector3(0,-35,0);
			}

			Answers.Clear();
			AnswersObjects.Clear();

			foreach(Transform child in AnswersParent.transform)
			{
				Destroy(child.gameObject);
			}

			// Answers keeps the texts unshuffled, with the true answer first. Only the button list
			// is shuffled.
			Answers.Add(Questions[questionIndex].trueanswer);
		
			GameObject correct = Instantiate(AnswerItem) as GameObject;
			
			correct.transform.parent = AnswersParent.transform;
			
			correct.transform.localScale = Vector3.one;

			// ShowCorrectAnswer later looks for this flag to highlight the right button.
			correct.GetComponent<Answer>().CorrectAnswer = 1;

			
			correct.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = Questions[questionIndex].trueanswer;
			
			correct.GetComponent<UIButtonMessage>().target = this.gameObject;
			
			correct.GetComponent<UIButtonMessage>().functionName = "CorrectAnswer";

			AnswersObjects.Add(correct);
			

			Answers.Add(Questions[questionIndex].false1);
			
			GameObject false1 = Instantiate(AnswerItem) as GameObject;
			
			false1.transform.parent = AnswersParent.transform;
			
			false1.transform.localScale = Vector3.one;
			false1.GetComponent<Answer>().CorrectAnswer = 0;

			false1.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = Questions[questionIndex].false1;
			
			false1.GetComponent<UIButtonMessage>().target = this.gameObject;
			
			false1.GetComponent<UIButtonMessage>().functionName = "FalseAnswer";

			AnswersObjects.Add(false1);


			
			Answers.Add(Questions[questionIndex].false2);
			
			GameObject false2 = Instantiate(AnswerItem) as GameObject;
			
			false2.transform.parent = AnswersParent.transform;
			
			false2.transform.localScale = Vector3.one;
			false2.GetComponent<Answer>().CorrectAnswer = 0;

			false2.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = Questions[questionIndex].false2;
			
			false2.GetComponent<UIButtonMessage>().target = this.gameObject;
			
			false2.GetComponent<UIButtonMessage>().functionName = "FalseAnswer";

			AnswersObjects.Add(false2);

			// After shuffling, the names and the positions 0, -160 and -320 follow the display
			// order. These positions are set after the grid repositions, so they are the ones that
			// take effect.
			ReshuffleList(AnswersObjects);

			AnswersObjects[0].name = "1-Answer";
			AnswersObjects[1].name = "2-Answer";
			AnswersObjects[2].name = "3-Answer";

			AnswersParent.GetComponent<UIGrid>().Reposition();

			AnswersObjects[0].transform.localPosition = new Vector3(0,0,0);
			AnswersObjects[1].transform.localPosition = new Vector3(0,-160,0);
			AnswersObjects[2].transform.localPosition = new Vector3(0,-320,0);

			Debug.Log("Length : "+Questions[questionIndex].question.Length);
			
		}
		else
		{
			// With no questions, only the background label changes.
			QuestionBackground.transform.FindChild("Label").gameObject.GetComponent<HAMArabicText>().text = "No Questions Available";
		}
		
		
		
	}

	/// <summary>
	/// Returns the value unchanged if it is null, shorter than length, or has no space at or after
	/// index length. Otherwise it returns the text up to, but not including, the first such space.
	/// </summary>
	public static string TruncateAtWord(string value, int length)
	{
		if (value == null || value.Length < length || value.IndexOf(" ", length) == -1)
			return value;
		
		return value.Substring(0, value.IndexOf(" ", length));
	}
	
	void CorrectAnswer(GameObject Button)
	{
		// Only the first click per question counts. Later clicks do nothing until the next
		// question loads.
		if(!AlreadyAnswered)
		{
			AlreadyAnswered = true;
			Button.GetComponent<UISprite>().spriteName = "Answer_Background_Correct";
			Debug.Log("CORRECT");
			StartCoroutine("GetNextQuestion");
		}
		
	}

	void FalseAnswer(GameObject Button)
	{
		if(!AlreadyAnswered)
		{
			AlreadyAnswered = true;
			Button.GetComponent<UISprite>().spriteName = "Answer_Background_False";
			Debug.Log("FALSE");
			// Turns the true answer's button green next to the red wrong one.
			ShowCorrectAnswer();
			StartCoroutine("GetNextQuestion");
		}
		
	}

	void ShowCorrectAnswer()
	{
		for(int i = 0; i < AnswersObjects.Count; i ++)
		{
			if(AnswersObjects[i].GetComponent<Answer>().CorrectAnswer == 1)
			{
				AnswersObjects[i].GetComponent<UISprite>().spriteName = "Answer_Background_Correct";
			}
		}
	}

	/// <summary>
	/// Waits 2 s so the result stays visible, loads the next question, then sets the three buttons'
	/// sprites to the plain background.
	/// </summary>
	IEnumerator GetNextQuestion()
	{
		yield return new WaitForSeconds(2f);
		GetNewQuestion(CurrentTheme);
		AnswersObjects[0].GetComponent<UISprite>().spriteName = "Answer_Background";
		AnswersObjects[1].GetComponent<UISprite>().spriteName = "Answer_Background";
		AnswersObjects[2].GetComponent<UISprite>().spriteName = "Answer_Background";
	}


	//SHUFFLES LIST OF ANSWERS
	void reshuffle(List<string> texts) {
		// Fisher–Yates shuffle: r runs from t to Count - 1, so every order is equally likely.
		for (int t = 0; t < texts.Count ; t++ ) {
			string tmp = texts[t];
			int r = UnityEngine.Random.Range(t, texts.Count);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}

	//SHUFFLES LIST OF ANSWERS BUTTONS
	void ReshuffleList(List<GameObject> answers) {
		// The same Fisher–Yates shuffle applied to answer buttons.
		for (int t = 0; t < answers.Count ; t++ ) {
			GameObject tmp = answers[t];
			int r = UnityEngine.Random.Range(t, answers.Count);
			answers[t] = answers[r];
			answers[r] = tmp;
		}
	}
}
