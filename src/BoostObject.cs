/*
 * A serializable boost holds name and description text keys and an integer price.
 */
using System;

[Serializable]
public class BoostObject {
	public string Name, Description;
	public int Price;
}
