/*
 * Sets up the city screen. It computes the highest reachable stage, hands each BarrackController
 * its per-level config and costs, unlocks buildings the saved profile has already built, and turns
 * the money and gem display back on after certain camera moves. levelStage is static, and
 * BarrackController reads it when gating its money button. The dictionaries are filled once in
 * Start, and Dictionary.Add throws if the config repeats a kind and level pair.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CityController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the last instance that woke.
	/// </summary>
	[NonSerialized]
	public static CityController instance;

	public BarrackController barrackWarrior;

	public BarrackController barrackArcher;

	public BarrackController barrackHeavy;

	public BarrackController barrackRanger;

	public BarrackController barrackKnight;

	public BarrackController farm;

	/// <summary>
	/// Name of the camera clip being watched, or empty when none is.
	/// </summary>
	private string clipStr;

	[NonSerialized]
	public static int levelStage;

	public CityController()
	{
		clipStr = string.Empty;
	}

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void Start()
	{
		DataManager.LoadProfile();
		// Stays at the level count when no level has a star value of 0 or -1.
		levelStage = DataManager.level.levelList.Count;
		// The first match wins. A level with -1 gives the Id of the level before it, or of the
		// first level if it is first; a level with 0 gives its own Id. Example: stars 3, 2, 0, -1
		// give the third level's Id, and stars 3, -1 give the first level's Id.
		foreach (LevelStar levelStar in DataManager.level.levelList)
		{
			if (levelStar.Star == -1)
			{
				if (DataManager.level.levelList.IndexOf(levelStar) > 0)
				{
					levelStage = UnityBuiltins.parseInt(DataManager.level.levelList[DataManager.level.levelList.IndexOf(levelStar) - 1].Id);
					break;
				}
				levelStage = UnityBuiltins.parseInt(DataManager.level.levelList[0].Id);
				break;
			}
			if (levelStar.Star == 0)
			{
				levelStage = UnityBuiltins.parseInt(levelStar.Id);
				break;
			}
		}
		foreach (LevelCity levelCity in DataManager.cityConfig.levelCityList)
		{
			// Unlock strings read "kind_level"; "barackarcher_2" puts this entry under key 2 for
			// the archer building. Other kinds are ignored.
			string[] unlock = levelCity.Unlock.Split('_');
			if (unlock[0] == "barackwarrior")
			{
				barrackWarrior.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
			else if (unlock[0] == "barackarcher")
			{
				barrackArcher.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
			else if (unlock[0] == "barackheavy")
			{
				barrackHeavy.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
			else if (unlock[0] == "barackranger")
			{
				barrackRanger.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
			else if (unlock[0] == "barackknight")
			{
				barrackKnight.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
			else if (unlock[0] == "farm")
			{
				farm.levelToBuildingInfoDic.Add(UnityBuiltins.parseInt(unlock[1]), levelCity);
			}
		}
		// A level above 0 means the building is already built, so the ruin is swapped for the
		// finished model.
		if (DataManager.hero.LevelFarm > 0)
		{
			farm.Unlock();
		}
		if (DataManager.hero.LevelWarrior > 0)
		{
			barrackWarrior.Unlock();
		}
		if (DataManager.hero.LevelArcher > 0)
		{
			barrackArcher.Unlock();
		}
		if (DataManager.hero.LevelHeavy > 0)
		{
			barrackHeavy.Unlock();
		}
		if (DataManager.hero.LevelRanger > 0)
		{
			barrackRanger.Unlock();
		}
		if (DataManager.hero.LevelKnight > 0)
		{
			barrackKnight.Unlock();
		}
		foreach (Building building in DataManager.buildingConfig.buildingList)
		{
			string[] id = building.Id.Split('_');
			// Money goes at index 0 and gem at index 1, the order BarrackController reads.
			UnityScript.Lang.Array cost = new UnityScript.Lang.Array(building.Money, building.Gem);
			// The Id uses the same "kind_level" form; "farm_3" stores the cost of reaching farm
			// level 3.
			if (id[0] == "barackarcher")
			{
				barrackArcher.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				barrackArcher.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
			else if (id[0] == "barackwarrior")
			{
				barrackWarrior.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				barrackWarrior.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
			else if (id[0] == "barackheavy")
			{
				barrackHeavy.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				barrackHeavy.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
			else if (id[0] == "barackranger")
			{
				barrackRanger.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				barrackRanger.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
			else if (id[0] == "barackknight")
			{
				barrackKnight.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				barrackKnight.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
			else if (id[0] == "farm")
			{
				farm.nextLevelToCostDic.Add(UnityBuiltins.parseInt(id[1]), cost);
				farm.levelToBarrackIDDic.Add(UnityBuiltins.parseInt(id[1]), building.Id);
			}
		}
	}

	/// <summary>
	/// Remembers which of four city camera clips is playing. On the first frame that clip has
	/// stopped, it re-enables the money and gem display and clears the memory. If another listed
	/// clip is playing, that clip replaces the remembered one.
	/// </summary>
	public virtual void Update()
	{
		if (MenuController.GetState() == "CITY")
		{
			if (Camera.main.animation.IsPlaying("citytobase_n"))
			{
				clipStr = "citytobase_n";
			}
			else if (Camera.main.animation.IsPlaying("citytomap_n"))
			{
				clipStr = "citytomap_n";
			}
			else if (Camera.main.animation.IsPlaying("herotocity_n"))
			{
				clipStr = "herotocity_n";
			}
			else if (Camera.main.animation.IsPlaying("citytococial_n"))
			{
				clipStr = "citytococial_n";
			}
			if (clipStr != string.Empty)
			{
				if ((clipStr == "citytobase_n" && !Camera.main.animation.IsPlaying("citytobase_n")) || (clipStr == "citytomap_n" && !Camera.main.animation.IsPlaying("citytomap_n")) || (clipStr == "herotocity_n" && !Camera.main.animation.IsPlaying("herotocity_n")) || (clipStr == "citytococial_n" && !Camera.main.animation.IsPlaying("citytococial_n")))
				{
					MoneyAndGemScript.EnabledMoneyAndGem(true);
					clipStr = string.Empty;
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
