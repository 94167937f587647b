using System.Collections.Generic;
using UnityEngine;

/// <summary>The battlefield's fortresses, shown where the profile has them placed.</summary>
public class BattleFieldController : MonoBehaviour {
	public static BattleFieldController instance;

	/// <summary>In the same order as the editor's boxes and the profile's entries.</summary>
	public List<GameObject> fortressList = new List<GameObject>();

	void Awake () {
		instance = this;
		DataManager.LoadProfile();
		for (int i = 0; i < fortressList.Count; i++) fortressList[i].SetActive(DataManager.battleField.fortressList[i] == 1);
	}

	/// <summary>value 1 places the fortress, 0 removes it.</summary>
	public virtual void SetFortress (int index, int value) {
		DataManager.battleField.fortressList[index] = value;
		fortressList[index].SetActive(value == 1);
	}

	public virtual void UpdateProfile () {
		DataManager.SaveProfile();
	}
}
