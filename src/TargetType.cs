/*
 * Serializable enum with two target types: Allies is 0 and Enemies is 1.
 */
using System;
using UnityEngine;

[Serializable]
public enum TargetType{
	Allies,
	Enemies
}
