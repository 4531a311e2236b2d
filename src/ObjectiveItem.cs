/*
 * A scene component carrying the same six objective fields as ObjectiveInfo.
 */
using UnityEngine;

public class ObjectiveItem : MonoBehaviour {

	public int id;
	
	public string ObjectiveTitle;
	
	public int isAchieved;

	public int amount;

	public int position;

	public int isActive;
}
