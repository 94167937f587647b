/*
 * Serializable enum of three background music types, with GamePlay as 0.
 */
using System;
using UnityEngine;

[Serializable]
public enum SoundBGMType{
	GamePlay,
	Victory,
	Lose	
}
