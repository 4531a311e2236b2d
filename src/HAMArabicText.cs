using UnityEngine;
using ArabicSupport;

public class HAMArabicText : MonoBehaviour {

    public string text;
    public bool tashkeel = true;
    public bool hinduNumbers = true;

	// Use this for initialization
	void Start () {

        gameObject.GetComponent<UILabel>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
	}

    public void ConvertText()
    {
        gameObject.GetComponent<UILabel>().text = ArabicFixer.Fix(text, tashkeel, hinduNumbers);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
