using UnityEngine;

/// <summary>
/// A sub-spell button. spellInfo is the spell it stands for; the draggable icon's info points at
/// the button's through mainSpellBTInfo. A sub-spell can be used once its group's level reaches
/// its SpellPoint; the lock sprite shows, and its icon does not drag, while it cannot.
/// </summary>
public class SpellBTInfo : MonoBehaviour {
	public SpellBTInfo mainSpellBTInfo;
	public Spell spellInfo;
	public UISprite lockSprite;
	public UIDragDropItem dragItem;
	public bool canUse;

	void Start () {
		if (spellInfo == null) return;
		int[] levels = { DataManager.hero.Spell1, DataManager.hero.Spell2, DataManager.hero.Spell3, DataManager.hero.Spell4 };
		if (levels[int.Parse(spellInfo.Id.Substring("spell".Length)) - 1] >= spellInfo.SpellPoint) SetCanUse();
		else SetCantUse();
	}

	public virtual void SetCanUse () {
		canUse = true;
		lockSprite.enabled = false;
		dragItem.enabled = true;
	}

	public virtual void SetCantUse () {
		canUse = false;
		lockSprite.enabled = true;
		dragItem.enabled = false;
	}
}
