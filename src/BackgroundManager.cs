/*
 * Keeps one scene-surviving instance that cross-fades background objects chosen by list index,
 * tweening one to transparent and another to opaque over 0.3 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour {

    private UITexture texture;
    public static BackgroundManager instance = null;
    public List<GameObject> Backgrounds = new List<GameObject>();


    void Start()
    {
        // The object survives scene loads, but instance is only set here in Start, so anything
        // reading it earlier finds null.
        DontDestroyOnLoad(this);
        instance = this;
    }

    public void PlayButtonPress()
    {
        // Same as CrossFadeBackground(0, 2), so Backgrounds needs at least three entries.
        TweenAlpha.Begin(Backgrounds[0], 0.3f, 0);
        TweenAlpha.Begin(Backgrounds[2], 0.3f, 1);
    }

    public void CrossFadeBackground(int bg1, int bg2)
    {
        TweenAlpha.Begin(Backgrounds[bg1], 0.3f, 0);
        TweenAlpha.Begin(Backgrounds[bg2], 0.3f, 1);
    }

    // Update is called once per frame
    void Update () {

    }
}
