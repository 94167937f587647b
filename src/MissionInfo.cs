/*
 * A mission record of text fields, integers, a reward list and two flags, with no XML methods.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionInfo {
	public string id, title, condition;
	public int level, target, done;
	public List<MissionReward> rewards;
	public bool canClaim, completed;
}
