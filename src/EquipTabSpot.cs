/*
 * Serializable enum of five equipment tab spots, valued 0 through 4.
 */
using System;
using UnityEngine;

[Serializable]
public enum EquipTabSpot{
	CLOTH,
	STAFF,
	FOOT,
	ACC,
	SET
}
