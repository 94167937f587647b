/*
 * A serializable achievement record holds an id, an amount and a claimed value.
 */
using System;

[Serializable]
public class AchievementObject {
	public string ID;
	public int Amount, Claimed;

	public AchievementObject(string id, int amount, int claimed) {
		ID = id;
		Amount = amount;
		Claimed = claimed;
	}
}
