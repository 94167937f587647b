/*
 * Serializable enum of spell resources; Both is its own value, 2, not a combination of flags.
 */
using System;
using UnityEngine;

[Serializable]
public enum SpellResourceType{
	Mana,
	Cooldown,
	Both
}
