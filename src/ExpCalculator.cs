/*
 * Totals hero experience and level stars from the shared DataManager profiles and configs.
 */
using UnityEngine;

[System.Serializable]
public class ExpCalculator : MonoBehaviour
{
	public void Start () {
	
	}
	
	public void Update () {
	
	}
	
	public static int GetExp () {
		var allExp = 0;
		var lastHeroLv = 0;
		// The level is the number after the first underscore in each Id. Entries must be in
		// ascending order: at levels 1, 2 and 3 with ExpToLv 10, 20 and 30, Level 2 and Exp 5 give
		// 10+20+5=35.
		foreach (Hero hero in DataManager.heroConfig.heroList) {
			var idParts = hero.Id.Split('_');
			
			lastHeroLv = int.Parse(idParts[1]);
			
			if (lastHeroLv <= DataManager.hero.Level) {
				allExp += hero.ExpToLv;
			}
			else
				break;
		}
		
		allExp += DataManager.hero.Exp;
		return allExp;
	}
	
	public static int GetAllStarFromLevelProfile (LevelProfile lvProfile) {
		var star = 0;
		foreach (LevelStar levelStar in lvProfile.levelList) {
			// Only positive Star values are added, so negative values do not lower the total.
			if (levelStar.Star > 0) star += levelStar.Star;
		}
		return star;
	}
}
