/*
 * Plays a clip loaded from Resources by name as a one-shot, adding a non-looping AudioSource to
 * the object the first time one is needed.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

	private AudioSource audioSource;
	
  public void PlaySFX(string name)
  {
    var clip = Resources.Load (name, typeof(AudioClip)) as AudioClip;
		AddAudioSource ();
		audioSource.PlayOneShot (clip);
	}

	private void AddAudioSource() {
    audioSource = this.GetComponent<AudioSource>();
    if (audioSource == null) {
      audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.loop = false;
      audioSource.playOnAwake = false;
    }
  }
}
