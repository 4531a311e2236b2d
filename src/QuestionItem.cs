/*
 * A scene component for a question node that plays its unlock, completion or turn-off clip at half
 * volume, and only while GameManager's audio setting is on. It also holds the node's answer state,
 * difficulty and theme fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionItem : MonoBehaviour {

	public AudioClip UnlockedSound;

	public AudioClip CompletedSound;

	public AudioClip TurnOffSound;

	public List<GameObject> nextQuestions = new List<GameObject>();

	public List<ThemeInfo> Themes = new List<ThemeInfo>();

	public ThemeInfo MyTheme;

	public bool canAnswer = false;

	public bool answered = false;

	public int doubleScore = 0;

	public int difficulty = 0;

	public int id = 0;

	public void PlayUnlockedSound()
	{
		// The setting is checked on every call, so switching audio takes effect from the next
		// sound.
		if(GameManager.instance.GetAudioSettings())
		{
			NGUITools.PlaySound(UnlockedSound, 0.5f);
		}
	}

	public void PlayCompletedSound()
	{
		if(GameManager.instance.GetAudioSettings())
		{
			NGUITools.PlaySound(CompletedSound, 0.5f);
		}
	}

	public void PlayTurnOffSound()
	{
		if(GameManager.instance.GetAudioSettings())
		{
			NGUITools.PlaySound(TurnOffSound, 0.5f);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
