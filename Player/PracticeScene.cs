// The practice page of the Menu scene.
using UnityEngine;

public static partial class Scenes
{
	static void PracticePage(GameObject game, MainMenu menu)
	{
		// The practice tree starts inactive, with an active theme grid and an inactive game page
		// holding the question background, the question parts and an answer grid.
		menu.PracticeMode = Obj("PracticeMode", game, false);
		PracticeMode practice = menu.PracticeMode.AddComponent<PracticeMode>();
		practice.GameMenu = game;
		practice.ThemesParent = menu.PracticeThemes = Obj("ThemesParent", menu.PracticeMode);
		practice.ThemesParent.AddComponent<UIGrid>();
		practice.PracticeGame = menu.PracticeInGame = Obj("PracticeGame", menu.PracticeMode, false);
		practice.QuestionBackground = Sprite("QuestionBackground", practice.PracticeGame, "Question_Background").gameObject;
		// The question text lives on a child named Label, which no field holds.
		Label("Label", practice.QuestionBackground, "", true);
		practice.QuestionPartsParent = Obj("QuestionPartsParent", practice.PracticeGame);
		practice.AnswersParent = Obj("AnswersParent", practice.PracticeGame);
		practice.AnswersParent.AddComponent<UIGrid>();

		practice.ThemeItem = Engine.Prefab(Button("ThemeItem", null, null, null, ""));
		practice.ThemeItem.AddComponent<ThemeButton>();
		// Label is given no parent, so the QuestionPart template is a root like the two button
		// templates.
		practice.QuestionPart = Engine.Prefab(Label("QuestionPart", null, "", true).gameObject);
		practice.AnswerItem = Engine.Prefab(Button("AnswerItem", null, null, null, "", "Answer_Background"));
		practice.AnswerItem.AddComponent<Answer>();
	}
}
