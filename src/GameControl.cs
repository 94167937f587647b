using UnityEngine;

/// <summary>
/// The gameplay scene's state: the level being played, whether play is on and paused, and whether
/// the data has been loaded.
/// </summary>
public class GameControl : MonoBehaviour {
	public const int PLAYSTATE = 1;

	public static GameControl instance;
	public static int state;
	public static bool isPaused;
	public static bool loadDataComplete;

	public int Level;

	void Awake () {
		instance = this;
		state = 0;
		isPaused = false;
		loadDataComplete = false;
		Level = LevelSetup.levelIndexToSet;
	}

	/// <summary>The level starts: the profile is loaded and play begins.</summary>
	void Start () {
		DataManager.LoadProfile();
		loadDataComplete = true;
		state = PLAYSTATE;
	}

	public static void Paused () {
		isPaused = true;
	}

	public static void UnPaused () {
		isPaused = false;
	}
}
