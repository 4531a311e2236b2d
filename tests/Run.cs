using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the player host does, on a data folder of its own.</summary>
static class Run
{
	static string bundle;

	/// <summary>The bundled HAM.db, built once from HAM.sql as the host builds it.</summary>
	public static string Bundle
	{
		get
		{
			if (bundle == null) { bundle = NewFolder(); Host.BuildDatabase(bundle); }
			return bundle;
		}
	}

	public static string NewFolder()
	{
		string path = Path.Combine(Path.GetTempPath(), "ham-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>A run of the game until the menu is up, signed out of Facebook as a new process is.</summary>
	public static void ToMenu(string data = null, string streaming = null)
	{
		FB.Logout();
		Host.Start(data ?? NewFolder(), streaming ?? Bundle);
		Engine.Run(5);
		Assert.NotNull(GameObject.Find("Game"));
	}

	/// <summary>Taps each object in turn as the host's tap command does.</summary>
	public static void Tap(params string[] paths)
	{
		foreach (string path in paths) Assert.Equal("", Host.Execute("tap " + path));
	}

	public static bool Shown(string path)
	{
		GameObject go = Host.Find(path);
		return go != null && go.activeInHierarchy;
	}

	/// <summary>The children of the object at the path, in order.</summary>
	public static GameObject[] Children(string path)
	{
		return Host.Find(path).transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
	}

	/// <summary>What the action prints on standard output and standard error.</summary>
	public static string Printed(Action action)
	{
		TextWriter output = Console.Out, error = Console.Error;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		Console.SetError(printed);
		try { action(); }
		finally { Console.SetOut(output); Console.SetError(error); }
		return printed.ToString();
	}

	public static object Sql(string db, string sql, params object[] values)
	{
		using (SqliteConnection connection = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
		{
			connection.Open();
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$" + (i + 1), values[i]);
			return command.ExecuteScalar();
		}
	}
}
