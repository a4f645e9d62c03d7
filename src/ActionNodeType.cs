/*
 * Six action node kinds, valued zero to five in the order declared.
 */
using UnityEngine;

public enum ActionNodeType
{
	CANNON_SHOT = 0,
	CANNON_BALL,
	PREVIEW_BALL,
	HOLD_BALL,
	NEW_LINE,
	MOVE_CEIL
}
