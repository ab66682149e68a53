/*
 * Holds the reward amount that a flying UI icon delivers when it arrives.
 */
using UnityEngine;

public class UIMovementItem : BaseObject {

	public int count;

}
