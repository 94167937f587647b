/*
 * A SpellConfig entry: Name and Id are read as text, and SpellPoint as an integer.
 */
using System;

[Serializable]
public class Spell {
	public string Name, Id;
	public int SpellPoint;
}
