/*
 * Stores the requested scene name in a static field, then loads Loading Scene; the object survives
 * every scene load.
 */
using UnityEngine;

public class ScreenController : MonoBehaviour {
	public static string currentScene = string.Empty;

	void Awake () {
		DontDestroyOnLoad (this.gameObject);
	}
	
	void Start () {}
	
	void Update () {}

	public static void DownloadScene (string nameScene) {
		currentScene = nameScene;
		Application.LoadLevel("Loading Scene");
	}
}
