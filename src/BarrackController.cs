/*
 * Drives one city building whose kind is picked by barrackName. It reads the saved level from
 * DataManager.hero, shows ally models at its standing positions, and on a click opens a popup to
 * repair or upgrade the building with money or gems. CityController fills the three level-keyed
 * dictionaries from config, and only the click path reads them. onRepairing is shared by two
 * coroutines and blocks Upgrade and ClosePopup while it is set. Each purchase writes the new level
 * back to the profile and saves it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BarrackController : MonoBehaviour
{
	public string barrackName;

	public GameObject newBarrack;

	public GameObject oldBarrack;

	public GameObject selecter;

	public GameObject panelPopup;

	public UIImageButton upgradeGBT;

	public UIImageButton upgradeMBT;

	public UILabel lvLabel;

	public UILabel descLabel;

	public UILabel cheerLabel;

	public int moneyForRepair;

	public bool unlock;

	/// <summary>
	/// Keyed by the target level. Each value holds the money cost at index 0 and the gem cost at
	/// index 1. A level with no entry for level + 1 counts as maxed.
	/// </summary>
	public Dictionary<int, UnityScript.Lang.Array> nextLevelToCostDic;

	/// <summary>
	/// Building config Id for each target level, logged after each purchase.
	/// </summary>
	public Dictionary<int, string> levelToBarrackIDDic;

	/// <summary>
	/// City config entry for each target level. Its Id is the stage that must be reached before the
	/// money button is enabled.
	/// </summary>
	public Dictionary<int, LevelCity> levelToBuildingInfoDic;

	public GameObject[] standingPosition;

	public GameObject particleBuildObj1;

	public float particle1Duration;

	public GameObject particleBuildObj2;

	public float particle2Duration;

	/// <summary>
	/// Current building level; 0 means the building is still destroyed.
	/// </summary>
	private int level;

	/// <summary>
	/// Delay before the menu popup state is released; Awake replaces the default with the popup
	/// tween length.
	/// </summary>
	private float duration;

	/// <summary>
	/// While true, Upgrade and ClosePopup do nothing.
	/// </summary>
	private bool onRepairing;

	public BarrackController()
	{
		nextLevelToCostDic = new Dictionary<int, UnityScript.Lang.Array>();
		levelToBarrackIDDic = new Dictionary<int, string>();
		levelToBuildingInfoDic = new Dictionary<int, LevelCity>();
		duration = 1;
	}

	public virtual void Unlock()
	{
		unlock = true;
		oldBarrack.SetActive(false);
		newBarrack.SetActive(true);
	}

	public virtual void Awake()
	{
		panelPopup.SetActive(false);
		duration = ((PopupAnimationScript)gameObject.GetComponent(typeof(PopupAnimationScript))).duration;
		selecter.SetActive(false);
	}

	public virtual void Start()
	{
		DataManager.LoadProfile();
		if (barrackName == "Farm")
		{
			level = DataManager.hero.LevelFarm;
		}
		else if (barrackName == "Archer")
		{
			level = DataManager.hero.LevelArcher;
		}
		else if (barrackName == "Warrior")
		{
			level = DataManager.hero.LevelWarrior;
		}
		else if (barrackName == "Heavy")
		{
			level = DataManager.hero.LevelHeavy;
		}
		else if (barrackName == "Ranger")
		{
			level = DataManager.hero.LevelRanger;
		}
		else if (barrackName == "Knight")
		{
			level = DataManager.hero.LevelKnight;
		}
		PlaceAllyModel(level);
	}

	/// <summary>
	/// Loads the prefab for this kind and level and puts one copy at every standing position. For
	/// example, Archer at level 2 loads "Unit/UnitAllies - Archer 2". Farm, other names and level 0
	/// load nothing, so the positions are left as they are.
	/// </summary>
	public virtual void PlaceAllyModel(int level)
	{
		GameObject allyPrefab = null;
		if (level > 0)
		{
			if (barrackName == "Archer")
			{
				allyPrefab = (GameObject)Resources.Load("Unit/UnitAllies - Archer " + level, typeof(GameObject));
			}
			else if (barrackName == "Warrior")
			{
				allyPrefab = (GameObject)Resources.Load("Unit/UnitAllies - Warrior " + level, typeof(GameObject));
			}
			else if (barrackName == "Heavy")
			{
				allyPrefab = (GameObject)Resources.Load("Unit/UnitAllies - Heavy " + level, typeof(GameObject));
			}
			else if (barrackName == "Ranger")
			{
				allyPrefab = (GameObject)Resources.Load("Unit/UnitAllies - Ranger " + level, typeof(GameObject));
			}
			else if (barrackName == "Knight")
			{
				allyPrefab = (GameObject)Resources.Load("Unit/UnitAllies - Knight " + level, typeof(GameObject));
			}
		}
		if (allyPrefab != null)
		{
			for (int i = 0; i < standingPosition.Length; i++)
			{
				// Only the first child is removed, so each position holds a single model after
				// each call.
				if (standingPosition[i].transform.childCount > 0)
				{
					DestroyImmediate(standingPosition[i].transform.GetChild(0).gameObject);
				}
				GameObject ally = (GameObject)Instantiate(allyPrefab, standingPosition[i].transform.position, allyPrefab.transform.rotation);
				// Unit logic, navigation and the enemyList child are stripped so that the copy is
				// a still display model.
				DestroyImmediate(ally.GetComponent(typeof(UnitScript)));
				DestroyImmediate(ally.GetComponent(typeof(NavMeshAgent)));
				DestroyImmediate(ally.transform.FindChild("enemyList").gameObject);
				ally.transform.localEulerAngles = new Vector3(0, 90, 0);
				ally.transform.parent = standingPosition[i].transform;
			}
		}
	}

	public virtual void Update()
	{
	}

	public virtual void OnMouseDown()
	{
		// Clicks count only in the city view, with the camera at rest and no other popup open.
		if (MenuController.GetState() == "CITY")
		{
			if (!Camera.main.animation.isPlaying)
			{
				if (!MenuController.showPopup)
				{
					Ray ray = GameObject.Find("Camera").camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					// Proceeds when the ray hits nothing or hits this building; a different
					// collider in front takes the click.
					if (!Physics.Raycast(ray, out hit, float.PositiveInfinity) || hit.collider.gameObject == gameObject)
					{
						MenuController.ShowPopup();
						selecter.SetActive(true);
						Invoke("InvokeShowPopup", 0.2f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the popup for the current state. A maxed building hides both buttons, an unlocked one
	/// shows the next level's costs, and a locked one shows the repair cost stored under level 1.
	/// </summary>
	public virtual void InvokeShowPopup()
	{
		gameObject.SendMessage("OpenTweenPopup", panelPopup);
		// Blocks buying and closing for one second while the popup opens.
		StartCoroutine(DelayBeforeAction(1));
		if (unlock)
		{
			if (IsMaxLevel())
			{
				upgradeMBT.gameObject.SetActive(false);
				upgradeGBT.gameObject.SetActive(false);
				lvLabel.text = "[00ff24]" + TextManager.GetText("Level") + " " + TextManager.GetText("Max");
				cheerLabel.text = string.Empty;
			}
			else
			{
				UpdateBuyByMoneyButton();
				((UILabel)upgradeGBT.gameObject.transform.Find("Label").GetComponent(typeof(UILabel))).text = string.Empty + nextLevelToCostDic[level + 1][1];
				lvLabel.text = "[00ff24]" + TextManager.GetText("Level") + " " + level;
				cheerLabel.text = TextManager.GetText("Cheer");
			}
		}
		else
		{
			UpdateBuyByMoneyButton();
			((UILabel)upgradeGBT.gameObject.transform.Find("Label").GetComponent(typeof(UILabel))).text = string.Empty + nextLevelToCostDic[1][1];
			lvLabel.text = "[ff0000]" + TextManager.GetText("Destroy");
			cheerLabel.text = TextManager.GetText("Repair " + barrackName);
		}
	}

	/// <summary>
	/// Charges money when the button name after "Button" is "M" (for instance "ButtonM"), and gems
	/// otherwise, using the costs stored for level + 1. It then raises the level in both the
	/// profile and this object. Reaching level 1 is the repair, so the popup closes and the build
	/// effect plays.
	/// </summary>
	public virtual void Upgrade(GameObject btObj)
	{
		if (!onRepairing)
		{
			if (btObj.name.Substring("Button".Length) == "M")
			{
				DataManager.hero.Money = DataManager.hero.Money - UnityScript.Lang.UnityBuiltins.parseInt(nextLevelToCostDic[level + 1][0].ToString());
			}
			else
			{
				DataManager.hero.Gem = DataManager.hero.Gem - UnityScript.Lang.UnityBuiltins.parseInt(nextLevelToCostDic[level + 1][1].ToString());
			}
			if (barrackName == "Farm")
			{
				DataManager.hero.LevelFarm = DataManager.hero.LevelFarm + 1;
			}
			else if (barrackName == "Warrior")
			{
				DataManager.hero.LevelWarrior = DataManager.hero.LevelWarrior + 1;
			}
			else if (barrackName == "Archer")
			{
				DataManager.hero.LevelArcher = DataManager.hero.LevelArcher + 1;
			}
			else if (barrackName == "Heavy")
			{
				DataManager.hero.LevelHeavy = DataManager.hero.LevelHeavy + 1;
			}
			else if (barrackName == "Ranger")
			{
				DataManager.hero.LevelRanger = DataManager.hero.LevelRanger + 1;
			}
			else if (barrackName == "Knight")
			{
				DataManager.hero.LevelKnight = DataManager.hero.LevelKnight + 1;
			}
			level++;
			if (level == 1)
			{
				// ClosePopup must run before DelayAfterRepair sets onRepairing, or its guard would
				// skip the close.
				ClosePopup();
				StartCoroutine_Auto(DelayAfterRepair(1));
			}
			MissionController.ReportMenuMission();
			if (MissionController.GetIsUpdate())
			{
				AchievementController.StartShowSelected();
			}
			// Logged with the Id of the level just reached.
			StatManager.LogEvent("Repair", levelToBarrackIDDic[level], 1);
			DataManager.SaveProfile();
			MoneyAndGemScript.SetMoneyAndGem();
			// Costs are refreshed only while a level + 1 entry exists; past the top level these
			// lookups would throw.
			if (!IsMaxLevel())
			{
				UpdateBuyByMoneyButton();
				((UILabel)upgradeGBT.gameObject.transform.Find("Label").GetComponent(typeof(UILabel))).text = string.Empty + nextLevelToCostDic[level + 1][1];
			}
			lvLabel.text = "[00ff24]" + TextManager.GetText("Level") + " " + level;
			cheerLabel.text = TextManager.GetText("Cheer");
			if (IsMaxLevel())
			{
				upgradeMBT.gameObject.SetActive(false);
				upgradeGBT.gameObject.SetActive(false);
				lvLabel.text = "[00ff24]" + TextManager.GetText("Level") + " " + TextManager.GetText("Max");
				cheerLabel.text = string.Empty;
			}
			PlaceAllyModel(level);
		}
	}

	public virtual void ClosePopup()
	{
		if (!onRepairing)
		{
			gameObject.SendMessage("CloseTweenPopup", panelPopup);
			// MenuController is released only after the close tween, whose length Awake stored in
			// duration.
			Invoke("InvokeClosePopup", duration);
			selecter.SetActive(false);
		}
	}

	public virtual void InvokeClosePopup()
	{
		MenuController.ClosePopup();
	}

	/// <summary>
	/// Example: with cost entries for levels 1 to 3, level 3 is max and level 2 is not.
	/// </summary>
	public virtual bool IsMaxLevel()
	{
		return !nextLevelToCostDic.ContainsKey(level + 1);
	}

	/// <summary>
	/// The money button is gated by stage. With a required Id of "5" and CityController.levelStage
	/// at 3, it is disabled and labelled "Stage 5"; at stage 5 or above it shows the money cost.
	/// The gem button is not touched here.
	/// </summary>
	public virtual void UpdateBuyByMoneyButton()
	{
		if (UnityScript.Lang.UnityBuiltins.parseInt(levelToBuildingInfoDic[level + 1].Id) > CityController.levelStage)
		{
			upgradeMBT.isEnabled = false;
			((UILabel)upgradeMBT.gameObject.transform.Find("Label").GetComponent(typeof(UILabel))).text = TextManager.GetText("Stage") + " " + levelToBuildingInfoDic[level + 1].Id;
		}
		else
		{
			upgradeMBT.isEnabled = true;
			upgradeMBT.gameObject.SetActive(true);
			((UILabel)upgradeMBT.gameObject.transform.Find("Label").GetComponent(typeof(UILabel))).text = string.Empty + nextLevelToCostDic[level + 1][0];
		}
	}

	/// <summary>
	/// Plays the repair effect. It hides the ruin and plays the first particle for
	/// particle1Duration, then shows the new building with the second particle for
	/// particle2Duration. onRepairing is cleared as soon as the new building appears, before the
	/// second particle ends.
	/// </summary>
	public virtual System.Collections.IEnumerator DelayAfterRepair(float delayTime)
	{
		onRepairing = true;
		unlock = true;
		oldBarrack.SetActive(false);
		particleBuildObj1.SetActive(true);
		yield return new WaitForSeconds(particle1Duration);
		particleBuildObj1.SetActive(false);
		particleBuildObj2.SetActive(true);
		newBarrack.SetActive(true);
		onRepairing = false;
		yield return new WaitForSeconds(particle2Duration);
		particleBuildObj2.SetActive(false);
	}

	public virtual System.Collections.IEnumerator DelayBeforeAction(float delayTime)
	{
		onRepairing = true;
		yield return new WaitForSeconds(delayTime);
		onRepairing = false;
	}

	public virtual void Main()
	{
	}
}
