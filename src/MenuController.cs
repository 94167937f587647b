using System;
using UnityEngine;

/// <summary>
/// The menu's camera spots. A menu button named "Button" plus a spot's name (e.g. "ButtonCITY")
/// moves the main camera there and hides the money display while it moves; the screen at the new
/// spot shows it again when the clip ends.
/// </summary>
public class MenuController : MonoBehaviour {
	public static bool showPopup;

	/// <summary>
	/// One camera clip a pair of spots, played from one to the other either way, named as the
	/// screens that wait for them name them ("bast" and "cocial" are base and social).
	/// </summary>
	static readonly string[] clips = { "citytobase_n", "citytomap_n", "herotocity_n", "citytococial_n", "basttosocial_n",
		"maptosocial_n", "herotosocial_n", "basetomap_n", "basetohero_n", "maptohero_n" };

	static MenuSpot spot;

	void Awake () {
		spot = MenuSpot.BASE;
		showPopup = false;
	}

	void Start () {
		EventManager.OnEnterMenu();
	}

	public static string GetState () {
		return spot.ToString();
	}

	public virtual void MoveToSpot (GameObject btObj) {
		MenuSpot to = (MenuSpot)Enum.Parse(typeof(MenuSpot), btObj.name.Substring("Button".Length));
		if (to == spot || showPopup || Camera.main.animation.isPlaying) return;
		string from = spot.ToString().ToLower(), dest = to.ToString().ToLower();
		string clip = Array.Find(clips, c => {
			string n = c.Replace("bast", "base").Replace("cocial", "social");
			return n == from + "to" + dest + "_n" || n == dest + "to" + from + "_n";
		});
		MoneyAndGemScript.EnabledMoneyAndGem(false);
		Camera.main.animation.Play(clip);
		spot = to;
	}

	public static void ShowPopup () {
		showPopup = true;
	}

	public static void ClosePopup () {
		showPopup = false;
	}
}
