// The scenes as the Unity editor held them: objects, components, field values and prefabs.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Host.Start installs this as Engine.SceneBuilder. Only Loading and Menu exist, and any other
	/// name throws ArgumentException.
	/// </summary>
	public static void Build(string name)
	{
		switch (name)
		{
			case "Loading": Loading(); break;
			case "Menu": Menu(); break;
			default: throw new ArgumentException("no scene " + name);
		}
	}

	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		// The parent is set before SetActive, and active only sets the object's own flag, so a
		// child made active under an inactive parent still stays hidden. With no parent, the
		// object is a root.
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text, bool arabic = false)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		// The UILabel gets the text even when HAMArabicText is added, so both start with the same
		// string.
		if (arabic) label.gameObject.AddComponent<HAMArabicText>().text = text;
		return label;
	}

	static UISprite Sprite(string name, GameObject parent, string sprite, bool active = true)
	{
		UISprite s = Obj(name, parent, active).AddComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	/// <summary>The Loading scene: the database copy, the loader that makes the GameManager, the pyramid.</summary>
	static void Loading()
	{
		// Every Loading object is a root, since none is given a parent.
		Obj("CopyDB").AddComponent<CopyDBFile>();

		// The GameManager is only a template here, and LoadGame holds it in gm.
		GameObject gm = Engine.Prefab(new GameObject("GameManager"));
		gm.AddComponent<GameManager>();
		GameObject loader = Obj("Loader");
		LoadGame load = loader.AddComponent<LoadGame>();
		load.gm = gm;
		load.background = Obj("Background", loader);
		load.background.AddComponent<UITexture>();
		load.Message = Label("Message", loader, "جاري التحميل", true);

		// The block and tip templates carry a Renderer each and are handed to PyramidMaker.
		GameObject block = Engine.Prefab(new GameObject("PyramidBlock"));
		block.AddComponent<Renderer>();
		GameObject tip = Engine.Prefab(new GameObject("PyramidTip"));
		tip.AddComponent<Renderer>();
		PyramidMaker pyramid = Obj("Pyramid").AddComponent<PyramidMaker>();
		pyramid.RootObject = block;
		pyramid.PyramidTip = tip;
	}

	/// <summary>A sprite that sends function to the target when tapped, with an optional label child.</summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string function, string text = null, string sprite = "Button", bool active = true)
	{
		GameObject go = Sends(Sprite(name, parent, sprite, active).gameObject, target, function);
		// A null text adds no label, while an empty string adds an empty Label child, as the
		// answer templates use.
		if (text != null) Label("Label", go, text, true);
		return go;
	}

	/// <summary>Gives the button one more message: a tap also sends function to the target.</summary>
	static GameObject Sends(GameObject button, GameObject target, string function)
	{
		// Each call adds another UIButtonMessage rather than replacing one, so one tap can send
		// several messages, as the Continue and main-menu buttons do.
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return button;
	}

	/// <summary>A button that turns the popup off when tapped.</summary>
	static GameObject Closes(GameObject button, GameObject popup)
	{
		UIButtonActivate activate = button.AddComponent<UIButtonActivate>();
		activate.target = popup;
		// State false makes the tap switch the popup off.
		activate.state = false;
		return button;
	}

	/// <summary>An inactive popup with its Text and a close button.</summary>
	static GameObject Popup(string name, GameObject parent, string text)
	{
		GameObject popup = Obj(name, parent, false);
		Label("Text", popup, text, true);
		Closes(Sprite("CloseButton", popup, "close").gameObject, popup);
		return popup;
	}

	static GameObject Page(string name, GameObject parent, string title)
	{
		// Pages start inactive, with a Title label.
		GameObject page = Obj(name, parent, false);
		Label("Title", page, title, true);
		return page;
	}

	/// <summary>The Menu scene: the Game object with every page, popup and placeholder MainMenu reaches; backgrounds, loader, music, banner.</summary>
	static void Menu()
	{
		// Game is the scene root that holds MainMenu and FriendsChallenges, and the pages below
		// hang from it.
		GameObject game = Obj("Game");
		MainMenu menu = game.AddComponent<MainMenu>();
		FriendsChallenges challenges = game.AddComponent<FriendsChallenges>();

		// 0 main menu, 2 login and inner pages, 3 practice game, 4 journey game; 1 is not used by the menu.
		BackgroundManager backgrounds = Obj("Backgrounds").AddComponent<BackgroundManager>();
		string[] names = { "MenuBackground", "Background1", "PagesBackground", "PracticeBackground", "JourneyBackground" };
		for (int i = 0; i < names.Length; i++)
		{
			// Sprite names run bg_0 to bg_4 in list order. Only index 2, PagesBackground, starts
			// visible with alpha 1.
			UISprite bg = Sprite(names[i], backgrounds.gameObject, "bg_" + i);
			bg.alpha = i == 2 ? 1f : 0f;
			backgrounds.Backgrounds.Add(bg.gameObject);
		}
		menu.Backgrounds = backgrounds.Backgrounds;

		// Login starts active and Menu inactive, so the scene opens on the login page.
		menu.Login = Obj("Login", game);
		Label("Title", menu.Login, "حرم المعرفة", true);
		Button("EnterButton", menu.Login, game, "JustEnter", "ادخل");

		menu.Menu = Obj("Menu", game, false);
		Button("PlayButton", menu.Menu, game, "PlayButtonPress", "العب");
		Button("SettingsButton", menu.Menu, game, "SettingsButtonCall", "الإعدادات");
		Button("StatisticsButton", menu.Menu, game, "StatisticsButtonCall", "الإحصائيات");
		Button("StoreButton", menu.Menu, game, "StoreButtonCall", "المتجر");
		Button("FriendsButton", menu.Menu, game, "FriendsButtonCall", "ادع أصدقاءك");
		Button("HAMFriendsButton", menu.Menu, game, "HAMFriendsButtonCall", "أصدقاء حرم المعرفة");
		Button("LogoButton", menu.Menu, game, "GoBackToLoginPage", null, "logo");
		// The field holds the inner Sprite child, not the button. VibrateButton below does the
		// same with its Icon.
		menu.SoundButton = Sprite("Sprite", Button("SoundButton", menu.Menu, game, "SoundButtonCall"), "sound");
		menu.VibrateButton = Sprite("Icon", Button("VibrateButton", menu.Menu, game, "VibrationButtonCall"), "vibrate-on");
		menu.FacebookSignin = Button("FacebookSignin", menu.Menu, game, "FacebookLoginCall", null, "facebook");
		menu.SignInText = Label("SignInText", menu.FacebookSignin, "سجل الدخول بفيسبوك", true).gameObject;
		UITexture profile = Obj("Profile", menu.Menu).AddComponent<UITexture>();
		menu.profileMask = profile.gameObject;
		menu.testNGUIFriendTexture = profile;
		// The logout button starts hidden under the profile texture.
		menu.FacebookLogOut = Button("FacebookLogOut", profile.gameObject, game, "FacebookLogoutCall", null, "logout", false);
		menu.loginUserText = Label("loginUserText", profile.gameObject, "أهلاً", true).gameObject;
		menu.ProfileName = Label("ProfileName", profile.gameObject, "").gameObject;
		// The challenges badge starts hidden, with its count label at 0.
		challenges.ChallengesHome = Button("ChallengesHome", menu.Menu, game, "OpenChallenges", null, "badge", false);
		Label("Label", challenges.ChallengesHome, "0");

		menu.GameSelectMenu = Obj("GameSelect", game, false);
		Button("PracticeButton", menu.GameSelectMenu, game, "PracticeButtonCall", "تدريب");
		Button("MultiplayerButton", menu.GameSelectMenu, game, "MultiplayerButtonCall", "تحدي اللاعبين");

		menu.Settings = Page("Settings", game, "الإعدادات");
		menu.Statistics = Page("Statistics", game, "الإحصائيات");
		menu.Statistics.AddComponent<PersonalStatistics>();
		menu.Store = Page("Store", game, "المتجر");
		menu.StoreManager = Obj("StoreManager", menu.Store);
		menu.InAppPurchaseM = Obj("InAppPurchase", menu.Store);
		menu.Friends = Page("Friends", game, "الأصدقاء");
		menu.HAMFriends = Page("HAMFriends", game, "أصدقاء حرم المعرفة");
		menu.TutorialObject = Obj("Tutorial", game, false);
		menu.CreditsObject = Obj("Credits", game, false);
		// BackButton starts inactive and must exist before the page builders, which hand it to the
		// multiplayer scripts.
		menu.BackButton = Button("BackButton", game, game, "BackButtonCall", null, "back", false);

		menu.FAcebookLogOutMessage = Popup("FacebookLogOutMessage", game, "هل تريد تسجيل الخروج؟");
		Closes(Button("ConfirmButton", menu.FAcebookLogOutMessage, game, "FacebookLogoutConfirm", "نعم"), menu.FAcebookLogOutMessage);
		menu.MultiplayerMessageCenter = Popup("MultiplayerMessageCenter", game, "سجل الدخول بفيسبوك لتلعب مع أصدقائك");
		menu.MessageCenter = Popup("MessageCenter", game, "");

		// Order matters: JourneyPage parents its button to GameSelectMenu, and MultiplayerPage
		// reads BackButton, both made above.
		PracticePage(game, menu);
		JourneyPage(game, menu);
		MultiplayerPage(game, menu);

		LoaderController loader = Obj("Loader").AddComponent<LoaderController>();
		// The loader sprite starts hidden. Label has no active flag, so ConnectionProblem is
		// switched off right after it is made.
		Sprite("LoaderParent", loader.gameObject, "loader", false);
		loader.ConnectionProblem = Label("ConnectionProblem", loader.gameObject, "تعذر الاتصال، حاول مرة أخرى", true).gameObject;
		loader.ConnectionProblem.SetActive(false);

		GameObject music = Obj("Music");
		music.AddComponent<MusicScript>();
		music.AddComponent<AudioSource>();
		// The welcome banner is a root label with a MessageBanner component.
		Label("Banner", null, "أهلاً بك في حرم المعرفة", true).gameObject.AddComponent<MessageBanner>();
	}
}
