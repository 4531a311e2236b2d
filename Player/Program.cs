// The player host: plays Unity's part for the game's scripts. It builds the scenes, runs the frame loop
// and turns typed commands into taps, waits and screen prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		string data = Environment.GetEnvironmentVariable("HAM_DATA");
		if (string.IsNullOrEmpty(data)) data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HAM");
		string streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		Host.BuildDatabase(streaming);
		Host.Start(data, streaming);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(Host.Execute(line));
		Host.Stop();
	}
}

public static class Host
{
	/// <summary>Builds the bundled HAM.db in the folder from the HAM.sql script shipped beside the binaries, as packaging would.</summary>
	public static void BuildDatabase(string folder)
	{
		Directory.CreateDirectory(folder);
		string db = Path.Combine(folder, "HAM.db");
		File.Delete(db);
		using (SqliteConnection connection = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
		{
			connection.Open();
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "HAM.sql"));
			command.ExecuteNonQuery();
		}
	}

	/// <summary>A new run: settings read, every object gone, the Loading scene built and its first frame run.</summary>
	public static void Start(string dataPath, string streamingPath)
	{
		Directory.CreateDirectory(dataPath);
		Application.persistentDataPath = dataPath;
		Application.streamingAssetsPath = streamingPath;
		Engine.SceneBuilder = Scenes.Build;
		Engine.Reset();
		Engine.LoadLevel("Loading");
		Engine.Step();
	}

	/// <summary>Ends the run as Unity does on quit.</summary>
	public static void Stop()
	{
		Engine.Broadcast("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	/// <summary>Runs one command line and returns what it prints.</summary>
	public static string Execute(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "": return "";
			case "tap": return Tap(arg);
			case "wait":
				float seconds;
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return "wait needs seconds\n";
				Engine.Run(seconds);
				return "";
			case "show": return Show();
			case "key":
				if (arg != "escape") return "unknown key: " + arg + "\n";
				Engine.PressEscape();
				Engine.Step();
				return "";
			case "pause":
			case "resume":
				Engine.Broadcast("OnApplicationPause", parts[0] == "pause");
				Engine.Step();
				return "";
			case "push":
				// The push plugin's part: it hands a challenge's game record, or an add-friend text, to the objects that take it.
				string[] push = arg.Split(new[] { ' ' }, 2);
				if (push[0] != "challenge" && push[0] != "friend") return "push challenge PAYLOAD or push friend TEXT\n";
				Engine.Broadcast(push[0] == "challenge" ? "GetChallengeInfo" : "GetAddFriendPushNotification", push.Length > 1 ? push[1] : "");
				Engine.Step();
				return "";
			default: return "unknown command: " + parts[0] + "\n";
		}
	}

	/// <summary>A slash path from a root, or the name of the one active object that has it.</summary>
	public static GameObject Find(string path)
	{
		if (path.Contains("/"))
		{
			string[] names = path.Split('/');
			Transform t = Engine.Roots.Where(r => r.name == names[0]).Select(r => r.transform).FirstOrDefault();
			// "#N" stands for the Nth child, whatever its name (clones share theirs).
			for (int i = 1; i < names.Length && t != null; i++) t = names[i].StartsWith("#") ? t.Cast<Transform>().ElementAtOrDefault(int.TryParse(names[i].Substring(1), out int n) ? n - 1 : -1) : t.FindChild(names[i]);
			return t == null ? null : t.gameObject;
		}
		List<GameObject> found = Engine.Roots.SelectMany(r => Engine.Under(r)).Where(g => g.activeInHierarchy && g.name == path).ToList();
		return found.Count == 1 ? found[0] : null;
	}

	/// <summary>A tap reaches an active object whose collider, if it has one, is on; NGUI then sends it OnClick.</summary>
	static string Tap(string path)
	{
		GameObject go = Find(path);
		if (go == null) return "no single object at " + path + "\n";
		if (!go.activeInHierarchy || (go.collider != null && !go.collider.enabled)) return path + " can't be tapped\n";
		go.SendMessage("OnClick");
		Engine.Step();
		return "";
	}

	/// <summary>Each active object that shows something (or holds one that does), indented under its parent.</summary>
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject root in Engine.Roots) Show(root, 0, screen);
		return screen.ToString();
	}

	static bool Show(GameObject go, int depth, StringBuilder screen)
	{
		if (!go.activeInHierarchy) return false;
		StringBuilder line = new StringBuilder(new string(' ', depth * 2) + go.name);
		bool shows = false;
		UILabel label = go.GetComponent<UILabel>();
		UISprite sprite = go.GetComponent<UISprite>();
		UITexture texture = go.GetComponent<UITexture>();
		UIWidget widget = go.GetComponent<UIWidget>();
		UIPanel panel = go.GetComponent<UIPanel>();
		if (go.GetComponent<UIButtonMessage>() != null || go.GetComponent<UIButtonActivate>() != null) { line.Append(" [button]"); shows = true; }
		if (label != null) { line.Append(" \"" + label.text + "\""); shows = true; }
		if (sprite != null) { line.Append(" sprite=" + sprite.spriteName); shows = true; }
		if (texture != null) { line.Append(" texture=" + (texture.mainTexture ? texture.mainTexture.name : "none")); shows = true; }
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) { line.Append(" value=" + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)); shows = true; }
		if (go.audio != null) { line.Append(go.audio.isPlaying ? " audio=playing" : " audio=paused"); shows = true; }
		if (widget != null && widget.alpha < 1f) line.Append(" alpha=" + widget.alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		if (panel != null && panel.alpha < 1f) line.Append(" alpha=" + panel.alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		StringBuilder below = new StringBuilder();
		foreach (Transform child in go.transform) shows |= Show(child.gameObject, depth + 1, below);
		if (shows) screen.Append(line).Append('\n').Append(below);
		return shows;
	}
}
