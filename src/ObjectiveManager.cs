/*
 * Holds the objective lists and the per-level counters in one component, reachable through a
 * static instance. Nothing shown here resets, reads or compares the counters.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveManager : MonoBehaviour {


	/// <summary>
	/// Set only in Start, so code that reads it in Awake, or before this Start runs, sees null.
	/// </summary>
	public static ObjectiveManager instance;

	/// <summary>
	/// Three lists keep the full objective catalogue, the ObjectiveInfo entries in play, and the
	/// spawned GameObjects for active and new objectives, kept apart.
	/// </summary>
	public List<ObjectiveInfo> AllObjectives = new List<ObjectiveInfo>();

	public List<ObjectiveInfo> ActiveObjectives = new List<ObjectiveInfo>();

	public List<GameObject> ActiveObjectivesObjects = new List<GameObject>();
	public List<GameObject> NewObjectivesObjects = new List<GameObject>();

	/// <summary>
	/// Template, parent and message objects for building the objective display.
	/// </summary>
	public GameObject ObjectiveObject;

	public GameObject ObjectivesParent;

	public GameObject ObjectiveMessage;

	/* 
     * CorrectAnswers WrongAnswers CorrectAnswersWithNoError SkipUsed EliminateUsed FreezeUsed DoubleEliminate 
     * HistoryAnswers,GeoAnswers,SportsAnswers,LiteratureAnswers,ArtsAnswers,ScienceAnswers 
     * Stars,ShareOnFacebook
     * DoubleScoreQuestion
     * QuestionScore,LevelScore,LevelCoins
     * Less10Seconds,Less5Seconds
     */

	public int CorrectAnswers;
	public int WrongAnswers;
	public int CorrectAnswersWithNoError;

	public int SkipUsed;
	public int EliminateUsed;
	public int FreezeUsed;
	public int DoubleEliminate;

	public int HistoryAnswers;
	public int GeoAnswers;
	public int SportsAnswers;
	public int LiteratureAnswers;
	public int ArtsAnswers;
	public int ScienceAnswers;

	public int Stars;
	public int ShareOnFacebook;

	public int DoubleScoreQuestion;

	public int QuestionScore;
	public int LevelScore;
	public int LevelCoins;

	public int Less10Seconds;
	public int Less5Seconds;

	// Use this for initialization
	void Start () {
		instance = this;
	}
}
