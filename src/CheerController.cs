using System;
using UnityEngine;

/// <summary>A prompt with a message. OK opens the url, or the menu's social tab for "social"; the answer is passed on.</summary>
public class CheerController : MonoBehaviour {
	public GameObject cheerPanel;
	public UILabel messageLabel;

	static CheerController instance;
	string url;
	Action<bool> answer;

	void Awake () {
		instance = this;
		cheerPanel.SetActive(false);
	}

	public static void Cheer (int kind, string url, string message, Texture2D image, Action<bool> answer) {
		instance.url = url;
		instance.answer = answer;
		instance.messageLabel.text = message;
		instance.cheerPanel.SetActive(true);
	}

	public virtual void PressOk () {
		if (url == "social") GameObject.Find("ButtonSOCIAL").SendMessage("OnClick");
		else Application.OpenURL(url);
		Answer(true);
	}

	public virtual void PressCancel () {
		Answer(false);
	}

	void Answer (bool ok) {
		cheerPanel.SetActive(false);
		if (answer != null) answer(ok);
	}
}
