/*
 * Stores the theme ID that PracticeMode writes on each theme button and reads back when the button
 * is clicked.
 */
using UnityEngine;

public class ThemeButton : MonoBehaviour {

	public int ThemeId;

}
