using UnityEngine;

public class MessageBanner : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("Destroy", 4);
	}

    void Destroy()
    {
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
