/*
 * Loads shared effect and projectile prefabs from Resources when the object wakes. Once
 * GameControl.loadDataComplete turns true, it also loads a prefab and an optional effect prefab
 * for each configured spell into a lookup table. Awake publishes the component through the static
 * instance field, and Update polls every frame until the one-time spell setup has run.
 * GetSpellEffect reads the table that setup fills, so before setup it returns the fallback for
 * every name.
 */
using UnityEngine;
using System.Collections;

public class ResourcesLoader : MonoBehaviour {
	public static ResourcesLoader instance;

	public GameObject playerDieEffect;
	public GameObject allyDieEffect;
	public GameObject enemyDieEffect;
	public GameObject playerTowerDestroyEffect;
	public GameObject enemyTowerDestroyEffect;
	public GameObject enemyTrapDestroyEffect;
	public GameObject enemyBaseDestroyEffect;
	public GameObject heroNormalAttack;
	public GameObject arrowPrefab;
	public GameObject arrowExplosionPrefab;
	public GameObject radiantEffect;
	public GameObject burnEffect;
	public GameObject slowEffect;
	public GameObject freezeEffect;
	public GameObject paralyzeEffect;
	public GameObject normalHitEffect;
	public GameObject superHitEffect;

	public GameObject spellBossPF;

	/// <summary>
	/// Keys are spell names, or a spell name with Effect appended, and values are the loaded
	/// prefabs. Hashtable.Add throws on a repeated key.
	/// </summary>
	public Hashtable spellEffectSet = new Hashtable();

	/// <summary>
	/// Keeps the spell setup to a single run even though Update keeps seeing the load flag set.
	/// </summary>
	private bool setupData = false;

	void Awake () {
		instance = this;

		// Values assigned in the Inspector are replaced here, and a path with no matching asset
		// leaves the field null.
		playerDieEffect = Resources.Load("Special Effect/Die Hero", typeof(GameObject)) as GameObject;
		allyDieEffect = Resources.Load("Special Effect/Die Ally", typeof(GameObject)) as GameObject;
		enemyDieEffect = Resources.Load("Special Effect/Die Enemy", typeof(GameObject)) as GameObject;
		playerTowerDestroyEffect = Resources.Load("Special Effect/Destroy Ally Base", typeof(GameObject)) as GameObject;
		enemyTowerDestroyEffect = Resources.Load("Special Effect/Destroy Enemy Tower", typeof(GameObject)) as GameObject;
		enemyTrapDestroyEffect = Resources.Load("Special Effect/Destroy Enemy Trap", typeof(GameObject)) as GameObject;
		enemyBaseDestroyEffect = Resources.Load("Special Effect/Destroy Enemy Base", typeof(GameObject)) as GameObject;

		heroNormalAttack = Resources.Load("Hero Attack", typeof(GameObject)) as GameObject;
		arrowPrefab = Resources.Load("Arrow", typeof(GameObject)) as GameObject;
		arrowExplosionPrefab = Resources.Load("Arrow Explosion", typeof(GameObject)) as GameObject;

		radiantEffect = Resources.Load("Radiant Attack", typeof(GameObject)) as GameObject;
		burnEffect = Resources.Load("Spells/BurnEffect", typeof(GameObject)) as GameObject;
		slowEffect = Resources.Load("Spells/SlowEffect", typeof(GameObject)) as GameObject;
		freezeEffect = Resources.Load("Spells/FreezeEffect", typeof(GameObject)) as GameObject;
		paralyzeEffect = Resources.Load("Spells/ParalyzeEffect", typeof(GameObject)) as GameObject;

		normalHitEffect = Resources.Load("Special Effect/Normal Hit Effect", typeof(GameObject)) as GameObject;
		superHitEffect = Resources.Load("Special Effect/Super Hit Effect", typeof(GameObject)) as GameObject;

		spellBossPF = Resources.Load("Spells/Fire1", typeof(GameObject)) as GameObject;
	}

	void Start () {}

	void Update () {
		if(GameControl.loadDataComplete && !setupData){
			setupData = true;
			SetupSpellResources();
		}
	}

	public virtual void SetupSpellResources () {
		foreach(Spell s in DataManager.spellConfig.spellList){
			// For a spell named Fire1 this looks up Spells/Fire1 and Spells/Fire1Effect. Either
			// may be missing, and only the ones found are stored.
			GameObject obj = Resources.Load("Spells/" + s.Name, typeof(GameObject)) as GameObject;
			GameObject effObj = Resources.Load("Spells/" + s.Name + "Effect", typeof(GameObject)) as GameObject;
			
			if(obj != null){
				spellEffectSet.Add(s.Name, obj);
			}
			
			if(effObj != null){
				spellEffectSet.Add(s.Name + "Effect", effObj);
			}
		}
	}

	public virtual GameObject GetSpellEffect (string spellName) {
		// Unknown names get the slow effect prefab, and so does any lookup made before setup has
		// run.
		return spellEffectSet.ContainsKey(spellName) ? spellEffectSet[spellName] as GameObject : slowEffect;
	}
}
