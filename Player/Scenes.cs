// The scenes as the Unity editor held them: objects, components, field values and prefabs.
using System;
using UnityEngine;

public static class Scenes
{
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
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text, bool arabic = false)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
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
		Obj("CopyDB").AddComponent<CopyDBFile>();

		GameObject gm = Engine.Prefab(new GameObject("GameManager"));
		gm.AddComponent<GameManager>();
		GameObject loader = Obj("Loader");
		LoadGame load = loader.AddComponent<LoadGame>();
		load.gm = gm;
		load.background = Obj("Background", loader);
		load.background.AddComponent<UITexture>();
		load.Message = Label("Message", loader, "جاري التحميل", true);

		GameObject block = Engine.Prefab(new GameObject("PyramidBlock"));
		block.AddComponent<Renderer>();
		GameObject tip = Engine.Prefab(new GameObject("PyramidTip"));
		tip.AddComponent<Renderer>();
		PyramidMaker pyramid = Obj("Pyramid").AddComponent<PyramidMaker>();
		pyramid.RootObject = block;
		pyramid.PyramidTip = tip;
	}

	/// <summary>The Menu scene: the Game object with MainMenu and the login page.</summary>
	static void Menu()
	{
		GameObject game = Obj("Game");
		MainMenu menu = game.AddComponent<MainMenu>();
		menu.Login = Obj("Login", game);
		Label("Title", menu.Login, "حرم المعرفة", true);
		menu.Menu = Obj("Menu", game, false);
		menu.SoundButton = Sprite("Sprite", Sprite("SoundButton", menu.Menu, "Button").gameObject, "sound");
		menu.VibrateButton = Sprite("VibrateButton", menu.Menu, "vibrate-on");
		menu.JourneyMode = Obj("JourneyMode", game);
		menu.JourneyInGame = Obj("JourneyGame", menu.JourneyMode);
	}
}
