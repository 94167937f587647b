/*
 * A MissionConfig entry: the ID, Title and Condition attributes and its MissionLevel child
 * elements.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MissionObject {
	public string ID, Title, Condition;
	public List<MissionLevel> levels;
}
