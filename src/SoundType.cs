/*
 * Serializable enum of fourteen sound types, valued in declaration order from Button as 0.
 */
using System;
using UnityEngine;

[Serializable]
public enum SoundType{
	Button,
	Revive,
	Star,
	ResultEnd,
	PlayerAttack,
	PlayerCast,
	CastFever,
	UnitAttack,
	AllyDeath,
	EnemyDeath,
	EnemySpawn,
	AllyVictory,
	StructureDestroy,
	KeepItem
}
