/*
 * One MissionObject level: the Target integer and its MissionReward child elements.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionLevel {
	public int Target;
	public List<MissionReward> rewards;
}
