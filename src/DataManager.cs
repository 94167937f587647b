/*
 * Holds every game profile and config as static fields, set up once by the first DataManager to
 * wake. It moves the four profiles (player, hero, level, battle field) between XML files in the
 * local Data folder, bundled templates and a cloud storage service. All static methods go through
 * the singleton instance, so they need Awake to have run. Cloud methods are coroutines the caller
 * must start, and they report back through a Boo callable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using Boo.Lang.Runtime;
using MiniJSON;

[Serializable]
public class DataManager : MonoBehaviour
{
	[NonSerialized()]
	[HideInInspector] static public PlayerProfile player;
	[NonSerialized()]
	static public HeroProfile hero;
	[NonSerialized()]
	static public LevelProfile level;
	[NonSerialized()]
	static public BattleFieldProfile battleField;

	[NonSerialized()]
	[HideInInspector] static public AppConfig app;
	[NonSerialized()]
	[HideInInspector] static public IAPConfig iap;
	[NonSerialized()]
	[HideInInspector] static public ShareConfig share;
	[NonSerialized()]
	[HideInInspector] static public MissionConfig mission;
	[NonSerialized()]
	[HideInInspector] static public QualityConfig quality;

	[NonSerialized()] static public UnitConfig unitConfig;
	[NonSerialized()] static public HeroConfig heroConfig;
	[NonSerialized()] static public EnemyConfigData enemyConfig;
	[NonSerialized()] static public LevelConfig levelConfig;
	[NonSerialized()] static public NpcStageConfig npcStageConfig;
	[NonSerialized()] static public CityConfig cityConfig;
	[NonSerialized()] static public BuildingConfig buildingConfig;
	[NonSerialized()] static public ItemConfig itemConfig;
	[NonSerialized()] static public RandomItemConfig randomItemConfig;
	[NonSerialized()] static public RandomItemFixConfig randomItemFixConfig;
	[NonSerialized()] static public BoostConfig boostConfig;
	[NonSerialized()] static public SpellConfig spellConfig;
	[NonSerialized()] static public PromoConfig promoConfig;
	
	private string dataPath;
	private string debugMsg;
	private string profileSeparator = "[End of ProEngine Profile]";
	//****** Initial & Reset Manager ******************************************************
	
	[NonSerialized]
	static DataManager instance;
	
	/// <summary>
	/// A second copy disables itself and keeps none of the shared state. The first copy survives
	/// scene loads and creates every profile and config object before LoadConfig fills the configs.
	/// </summary>
	void Awake()
	{
		if (instance != null) {
			this.enabled = false;
			return;
		}

		DontDestroyOnLoad(this.gameObject);
		instance = this;
		
		player = new PlayerProfile();
		hero = new HeroProfile();
		level = new LevelProfile();
		battleField = new BattleFieldProfile();
		
		app = new AppConfig();
		iap = new IAPConfig();
		share = new ShareConfig();
		mission = new MissionConfig();
		quality = new QualityConfig();
		
		unitConfig = new UnitConfig();
		heroConfig = new HeroConfig();
		enemyConfig = new EnemyConfigData();
		levelConfig = new LevelConfig();
		npcStageConfig = new NpcStageConfig();
		cityConfig = new CityConfig();
		buildingConfig = new BuildingConfig();
		itemConfig = new ItemConfig();
		randomItemConfig = new RandomItemConfig();
		randomItemFixConfig = new RandomItemFixConfig();
		boostConfig = new BoostConfig();
		spellConfig = new SpellConfig();
		promoConfig = new PromoConfig();
		
		// LoadConfig reads only bundled resources, so it can run before dataPath is set. Profile
		// loading and saving need dataPath, so they must wait until Awake has finished.
		LoadConfig();
		
		dataPath = Path.Combine(Application.persistentDataPath, "Data");
	}
	/// <summary>
	/// Each config comes from a TextAsset under Resources/Config. The name is the file name without
	/// its extension, for example "itemconfig.xml" loads "Config/itemconfig".
	/// </summary>
	public static void LoadConfig() {
		string cfg = instance.ReadConfig("appconfig.xml");
		app.Init(cfg);
		
		cfg = instance.ReadConfig("iapconfig.xml");
		iap.Init(cfg);
		
		cfg = instance.ReadConfig("shareconfig.xml");
		share.Init(cfg);
		
		cfg = instance.ReadConfig("missionconfig.xml");
		mission.Init(cfg);
		
		cfg = instance.ReadConfig("qualityconfig.xml");
		quality.Init(cfg);
		
		cfg = instance.ReadConfig("unitconfig.xml");
		unitConfig.Init(cfg);
		
		cfg = instance.ReadConfig("enemyconfig.xml");
		enemyConfig.Init(cfg);
		
		cfg = instance.ReadConfig("heroconfig.xml");
		heroConfig.Init(cfg);
		
		cfg = instance.ReadConfig("levelconfig.xml");
		levelConfig.Init(cfg);
		
		cfg = instance.ReadConfig("npcStageConfig.xml");
		npcStageConfig.Init(cfg);
		
		cfg = instance.ReadConfig("cityConfig.xml");
		cityConfig.Init(cfg);
		
		cfg = instance.ReadConfig("buildingconfig.xml");
		buildingConfig.Init(cfg);
		
		cfg = instance.ReadConfig("itemconfig.xml");
		itemConfig.Init(cfg);
		
		cfg = instance.ReadConfig("randomitemconfig.xml");
		randomItemConfig.Init(cfg);
		
		cfg = instance.ReadConfig("randomitemfixconfig.xml");
		randomItemFixConfig.Init(cfg);
		
		cfg = instance.ReadConfig("spellconfig.xml");
		spellConfig.Init(cfg);
				
		cfg = instance.ReadConfig("boostconfig.xml");
		boostConfig.Init(cfg);
		
		cfg = instance.ReadConfig("promoconfig.xml");
		promoConfig.Init(cfg);
	}

	public static void LoadProfile() {
		LoadFromLocal();
	}

	//****** Static Functions *************************************************************
	public static void LoadFromLocal() {
		string profile = instance.ReadProfile("playerprofile.xml");
		player.Init(profile);
		
		profile = instance.ReadProfile("heroprofile.xml");
		hero.Init(profile);
		
		profile = instance.ReadProfile("levelprofile.xml");
		level.Init(profile);
		
		profile = instance.ReadProfile("battlefieldprofile.xml");
		battleField.Init(profile);
	}

	/// <summary>
	/// The directory is created on first save. The integrity digest is recorded last, so it always
	/// matches the hero file written just before it.
	/// </summary>
	public static void SaveProfile () {
		if (!Directory.Exists(instance.dataPath))
			Directory.CreateDirectory(instance.dataPath);
		
		StreamWriter writer = new StreamWriter(Path.Combine(instance.dataPath, "playerprofile.xml"));
		writer.Write(player.GetXML());
		writer.Close();
		
		writer = new StreamWriter(Path.Combine(instance.dataPath, "heroprofile.xml"));
		writer.Write(hero.GetXML());
		writer.Close();
		
		writer = new StreamWriter(Path.Combine(instance.dataPath, "levelprofile.xml"));
		writer.Write(level.GetXML());
		writer.Close();
		
		writer = new StreamWriter(Path.Combine(instance.dataPath, "battlefieldprofile.xml"));
		writer.Write(battleField.GetXML());
		writer.Close();
		
		AppManager.RecordIntegrity();
	}

	/// <summary>
	/// Only files directly inside Data are deleted. After this, LoadFromLocal falls back to the
	/// templates.
	/// </summary>
	public static void ResetProfile() {
		if(!Directory.Exists(instance.dataPath))
			return;
		
		var dataDir = new DirectoryInfo(instance.dataPath);
		foreach (var p in dataDir.GetFiles())
			p.Delete();
	}

	/// <summary>
	/// Local data is loaded first, so any cloud profile that is missing or fails to parse is
	/// replaced by the local copy. The callback runs with no arguments whether the request
	/// succeeded or not.
	/// </summary>
	public static IEnumerator LoadFromCloud(Boo.Lang.ICallable callback) {
		var form = new WWWForm();
		
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		
		var w = new WWW(app.serverURL + "/storage/load", form);
		yield return w;
		
		var result = Json.Deserialize(w.text) as System.Collections.IDictionary;
		if (result != null && RuntimeServices.EqualityOperator(result["status"], "succeeded")) {
			
			LoadFromLocal();
			
			if (!RuntimeServices.EqualityOperator(result["num_rows"], 0)) {
				var separator = new string[] { instance.profileSeparator };
				// SaveToCloud ends every profile with the separator, so "P[sep]H[sep]L[sep]B[sep]"
				// splits into five parts, the last one empty. Indices 0 to 3 hold player, hero,
				// level and battle field.
				var profiles = (result["data"] as string).Split(separator, StringSplitOptions.None);
				
				try {
					player.Init(profiles[0]);
					hero.Init(profiles[1]);
					level.Init(profiles[2]);
					battleField.Init(profiles[3]);
				}
				catch (Exception) {
					LoadFromLocal();
				}
			}
		}
		
		if (callback != null)
			callback.Call(new object[0]);
	}
		
	/// <summary>
	/// The four profiles are joined in the fixed order LoadFromCloud and CustomManager read them
	/// back. The callback receives one bool that is true only for a parsed reply with status
	/// "succeeded".
	/// </summary>
	public static IEnumerator SaveToCloud(Boo.Lang.ICallable callback) {		
		var form = new WWWForm();
		
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		
		var data = string.Empty;
		data += player.GetXML() + instance.profileSeparator;
		data += hero.GetXML() + instance.profileSeparator;
		data += level.GetXML() + instance.profileSeparator;
		data += battleField.GetXML() + instance.profileSeparator;
		
		form.AddField("data", data);
		
		var w = new WWW(app.serverURL + "/storage/save", form);
		yield return w;
		
		var result = Json.Deserialize(w.text) as System.Collections.IDictionary;
		var succeeded = result != null && RuntimeServices.EqualityOperator(result["status"], "succeeded");
		
		if (callback != null)
			callback.Call(new object[] { succeeded });
	}
		
	// only for reset data and take a new account
	public static IEnumerator ResetCloudData(Boo.Lang.ICallable callback) {
		var form = new WWWForm();
		
		form.AddField("app_key", app.appKey);
		form.AddField("app_secret", app.appSecret);
		form.AddField("fbid", fbId);
		
		var w = new WWW(app.serverURL + "/storage/remove", form);
		// The remove reply is not checked; the current local profiles are uploaded next in a new
		// coroutine, and the callback goes to SaveToCloud.
		yield return w;
		
		instance.StartCoroutine(SaveToCloud(callback));
	}

	string ReadProfile(string fileName) {
		if (File.Exists(Path.Combine(dataPath, fileName))) {
			var reader = new StreamReader(Path.Combine(dataPath, fileName));
			var xml = reader.ReadToEnd();
			reader.Close();
			return xml;
		}
		else {
			// The text up to the last dot picks the template, for example "levelprofile.xml" loads
			// "Template/levelprofile".
			var resName = fileName.Substring(0, fileName.LastIndexOf("."));
			var res = Resources.Load("Template/" + resName) as TextAsset;
			return res.text;
		}
	}
	
	string ReadConfig(string fileName) {
		var resName = fileName.Substring(0, fileName.LastIndexOf("."));
		var res = Resources.Load("Config/" + resName) as TextAsset;
		return res.text;
	}
	
	/// <summary>
	/// This id is sent as the "fbid" field of every cloud request.
	/// </summary>
	[NonSerialized]
	public static string fbId = "00000";
}
