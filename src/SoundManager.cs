/*
 * Plays one-shot sounds loaded from Resources under Sound/ and music from Music/; asking for the
 * music already set does not reload or restart it.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager Instance;
	public AudioSource _sound;
	public AudioSource _music;
	string _music_name;

	public SoundManager() {
		Instance = this;
	}

	public void PlaySound(string name) {
		_sound.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
	}

	public void PlayBackGround(string name) {
		if (_music_name == name) {
			return;
		}
		_music_name = name;
		_music.clip = Resources.Load<AudioClip>("Music/" + name);
		_music.Play();
	}
}
