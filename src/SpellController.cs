using System.Collections.Generic;
using UnityEngine;

/// <summary>Which spell is in which slot, as the spell tab's drag and drop sets them.</summary>
public class SpellController : MonoBehaviour {
	public static Dictionary<string, int> slotSpell = new Dictionary<string, int>();

	public static void AddSlotSpell (string spellName, int slot) {
		slotSpell[spellName] = slot;
	}

	public static void RemoveSlotSpell (string spellName) {
		slotSpell.Remove(spellName);
	}
}
