/*
 * Plays interface and world sounds through the instance stored in Start, which both static methods
 * need. PlaySound fires short clips on that object's own AudioSource. PlaySoundEffect builds a
 * temporary child object with its own AudioSource at a world position. It picks a clip and a
 * per-type volume or range, and the object is destroyed after five seconds.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
	public AudioClip buttonSound;
	public AudioClip reviveSound;
	public AudioClip resultStarSound;
	public AudioClip resultEndSound;
	public AudioClip playerAttackSound;
	public AudioClip playerCastSound;
	public AudioClip castFeverSound;
	public AudioClip[] unitAttackSound;
	public AudioClip allyDeathSound;
	public AudioClip enemyDeathSound;
	public AudioClip enemySpawnSound;
	public AudioClip allyVictorySound;
	public AudioClip structureDestroySound;

	private static SoundController instance;
	
	void Start () {
		instance = this;
	}
	
	void Update () {}

	public static void PlaySound (SoundType soundType) {
		if(soundType == SoundType.Button)instance.audio.PlayOneShot(instance.buttonSound);
		else if(soundType == SoundType.Revive)instance.audio.PlayOneShot(instance.reviveSound);
		else if(soundType == SoundType.Star)instance.audio.PlayOneShot(instance.resultStarSound);
		else if(soundType == SoundType.ResultEnd)instance.audio.PlayOneShot(instance.resultEndSound);
	}

	public static void PlaySoundEffect (SoundType soundType, Vector3 position) {
		GameObject sObj = new GameObject();
		sObj.name = "Sound Effect Object";
		sObj.transform.parent = instance.transform;
		AudioSource aus = sObj.AddComponent(typeof(AudioSource)) as AudioSource;
		// Linear rolloff fades the sound to silence at maxDistance, which is 30 units unless a
		// branch below raises it to 100.
		aus.rolloffMode = AudioRolloffMode.Linear;
		aus.maxDistance = 30f;
		sObj.transform.position = position;
		// The destroy is scheduled before playing, so a clip longer than five seconds is cut off.
		// A type with no branch below still creates the object and lets it expire silently.
		Destroy(sObj, 5f);

		if(soundType == SoundType.PlayerAttack)sObj.audio.PlayOneShot(instance.playerAttackSound);
		else if(soundType == SoundType.PlayerCast)sObj.audio.PlayOneShot(instance.playerCastSound);
		else if(soundType == SoundType.CastFever)sObj.audio.PlayOneShot(instance.castFeverSound);
		else if(soundType == SoundType.UnitAttack){
			aus.volume = 0.75f;
			// Random.Range with integer bounds excludes the upper one, so with three clips the
			// index is 0, 1 or 2.
			sObj.audio.PlayOneShot(instance.unitAttackSound[Random.Range(0, instance.unitAttackSound.Length)]);
		}else if(soundType == SoundType.AllyDeath){
			aus.volume = 0.5f;
			sObj.audio.PlayOneShot(instance.allyDeathSound);
		}else if(soundType == SoundType.EnemyDeath){
			aus.volume = 0.5f;
			sObj.audio.PlayOneShot(instance.enemyDeathSound);
		}else if(soundType == SoundType.EnemySpawn){
			aus.volume = 0.25f;
			sObj.audio.PlayOneShot(instance.enemySpawnSound);
		}else if(soundType == SoundType.AllyVictory){
			sObj.audio.PlayOneShot(instance.allyVictorySound);
		}else if(soundType == SoundType.StructureDestroy){
			aus.maxDistance = 100f;
			sObj.audio.PlayOneShot(instance.structureDestroySound);
		}else if(soundType == SoundType.KeepItem){
			aus.maxDistance = 100f;
			sObj.audio.PlayOneShot(instance.buttonSound);
		}
	}
}
