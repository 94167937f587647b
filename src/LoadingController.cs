using UnityEngine;

/// <summary>The Loading Scene's part: opens the scene that ScreenController.DownloadScene asked for.</summary>
public class LoadingController : MonoBehaviour {
	void Start () {
		Application.LoadLevel(ScreenController.currentScene);
	}
}
