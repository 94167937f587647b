/*
 * A serializable building entry holds an id with money and gem amounts.
 */
using System;

[Serializable]
public class Building {
	public string Id;
	public int Money, Gem;
}
