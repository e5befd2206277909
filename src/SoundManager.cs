using UnityEngine;

public class SoundManager : MonoBehaviour {
  public static SoundManager instance;

  void Awake() {
    instance = this;
  }

  /// <summary>
  /// Plays the AudioClip at this Resources path, unless sound effects are off in Settings.
  /// </summary>
  public void PlaySingle(string path) {
    if (!Settings.sfx) {
      return;
    }
    AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
    if (clip == null) {
      Debug.LogError("Sound not found: " + path);
      return;
    }
    AudioSource audioSource = GetComponent<AudioSource>();
    if (audioSource == null) {
      audioSource = gameObject.AddComponent<AudioSource>();
    }
    audioSource.PlayOneShot(clip);
  }
}
