/*
 * Stores one public integer, CorrectAnswer, settable per object in the inspector.
 */
using UnityEngine;

public class Answer : MonoBehaviour
{
	public int CorrectAnswer;
}
