/*
 * Lazily provides one SQLiteManager: Instance finds or creates a GameObject named SQLiteManager
 * and reuses or adds the component.
 */
using UnityEngine;

public class SQLiteManager : MonoBehaviour {


	private SQLiteManager()
    {
    }

	
	private static SQLiteManager instance = null;

    public static SQLiteManager Instance
    {
        get
        {
            if (instance == null)
            {
 
                GameObject go = GameObject.Find("SQLiteManager");
                if (go == null)
                {
                    go = new GameObject("SQLiteManager");
                }
                 
                instance = go.GetComponent<SQLiteManager>();
                if (instance == null)
                {
                    instance = go.AddComponent("SQLiteManager") as SQLiteManager;
                }
            }
            return instance;
        }
    }


	void Start(){
		// Keeps this object alive across scene loads, so the cached instance stays valid.
		DontDestroyOnLoad (this.gameObject);
	}
}
