// Stand-in for the Unity SQLite kit (SQLiteDB, SQLiteQuery), written over Microsoft.Data.Sqlite.
using System;
using System.Text;
using Microsoft.Data.Sqlite;

// The game's files import these namespaces; the types themselves live in the global namespace.
namespace Community.CsharpSqlite { }
namespace Community.CsharpSqlite.SQLiteClient { }

public class SQLiteDB {
	internal SqliteConnection Connection;

	public void Open(string path) {
		Close();
		// Pooling=False: Close really closes the file, so the game can delete or move it straight after.
		var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		connection.Open();
		Connection = connection;
	}

	public void Close() {
		if (Connection == null) return;
		Connection.Dispose();
		Connection = null;
	}
}

public class SQLiteQuery {
	SqliteCommand command;
	SqliteDataReader reader;
	bool done;

	public SQLiteQuery(SQLiteDB db, string sql) {
		if (db == null) throw new ArgumentNullException("db");
		if (db.Connection == null) throw new InvalidOperationException("The database is not open.");
		command = db.Connection.CreateCommand();
		command.CommandText = NumberParameters(sql);
		command.Prepare();
	}

	public void Bind(string value) { AddParameter(value); }

	public void Bind(int value) { AddParameter(value); }

	// The first call runs the statement. It returns true while there is a current row; UPDATE and INSERT give false.
	public bool Step() {
		if (done) return false;
		if (reader == null) reader = command.ExecuteReader();
		if (reader.Read()) return true;
		// Finished: the reader goes at once, so no statement stays open when the game skips Release.
		reader.Dispose();
		reader = null;
		done = true;
		return false;
	}

	// NULL gives 0; text and real values get SQLite's own conversion ('12' gives 12).
	public int GetInteger(string column) {
		int i = Ordinal(column);
		return reader.IsDBNull(i) ? 0 : (int)reader.GetInt64(i);
	}

	public string GetString(string column) {
		int i = Ordinal(column);
		return reader.IsDBNull(i) ? null : reader.GetString(i);
	}

	public void Release() {
		if (reader != null) reader.Dispose();
		if (command != null) command.Dispose();
		reader = null;
		command = null;
		done = true;
	}

	void AddParameter(object value) {
		command.Parameters.AddWithValue("?" + (command.Parameters.Count + 1), value ?? DBNull.Value);
	}

	// SQLite column names are case-insensitive, so the lookup is too.
	int Ordinal(string column) {
		if (reader == null) throw new InvalidOperationException("There is no current row.");
		for (int i = 0; i < reader.FieldCount; i++)
			if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase)) return i;
		throw new ArgumentException("No such column: " + column);
	}

	// Microsoft.Data.Sqlite binds by name only, so each plain ? outside quotes becomes ?1, ?2, ... in order.
	static string NumberParameters(string sql) {
		if (sql == null || sql.IndexOf('?') < 0) return sql;
		var sb = new StringBuilder(sql.Length + 8);
		char quote = '\0';
		int n = 0;
		for (int i = 0; i < sql.Length; i++) {
			char c = sql[i];
			sb.Append(c);
			if (quote != '\0') { if (c == quote) quote = '\0'; }
			else if (c == '\'' || c == '"' || c == '`') quote = c;
			else if (c == '[') quote = ']';
			else if (c == '?' && (i + 1 == sql.Length || !char.IsDigit(sql[i + 1]))) sb.Append(++n);
		}
		return sb.ToString();
	}
}
