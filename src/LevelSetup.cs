using UnityEngine;

public class LevelSetup : MonoBehaviour {
	/// <summary>The level chosen to be played next.</summary>
	public static int levelIndexToSet = 1;
}
