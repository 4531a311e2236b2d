using UnityEngine;

/// <summary>
/// Has no members or per-frame behaviour yet.
/// </summary>
public class PersonalStatistics : MonoBehaviour {

	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
