/*
 * Places the bundled HAM.db in persistent storage and keeps db open on it. On first run the
 * bundled bytes are written straight to the persistent file. On later runs they go to a temp file;
 * when its Version is higher, unlocked values are carried over from the installed copy and the
 * temp file replaces the installed one. The object survives scene loads, so db stays open for
 * later use.
 */
using UnityEngine;
using System.Collections;
using Community.CsharpSqlite.SQLiteClient;

public class CopyDBFile : MonoBehaviour
{	
	public SQLiteDB db;
	private string log;

	private IEnumerator Start ()
	{
		DontDestroyOnLoad (this.gameObject);
		db = new SQLiteDB ();
		log = string.Empty;
		string dbfilename = "HAM.db";
		byte[] bytes = null;

		Debug.Log ("UNITY_ANDROID");
		string dbpath = Application.streamingAssetsPath + "/" + dbfilename;
		log += "asset path is: " + dbpath;
		// WWW can read the streaming assets path even where it lies inside a compressed package,
		// as on Android, where File calls cannot.
		WWW www = new WWW (dbpath);
		yield return www;
		bytes = www.bytes;
		if (bytes != null) {
			string persistentPath = Application.persistentDataPath + "/"; 
			string fileNameWithPath = persistentPath + dbfilename;
			if (!System.IO.File.Exists (fileNameWithPath)) { // copy database if it doesn't exist
				using (System.IO.FileStream fs = new System.IO.FileStream (fileNameWithPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite)) {
					fs.Write (bytes, 0, bytes.Length);
					log += " Copy database from streaminAssets to persistentDataPath: " + fileNameWithPath;
				}
				// Opened after the using block, so the write is flushed and the stream closed
				// first.
				db.Open (fileNameWithPath);
			} else {
                // Writing the bundled copy beside the installed one lets both be opened and
                // compared.
                string tempFilenameWithPath = persistentPath + "HAM_Temp.db";	
                using (System.IO.FileStream fs = new System.IO.FileStream(tempFilenameWithPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    log += "\nCopy database from streaminAssets to persistentDataPath: " + tempFilenameWithPath;
                }
              
                db.Open(fileNameWithPath);                                    
                SQLiteQuery currentQr = new SQLiteQuery(db, "SELECT * FROM Version;");
                double currentVersion = 0;
                // Only the last row's VersionNumber is kept, and an empty table leaves 0.
                // Installed 3 and bundled 4 runs the upgrade; equal values keep the installed
                // file.
                while (currentQr.Step()){
                    currentVersion = currentQr.GetInteger("VersionNumber");
                }
                currentQr.Release();

                SQLiteDB tempDb = new SQLiteDB();
                tempDb.Open(tempFilenameWithPath);
                SQLiteQuery tempQr = new SQLiteQuery(tempDb, "SELECT * FROM Version;");
                double dbVersion = 0;
                while (tempQr.Step()){
                    dbVersion = tempQr.GetInteger("VersionNumber");
                }
                tempQr.Release();

                if (dbVersion > currentVersion)
                {
                    // For each installed Themes row, the bundled CharacterItems row with the same
                    // id gets its unlocked value; ids with no match change nothing.
                    currentQr = new SQLiteQuery(db, "SELECT * FROM Themes;");
                    while (currentQr.Step())
                    {
                        tempQr = new SQLiteQuery(tempDb, "UPDATE OR IGNORE CharacterItems SET unlocked='" + currentQr.GetInteger("unlocked") + "' WHERE id='" + currentQr.GetInteger("id") + "'");
                        tempQr.Step();
                        tempQr.Release();
                    }
                    currentQr.Release();
                    tempDb.Close();

                    // Delete comes first because File.Move throws when the target file exists.
                    // db is reopened on the new file, so this session's reads and writes reach it.
                    db.Close();
                    System.IO.File.Delete(fileNameWithPath);
                    System.IO.File.Move(tempFilenameWithPath, fileNameWithPath);
                    db.Open(fileNameWithPath);
                }
                else
                {
                    // The temp file stays on disk; the next run's FileMode.Create overwrites it.
                    tempDb.Close();
                }

			}
		}
		else {
			// With no bytes nothing is written and db stays unopened.
			log += "\n bytes null";
		}

		Debug.Log (log);
		yield return null;
	}

	void LoadGame ()
	{
		Application.LoadLevel ("Menu");
	}
	
	/// <summary>
	/// Yields until the given request finishes; its result is not read here.
	/// </summary>
	IEnumerator Download (WWW www)
	{
		yield return www;
	}

	void Update ()
	{
	
	}

	void OnGUI ()
	{
	
	}
}
