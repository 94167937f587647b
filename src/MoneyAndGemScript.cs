/*
 * Shows the hero's coins and gems from DataManager.hero in two labels, filled after a profile load
 * in Start and again on each SetMoneyAndGem call.
 */
using UnityEngine;

/// <summary>The menu's display of the hero's coins and gems.</summary>
public class MoneyAndGemScript : MonoBehaviour {
	public GameObject display;
	public UILabel moneyLabel;
	public UILabel gemLabel;

	/// <summary>
	/// The static calls use the object set in Awake, so they need one awoken in the scene.
	/// </summary>
	static MoneyAndGemScript instance;

	void Awake () {
		instance = this;
	}

	void Start () {
		DataManager.LoadProfile();
		SetMoneyAndGem();
	}

	public static void SetMoneyAndGem () {
		instance.moneyLabel.text = DataManager.hero.Money + string.Empty;
		instance.gemLabel.text = DataManager.hero.Gem + string.Empty;
	}

	public static void EnabledMoneyAndGem (bool enabled) {
		instance.display.SetActive(enabled);
	}
}
