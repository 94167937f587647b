/*
 * One sprite dims or clears the screen by changing only its alpha, reached through a static
 * instance set in Awake. FadeOut raises the alpha from 0 to 1 over the given seconds, one step per
 * frame; with 0 seconds it jumps straight to 1.
 */
using System.Collections;
using UnityEngine;

/// <summary>The black sprite that dims the screen behind popups and fades it out.</summary>
public class BlackAlphaController : MonoBehaviour {
	public UISprite blackAlpha;

	static BlackAlphaController instance;

	void Awake () {
		instance = this;
	}

	public static void OpenBlackAlphaForPopup () {
		SetAlpha(0.568f);
	}

	public static void CloseBlackAlphaForPopup () {
		SetAlpha(0);
	}

	public static void FadeOut (float seconds) {
		instance.StartCoroutine(Fade(seconds));
	}

	static IEnumerator Fade (float seconds) {
		for (float t = 0; t < seconds; t += Time.deltaTime) {
			SetAlpha(t / seconds);
			yield return null;
		}
		SetAlpha(1);
	}

	static void SetAlpha (float alpha) {
		Color color = instance.blackAlpha.color;
		color.a = alpha;
		instance.blackAlpha.color = color;
	}
}
