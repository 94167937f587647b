/*
 * A CityConfig entry whose Id and Unlock are both read as string attributes.
 */
using System;

[Serializable]
public class LevelCity {
	public string Id, Unlock;
}
