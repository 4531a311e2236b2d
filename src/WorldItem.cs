/*
 * Plain data component for a world entry; it declares public fields only and has no methods.
 */
using UnityEngine;

public class WorldItem : MonoBehaviour {
	public int id;
	public string title;
	public int unlocked;
	public int starsToUnlock;
	public string icon;
	public int premium;
	public int red;
	public int green;
	public int blue;

	public int PremiumLevel;
}
