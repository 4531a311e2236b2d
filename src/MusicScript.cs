/*
 * Keeps this object's AudioSource in step with the GameManager audio setting, pausing and resuming
 * it every frame.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {

    private bool start;

	// Use this for initialization
	void Start () {
        // With a zero delay, the flag is set on a later frame, so Update does nothing during the
        // first frame.
        Invoke("StartMusic", 0);

        
	}

    void StartMusic()
    {
        start = true;
    }
	
	// Update is called once per frame
	void Update () {

        if (start && GameManager.instance != null)
        {
            // Pause and Play together resume the track where it stopped, not from the start.
            if (!GameManager.instance.GetAudioSettings() && audio.isPlaying)
                audio.Pause();
            else if (GameManager.instance.GetAudioSettings() && !audio.isPlaying)
                audio.Play();
        }
	
	}
}
