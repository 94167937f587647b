/*
 * Plays one background track at a time on the AudioSource of the instance set in Start, so the
 * static PlaySound works only after that Start has run. Asking for the clip already assigned does
 * nothing, so repeated calls don't restart it. Only the victory branch turns looping off.
 */
using UnityEngine;

public class SoundBGMController : MonoBehaviour {
	public AudioClip gamePlaySound;
	public AudioClip victorySound;
	public AudioClip loseSound;

	private static SoundBGMController instance;

	void Start () {
		instance = this;
	}

	void Update () {}

	public static void PlaySound (SoundBGMType soundType) {
		if(soundType == SoundBGMType.GamePlay){
			if(instance.audio.clip != instance.gamePlaySound){
				instance.audio.clip = instance.gamePlaySound;
				instance.audio.Play();
			}
		}else if(soundType == SoundBGMType.Victory){
			if(instance.audio.clip != instance.victorySound){
				instance.audio.clip = instance.victorySound;
				instance.audio.Play();
				instance.audio.loop = false;
			}
		}else if(soundType == SoundBGMType.Lose){
			if(instance.audio.clip != instance.loseSound){
				instance.audio.clip = instance.loseSound;
				instance.audio.Play();
			}
		}
	}
}
