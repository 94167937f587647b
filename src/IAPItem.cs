/*
 * A purchase entry: ID and Consumable are read as text, and Credit as an integer.
 */
using System;

[Serializable]
public class IAPItem {
	public string ID, Consumable;
	public int Credit;
}
