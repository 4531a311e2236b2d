/*
 * A Unity component that puts level fields on a scene object, mirroring LevelInfo except that it
 * has no Stars field.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {

	public int id;

	public int worldId;

	public int unlocked;

	public int levelNumber;

	public int score;

	public int QuestionsNumber;
	
	public int EasyQuestions;
	
	public int MediumQuestions;
	
	public int HardQuestions;

}
