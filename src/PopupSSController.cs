/*
 * Shows one shared message popup over the dark backdrop. The text is either looked up by key,
 * where an unknown key shows the key itself, or passed as it is. The OK button shows only when a
 * callback is given.
 */
using System;
using UnityEngine;

/// <summary>The message popup, and the dialog with an OK button whose answer is passed on.</summary>
public class PopupSSController : MonoBehaviour {
	public GameObject popupPanel;
	public UILabel messageLabel;
	public GameObject okButton;

	static PopupSSController instance;
	Action onOk;

	void Awake () {
		instance = this;
		popupPanel.SetActive(false);
	}

	public static void ShowPopupSS (string key) {
		ShowPopupDontGetText(TextManager.GetText(key));
	}

	public static void ShowPopupDontGetText (string text) {
		Show(text, null);
	}

	public static void ShowDialogPopupSSDontGetText (string text, Action onOk) {
		Show(text, onOk);
	}

	static void Show (string text, Action onOk) {
		// A later Show replaces the stored callback, and a plain message clears it.
		instance.onOk = onOk;
		instance.messageLabel.text = text;
		instance.okButton.SetActive(onOk != null);
		instance.popupPanel.SetActive(true);
		BlackAlphaController.OpenBlackAlphaForPopup();
	}

	public virtual void ClosePopup () {
		popupPanel.SetActive(false);
		BlackAlphaController.CloseBlackAlphaForPopup();
	}

	/// <summary>
	/// Closing comes first, so a callback that opens a new popup is not hidden again.
	/// </summary>
	public virtual void PressOk () {
		ClosePopup();
		if (onOk != null) onOk();
	}
}
