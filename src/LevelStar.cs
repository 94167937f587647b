/*
 * One LevelProfile entry: Id is read as text, and Star as an integer attribute.
 */
using System;

[Serializable]
public class LevelStar {
	public string Id;
	public int Star;
}
