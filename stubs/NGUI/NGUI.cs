// Stand-in for the NGUI user-interface kit: widgets, panels, grids, scroll views, sliders, button messages, tweens and sounds, as the scripts call them.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

/// <summary>Lays the active children out in order, one cell apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth;
	public float cellHeight = 100f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(i * cellWidth, -i * cellHeight, 0f);
			i++;
		}
	}
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}

/// <summary>A tap (OnClick) sends functionName to the target, its own object by default, with the tapped object as argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(functionName)) (target ?? gameObject).SendMessage(functionName, gameObject);
	}
}

/// <summary>A tap sets the target object's active state (a popup's close button).</summary>
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (enabled && target != null) target.SetActive(state);
	}
}

/// <summary>Moves from its start value to its end value over duration seconds, after delay, then turns itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	float startTime = -1f;

	void Update()
	{
		if (startTime < 0f) startTime = Time.time + delay;
		if (Time.time < startTime) return;
		float factor = duration <= 0f ? 1f : Mathf.Lerp(0f, 1f, (Time.time - startTime) / duration);
		Sample(factor);
		if (factor >= 1f) enabled = false;
	}

	public void ResetToBeginning()
	{
		startTime = -1f;
		Sample(0f);
	}

	protected abstract void Sample(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.startTime = -1f;
		tween.enabled = true;
		return tween;
	}
}

/// <summary>Fades the widget or panel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get { UIWidget w = GetComponent<UIWidget>(); UIPanel p = GetComponent<UIPanel>(); return w != null ? w.alpha : p != null ? p.alpha : 1f; }
		set { UIWidget w = GetComponent<UIWidget>(); UIPanel p = GetComponent<UIPanel>(); if (w != null) w.alpha = value; if (p != null) p.alpha = value; }
	}

	protected override void Sample(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

/// <summary>Springs the panel to its target position, then turns itself off.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;

	void Update()
	{
		transform.localPosition = target;
		enabled = false;
	}
}

public static class NGUITools
{
	public static void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f)
	{
		if (clip != null) System.Console.WriteLine("[sound " + clip.name + "]");
	}
}
