using System.Collections;
using UnityEngine;

/// <summary>Opens a popup panel at once and closes it when its closing animation, duration seconds, ends.</summary>
public class PopupAnimationScript : MonoBehaviour {
	public float duration = 0.5f;

	public virtual void OpenTweenPopup (GameObject panel) {
		panel.SetActive(true);
	}

	public virtual void CloseTweenPopup (GameObject panel) {
		StartCoroutine(Close(panel));
	}

	IEnumerator Close (GameObject panel) {
		yield return new WaitForSeconds(duration);
		panel.SetActive(false);
	}
}
