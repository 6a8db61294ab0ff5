/*
 * Marks a GameObject with one of four trigger kinds: pipe, ground, score or food.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
	public enumTriggerType type;
	public enum enumTriggerType {
		pipe,
		ground,
		score,
		food,
	}
}
