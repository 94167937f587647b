/*
 * A reward: Type is read as text, and Amount as an integer attribute.
 */
using System;

[Serializable]
public class MissionReward {
	public string Type;
	public int Amount;
}
