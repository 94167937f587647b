/*
 * Runs the screen where the hero spends spell points on four spell levels before saving them to
 * the profile. Start copies the saved points and levels into local fields and fills the labels. It
 * also builds a button for each configured spell under the panel of its group, keyed by the
 * spell's required point value. UpDownSpell, reached through each button's message target, moves
 * one point between the pool and a level, unlocks or locks the sub-spell at that level, and
 * refreshes the labels, Confirm and the level buttons. SaveProfile writes the local values back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpellTabController : MonoBehaviour {
	public GameObject spellTapPanelObj;
	public GameObject spellBTPF;

	/// <summary>
	/// Upper bound for each of the four levels, checked only when a level is raised.
	/// </summary>
	public int maxLvSpell = 100;

	public UILabel LvSpell1Label;
	public UILabel LvSpell2Label;
	public UILabel LvSpell3Label;
	public UILabel LvSpell4Label;

	public UILabel spellpointLabel;

	public UIButton levelSpell1UpBT;
	public UIButton levelSpell1DownBT;
	public UIButton levelSpell2UpBT;
	public UIButton levelSpell2DownBT;
	public UIButton levelSpell3UpBT;
	public UIButton levelSpell3DownBT;
	public UIButton levelSpell4UpBT;
	public UIButton levelSpell4DownBT;

	/// <summary>
	/// When false, the down buttons are hidden, so points can only be spent and not taken back.
	/// </summary>
	public bool needDownBT = true;

	public GameObject panelSubSpell1Obj;
	public GameObject panelSubSpell2Obj;
	public GameObject panelSubSpell3Obj;
	public GameObject panelSubSpell4Obj;

	public UIButton confirmBT;

	private int spellPoint;

	private int lvSpell1;
	private int lvSpell2;
	private int lvSpell3;
	private int lvSpell4;

	private List<Spell> spell1List = new List<Spell>();
	private List<Spell> spell2List = new List<Spell>();
	private List<Spell> spell3List = new List<Spell>();
	private List<Spell> spell4List = new List<Spell>();

	/// <summary>
	/// Maps a level value to the sub-spell button that unlocks at that level; a level with no entry
	/// unlocks nothing.
	/// </summary>
	private Dictionary<int, SpellBTInfo> spell1LevelToSubSpellDic = new Dictionary<int, SpellBTInfo>();
	private Dictionary<int, SpellBTInfo> spell2LevelToSubSpellDic = new Dictionary<int, SpellBTInfo>();
	private Dictionary<int, SpellBTInfo> spell3LevelToSubSpellDic = new Dictionary<int, SpellBTInfo>();
	private Dictionary<int, SpellBTInfo> spell4LevelToSubSpellDic = new Dictionary<int, SpellBTInfo>();

	/// <summary>
	/// Confirm stays off until the point total or a level differs from the saved profile.
	/// </summary>
	void Awake () {
		confirmBT.isEnabled = false;
	}
	
	void Start () {
		SpellController.slotSpell.Clear();
		DataManager.LoadProfile();
		spellPoint = DataManager.hero.SpellPoint;

		lvSpell1 = DataManager.hero.Spell1;
		lvSpell2 = DataManager.hero.Spell2;
		lvSpell3 = DataManager.hero.Spell3;
		lvSpell4 = DataManager.hero.Spell4;

		spellpointLabel.text = "SpellPoint: "+spellPoint;

		LvSpell1Label.text = lvSpell1 + string.Empty;
		LvSpell2Label.text = lvSpell2 + string.Empty;
		LvSpell3Label.text = lvSpell3 + string.Empty;
		LvSpell4Label.text = lvSpell4 + string.Empty;

		SetSpellBT();

		// The tab panel is switched on only while the sub-spell buttons are created and then
		// hidden again, so the tab starts closed.
		spellTapPanelObj.SetActive(true);
		SetSubSpell();
		spellTapPanelObj.SetActive(false);
	}
	
	void Update () {}


	
	public virtual void SetSubSpell () {
		foreach(Spell s in DataManager.spellConfig.spellList){
			GameObject targetObj = null;
			Dictionary<int, SpellBTInfo> dic = null;

			// Id is compared case-insensitively. The spell's SpellPoint value becomes its key, so
			// two spells in one group with the same value make Dictionary.Add throw.
			if(s.Id.ToLower() == "spell1"){
				spell1List.Add(s);
				targetObj = panelSubSpell1Obj;
				dic = spell1LevelToSubSpellDic;
			}else if(s.Id.ToLower() == "spell2"){
				spell2List.Add(s);
				targetObj = panelSubSpell2Obj;
				dic = spell2LevelToSubSpellDic;
			}else if(s.Id.ToLower() == "spell3"){
				spell3List.Add(s);
				targetObj = panelSubSpell3Obj;
				dic = spell3LevelToSubSpellDic;
			}else if(s.Id.ToLower() == "spell4"){
				spell4List.Add(s);
				targetObj = panelSubSpell4Obj;
				dic = spell4LevelToSubSpellDic;
			}

			GameObject spellBT = NGUITools.AddChild(targetObj, spellBTPF);
			SpellBTInfo sbti = spellBT.GetComponent(typeof(SpellBTInfo)) as SpellBTInfo;
			sbti.spellInfo = s;
			(spellBT.GetComponent(typeof(UIButtonMessage)) as UIButtonMessage).target = this.gameObject;

			dic.Add(s.SpellPoint, sbti);
			(targetObj.GetComponent(typeof(UIGrid)) as UIGrid).repositionNow = true;
		}
	}

	public virtual void UpDownSpell (GameObject btObj) {
		// The group digit comes from the parent's name between LvSpell and Label. For
		// LvSpell3Label that is Substring(7, 13 - 7 - 5), which gives 3.
		string spellName = btObj.transform.parent.name.Substring("LvSpell".Length, btObj.transform.parent.name.Length-"LvSpell".Length-"Label".Length);

		if(spellName == "1"){
			// The direction comes from the button name after Button, so ButtonUp gives Up and any
			// other suffix counts as down.
			if(btObj.name.Substring("Button".Length, btObj.name.Length-"Button".Length) == "Up"){
				// Raising a level spends one point and unlocks the sub-spell keyed by the new
				// level, so going from level 4 to 5 unlocks the one keyed 5.
				if(spellPoint > 0 && lvSpell1 < maxLvSpell){
					lvSpell1++;
					spellPoint--;

					if(spell1LevelToSubSpellDic.ContainsKey(lvSpell1)){
						spell1LevelToSubSpellDic[lvSpell1].SetCanUse();
					}
				}
			}else{
				if(lvSpell1 > 0){
					// The sub-spell at the current level is locked before the decrement, so it is
					// the one whose unlock is being undone. Reversing the order would lock the
					// sub-spell one level lower.
					if(spell1LevelToSubSpellDic.ContainsKey(lvSpell1)){
						spell1LevelToSubSpellDic[lvSpell1].SetCantUse();
					}
					
					lvSpell1--;
					spellPoint++;
				}
			}
		}else if(spellName == "2"){
			if(btObj.name.Substring("Button".Length, btObj.name.Length-"Button".Length) == "Up"){
				if(spellPoint > 0 && lvSpell2 < maxLvSpell){lvSpell2++;
					spellPoint--;
					if(spell2LevelToSubSpellDic.ContainsKey(lvSpell2))spell2LevelToSubSpellDic[lvSpell2].SetCanUse();}
			}else{
				if(lvSpell2 > 0){if(spell2LevelToSubSpellDic.ContainsKey(lvSpell2))spell2LevelToSubSpellDic[lvSpell2].SetCantUse();
					lvSpell2--;
					spellPoint++;}
			}

		}else if(spellName == "3"){
			if(btObj.name.Substring("Button".Length, btObj.name.Length-"Button".Length) == "Up"){
				if(spellPoint > 0 && lvSpell3 < maxLvSpell){lvSpell3++;
					spellPoint--;
					if(spell3LevelToSubSpellDic.ContainsKey(lvSpell3))spell3LevelToSubSpellDic[lvSpell3].SetCanUse();}
			}else{
				if(lvSpell3 > 0){if(spell3LevelToSubSpellDic.ContainsKey(lvSpell3))spell3LevelToSubSpellDic[lvSpell3].SetCantUse();
					lvSpell3--;
					spellPoint++;}
			}

		}else if(spellName == "4")
			if(btObj.name.Substring("Button".Length, btObj.name.Length-"Button".Length) == "Up"){
				if(spellPoint > 0 && lvSpell4 < maxLvSpell){lvSpell4++;
					spellPoint--;
					if(spell4LevelToSubSpellDic.ContainsKey(lvSpell4))spell4LevelToSubSpellDic[lvSpell4].SetCanUse();}
			}else{
				if(lvSpell4 > 0){if(spell4LevelToSubSpellDic.ContainsKey(lvSpell4))spell4LevelToSubSpellDic[lvSpell4].SetCantUse();
					lvSpell4--;
					spellPoint++;}
			}

		LvSpell1Label.text = lvSpell1 + string.Empty;
		LvSpell2Label.text = lvSpell2 + string.Empty;
		LvSpell3Label.text = lvSpell3 + string.Empty;
		LvSpell4Label.text = lvSpell4 + string.Empty;

		spellpointLabel.text = "SpellPoint: "+spellPoint;

		// The comparison is with the saved total and levels, so undoing every step turns Confirm off again.
		if(DataManager.hero.SpellPoint != spellPoint || DataManager.hero.Spell1 != lvSpell1 || DataManager.hero.Spell2 != lvSpell2 || DataManager.hero.Spell3 != lvSpell3 || DataManager.hero.Spell4 != lvSpell4)confirmBT.isEnabled = true;
		else confirmBT.isEnabled = false;

		// Recomputed after every step because the point pool and the levels decide which buttons
		// are usable.
		SetSpellBT();
	}

	/// <summary>
	/// After saving, the stored total and levels equal the local ones, so Confirm stays off until
	/// the next change.
	/// </summary>
	public virtual void SaveProfile () {
		DataManager.hero.Spell1 = lvSpell1;
		DataManager.hero.Spell2 = lvSpell2;
		DataManager.hero.Spell3 = lvSpell3;
		DataManager.hero.Spell4 = lvSpell4;

		DataManager.hero.SpellPoint = spellPoint;
		
		DataManager.SaveProfile();

		confirmBT.isEnabled = false;
	}

	public virtual void SetSpellBT () {
		// Up buttons depend only on the pool. A level already at maxLvSpell keeps its button
		// enabled, and UpDownSpell then ignores the press.
		if(spellPoint > 0){
			levelSpell1UpBT.isEnabled = true;
			levelSpell2UpBT.isEnabled = true;
			levelSpell3UpBT.isEnabled = true;
			levelSpell4UpBT.isEnabled = true;
		}else {
			levelSpell1UpBT.isEnabled = false;
			levelSpell2UpBT.isEnabled = false;
			levelSpell3UpBT.isEnabled = false;
			levelSpell4UpBT.isEnabled = false;
		}

		if(!needDownBT){
			levelSpell1DownBT.gameObject.SetActive(false);
			levelSpell2DownBT.gameObject.SetActive(false);
			levelSpell3DownBT.gameObject.SetActive(false);
			levelSpell4DownBT.gameObject.SetActive(false);
		}else {
			// A down button is usable only while its level is above zero, matching the check in
			// UpDownSpell.
			if(lvSpell1 > 0)levelSpell1DownBT.isEnabled = true;
			else levelSpell1DownBT.isEnabled = false;
			
			if(lvSpell2 > 0)levelSpell2DownBT.isEnabled = true;
			else levelSpell2DownBT.isEnabled = false;
			
			if(lvSpell3 > 0)levelSpell3DownBT.isEnabled = true;
			else levelSpell3DownBT.isEnabled = false;
			
			if(lvSpell4 > 0)levelSpell4DownBT.isEnabled = true;
			else levelSpell4DownBT.isEnabled = false;
		}
	}
}
