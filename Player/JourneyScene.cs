// The journey page of the Menu scene: worlds, levels, the question maps, the in-game page, the win scene and messages.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the journey tree under a JourneyMode object and points both that component and
	/// MainMenu at the same objects, so several fields on the two share one object. It needs
	/// menu.GameSelectMenu set already: with it null, the journey button would become a scene root.
	/// </summary>
	static void JourneyPage(GameObject game, MainMenu menu)
	{
		// The journey entry sits on the game-select page and sends JourneyButtonCall to the Game
		// object.
		Button("JourneyButton", menu.GameSelectMenu, game, "JourneyButtonCall", "الرحلة");
		GameObject jm = menu.JourneyMode = Obj("JourneyMode", game);
		JourneyMode journey = jm.AddComponent<JourneyMode>();
		journey.mMenu = menu;
		// WorldsScrollBar and WorldsParent start inactive, and WorldsParent carries the grid,
		// panel and scroll view on one object.
		menu.WorldsScrollBar = Obj("WorldsScrollBar", jm, false);
		journey.WorldsParent = menu.JourneyWorlds = Obj("WorldsParent", jm, false);
		journey.WorldsParent.AddComponent<UIGrid>();
		journey.WorldsParent.AddComponent<UIPanel>();
		journey.WorldsParent.AddComponent<UIScrollView>();
		menu.JourneyLevels = Obj("JourneyLevels", jm, false);
		// LevelsParent is active but sits under the inactive JourneyLevels, so it stays hidden
		// until JourneyLevels is switched on.
		journey.LevelsParent = Obj("LevelsParent", menu.JourneyLevels);
		journey.LevelsParent.AddComponent<UIGrid>();
		journey.JourneyQuestions = menu.JourneyQuestions = Obj("JourneyQuestions", jm, false);
		Obj("QuestionsDrag", journey.JourneyQuestions).AddComponent<UIDragScrollView>();
		Button("SkipLevelButton", journey.JourneyQuestions, jm, "SkipLevel", "تخطَّ المرحلة");
		// This is built inside out: panel, then score sprite, then label. The field keeps the
		// label's object, not the panel.
		journey.JourneyScoreLabel = Label("JourneyScoreLabel", Sprite("JourneyScore", Obj("JourneyScorePanel", jm), "score").gameObject, "0").gameObject;
		// Unlike the line above, this field keeps the inactive container, and the label two levels
		// below it has the same name. A bare-name Host.Find returns null once both are active, so
		// a slash path is needed to reach either.
		journey.JourneyLevelScoreLabel = Obj("JourneyLevelScoreLabel", jm, false);
		Label("JourneyLevelScoreLabel", Sprite("JourneyLevelScore", journey.JourneyLevelScoreLabel, "score").gameObject, "0");

		GameObject inGame = journey.JourneyGame = menu.JourneyInGame = Obj("JourneyGame", jm);
		journey.FreezeBackground = Obj("Background", inGame).AddComponent<UITexture>().gameObject;
		// One sprite object serves as both QuestionBackground and FreezeQuestionBackground.
		journey.FreezeQuestionBackground = journey.QuestionBackground = Sprite("QuestionBackground", inGame, "Question_Background").gameObject;
		journey.QuestionLabel = Label("QuestionLabel", journey.QuestionBackground, "", true).gameObject;
		// The question tweens are added disabled, so nothing animates until the journey code
		// enables them. The fade starts from alpha 0.
		journey.QuestionLabel.AddComponent<TweenScale>().enabled = false;
		TweenAlpha fadeIn = journey.QuestionLabel.AddComponent<TweenAlpha>();
		fadeIn.from = 0;
		fadeIn.enabled = false;
		journey.AnswersParent = Obj("AnswersParent", inGame);
		journey.Timer = Obj("Timer", inGame).AddComponent<UISlider>().gameObject;
		GameObject icons = Obj("WrongIcons", inGame);
		icons.AddComponent<TweenPosition>().enabled = false;
		// Wrong1 to Wrong3 are added in order, so WrongIcons[0] is Wrong1. All three start hidden
		// under a parent whose position tween is off.
		for (int i = 1; i <= 3; i++) journey.WrongIcons.Add(Sprite("Wrong" + i, icons, "wrong", false).gameObject);
		journey.ScoreLabel = Label("ScoreLabel", inGame, "0").gameObject;
		// The object is named QuestionNumber, though the field is InGameLevelNumberLabel. Its text
		// starts at 1.
		journey.InGameLevelNumberLabel = Label("QuestionNumber", inGame, "1").gameObject;
		journey.PowerupsParent = Obj("Powerups", inGame);
		journey.PowerupsParent.AddComponent<UIPanel>();
		// Once enabled, the power-up panel fades in from alpha 0 after a three-second delay.
		TweenAlpha powerupsIn = journey.PowerupsParent.AddComponent<TweenAlpha>();
		powerupsIn.from = 0;
		powerupsIn.delay = 3;
		powerupsIn.enabled = false;
		// Powerup parents each button to PowerupsParent, so that field must be set first. The out
		// parameter fills the matching counter field.
		journey.FreezePowerupObject = Powerup("FreezeButton", journey, "Freeze", out journey.FreezeCounterLabel);
		journey.EliminatePowerupObject = Powerup("EliminateButton", journey, "Eliminate", out journey.EliminateCounterLabel);
		journey.SkipPowerupObject = Powerup("SkipButton", journey, "Skip", out journey.SkipCounterLabel);
		journey.FreezeEffect = Sprite("FreezeEffect", inGame, "freeze_effect", false).gameObject;
		journey.FreezeEffect.AddComponent<TweenScale>().enabled = false;
		journey.CorrectBanner = Banner("CorrectBanner", inGame, "correct");
		journey.WrongBanner = Banner("WrongBanner", inGame, "wrong");
		// Text is null, so the exit button has only its exit sprite and no label child.
		Button("ExitButton", inGame, jm, "ExitButton", null, "exit");
		journey.StoreInGame = Page("StoreInGame", inGame, "المتجر");
		Button("CloseButton", journey.StoreInGame, jm, "CloseInGameStore", null, "close");
		// Blank placeholder clips, named so that the log tells which sound played.
		journey.CorrectSound = new AudioClip("correct");
		journey.WrongSound = new AudioClip("wrong");
		journey.QuestionShowSound = new AudioClip("question");
		journey.FreezeSound = new AudioClip("freeze");
		journey.eliminateSound = new AudioClip("eliminate");
		journey.skipSound = new AudioClip("skip");
		// With no parent, the camera is a scene root outside the Game tree.
		journey.MCamera = Obj("Camera");
		journey.MCamera.AddComponent<CameraShake>();

		journey.WinScene = menu.WinScene = Page("WinScene", jm, "أحسنت");
		WinManager win = journey.WinScene.AddComponent<WinManager>();
		// WinManager gets the JourneyMode object itself, not the component.
		win.JourneyMode = jm;
		win.Star1 = Sprite("Star1", journey.WinScene, "star", false).gameObject;
		win.Star2 = Sprite("Star2", journey.WinScene, "star", false).gameObject;
		win.Star3 = Sprite("Star3", journey.WinScene, "star", false).gameObject;
		win.ScoreLabel = Label("Score", journey.WinScene, "").gameObject;
		// Leaving by Continue also resets the win scene, after JourneyMode has read Level10Finish.
		Sends(Button("ContinueButton", journey.WinScene, jm, "ContinueButton", "تابع"), journey.WinScene, "ResetWin");
		Button("HomeButton", journey.WinScene, jm, "HomeButton", "العوالم");
		// The main-menu button also clears the level's map and resets the win scene, as Home does, before MainMenu leaves.
		GameObject toMenu = Button("MainMenuButton", journey.WinScene, jm, "UnloadLevel", "القائمة الرئيسية");
		Sends(toMenu, journey.WinScene, "ResetWin");
		Sends(toMenu, game, "MainMenuFromWinScene");

		// Both popups come from Popup, so they start hidden and each has its own close button.
		journey.LockedWorldMessage = Popup("LockedWorldMessage", jm, "هذا العالم مقفل، أنهِ العالم الذي قبله لتفتحه");
		journey.PremiumWorldMessage = Popup("PremiumWorldMessage", jm, "هذا العالم يفتح بالمفتاح الذهبي");
		// This message is built by hand. Cancel only closes it. The confirm path is
		// ExitMessage/ConfirmButton/CloseButton: that child sends ExitButtonConfirm and closes the
		// message, while the ConfirmButton sprite itself has no button component.
		journey.ExitMessage = Obj("ExitMessage", jm, false);
		Label("Text", journey.ExitMessage, "هل تريد الخروج؟ تحسب خسارة", true);
		Closes(Sprite("CancelButton", journey.ExitMessage, "close").gameObject, journey.ExitMessage);
		Closes(Button("CloseButton", Sprite("ConfirmButton", journey.ExitMessage, "Button").gameObject, jm, "ExitButtonConfirm", "نعم"), journey.ExitMessage);

		// The template is a root made with no parent, target or function, so its UIButtonMessage
		// starts empty. Text is null, so it has no Label child, and WorldTitle holds its title.
		GameObject world = journey.WorldItem = Engine.Prefab(Button("WorldItem", null, null, null));
		world.AddComponent<WorldItem>();
		Label("WorldTitle", world, "", true);
		Sprite("Pyramid", world, "pyramid");
		Sprite("Background", world, "world");
		Sprite("Lock", world, "lock", false);
		Label("Score", Sprite("WorldScore", world, "score", false).gameObject, "0");

		// The level template gets the level sprite, a number label, three active stars and hidden
		// Lock and Highlight sprites. Its scale tween starts off.
		GameObject level = journey.LevelItem = Engine.Prefab(Button("LevelItem", null, null, null, null, "level"));
		level.AddComponent<LevelItem>();
		level.AddComponent<TweenScale>().enabled = false;
		Label("LevelNumber", level, "");
		GameObject stars = Obj("Stars", level);
		for (int i = 1; i <= 3; i++) Sprite("Star" + i, stars, "star");
		Sprite("Lock", level, "lock", false);
		Sprite("Highlight", level, "highlight", false);

		// Text is an empty string, so the answer gets an empty Label child to hold the answer
		// text.
		GameObject answer = journey.AnswerItem = Engine.Prefab(Button("AnswerItem", null, null, null, "", "MainButton"));
		answer.AddComponent<Answer>();
		// Host.Tap refuses an object whose collider is disabled, so this Collider decides whether
		// an answer can be tapped.
		answer.AddComponent<Collider>();
		// Unlike the other tweens here, this half-second fade from alpha 0 is left enabled on the
		// template.
		TweenAlpha answerIn = answer.AddComponent<TweenAlpha>();
		answerIn.from = 0;
		answerIn.duration = 0.5f;
		answer.AddComponent<TweenPosition>().enabled = false;

		// MapRows has 20 entries, so 20 questions is the largest map QuestionMap can build. A
		// larger count would index past the end of the array.
		journey.Questions5 = QuestionMap(5);
		journey.Questions10 = QuestionMap(10);
		journey.Questions15 = QuestionMap(15);
		journey.Questions20 = QuestionMap(20);
	}

	/// <summary>A power-up button in the power-up panel: its particles, cooldown fill and counter.</summary>
	static GameObject Powerup(string name, JourneyMode journey, string function, out UILabel counter)
	{
		// The button sends function to the JourneyMode object and uses the lowercased name as its
		// sprite, so Freeze gives the sprite freeze.
		GameObject button = Button(name, journey.PowerupsParent, journey.gameObject, function, null, function.ToLower());
		Obj("Particle", button).AddComponent<ParticleSystem>();
		Obj("Particle2", button).AddComponent<ParticleSystem>();
		// The cooldown fill starts empty and the counter label starts at 0.
		Sprite("Background", button, "cooldown").fillAmount = 0;
		counter = Label("Counter", button, "0");
		return button;
	}

	static GameObject Banner(string name, GameObject parent, string sprite)
	{
		// The banner starts hidden with its scale and alpha tweens off, and carries a particle
		// child.
		GameObject banner = Sprite(name, parent, sprite, false).gameObject;
		banner.AddComponent<TweenScale>().enabled = false;
		banner.AddComponent<TweenAlpha>().enabled = false;
		Obj("Particle", banner).AddComponent<ParticleSystem>();
		return banner;
	}

	// Nodes a row: nodes 0–8 make the first five questions, the checkpoints reopen the rows after nodes 8, 19 and 29.
	static readonly int[] MapRows = { 1, 2, 2, 2, 2, 2, 2, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

	/// <summary>The map of a level of that many questions: one row a question, each node opening the next row, difficulty rising by thirds.</summary>
	static GameObject QuestionMap(int questions)
	{
		// Each map is its own root template holding QuestionsProgress, and its nodes send
		// PickQuestion to it.
		GameObject map = Engine.Prefab(new GameObject("Questions" + questions));
		QuestionsProgress progress = map.AddComponent<QuestionsProgress>();
		map.AddComponent<UIScrollView>();
		map.AddComponent<SpringPanel>();
		// One instance of each clip is shared by every node of this map.
		AudioClip unlocked = new AudioClip("unlocked"), completed = new AudioClip("completed"), turnOff = new AudioClip("turn_off");
		List<GameObject> previous = new List<GameObject>();
		for (int row = 0; row < questions; row++)
		{
			List<GameObject> current = new List<GameObject>();
			for (int n = 0; n < MapRows[row]; n++)
			{
				// The count is read before the Add below, so ids run from 1 across the whole map.
				// The second row's nodes are Question2 and Question3.
				GameObject node = Button("Question" + (progress.Questions.Count + 1), map, map, "PickQuestion", null, "question");
				// Rows are centred on x = 0 with nodes 150 apart. A two-node row gets x -75 and
				// 75, and a three-node row gets -150, 0 and 150. Each row sits 150 below the last.
				node.transform.localPosition = new Vector3(150 * n - 75 * (MapRows[row] - 1), -150 * row, 0);
				QuestionItem item = node.AddComponent<QuestionItem>();
				item.id = progress.Questions.Count + 1;
				// Integer division splits the rows into thirds with difficulty 1 to 3, since row <
				// questions keeps 3 * row / questions below 3. For 5 questions, rows 0 to 4 give
				// 1, 1, 2, 2, 3; for 20, row 7 is the first at 2 and row 14 the first at 3.
				item.difficulty = 1 + 3 * row / questions;
				item.UnlockedSound = unlocked;
				item.CompletedSound = completed;
				item.TurnOffSound = turnOff;
				node.AddComponent<Animator>();
				Sprite("DoubleScore", node, "double", false);
				progress.Questions.Add(node);
				current.Add(node);
			}
			// Every node of the previous row links to every node of this row, so the single first
			// node opens both nodes of row 1. The last row's nodes get no next questions.
			foreach (GameObject node in previous) node.GetComponent<QuestionItem>().nextQuestions.AddRange(current);
			previous = current;
		}
		return map;
	}
}
