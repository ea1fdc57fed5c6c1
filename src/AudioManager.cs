/*
 * Keeps the first enabled manager as a shared static until that manager is disabled, and plays
 * every sound whose object name matches the one asked for.
 */
using UnityEngine;

/// <summary>
/// Holds the game's sounds and plays one by its name.
/// </summary>
public class AudioManager : MonoBehaviour {
    public AudioSource[] sounds;

    public static AudioManager instance { get; private set; }

    private void OnEnable() {
        if (instance == null) {
            instance = this;
        }
    }

    private void OnDisable() {
        // Only the holder clears it, so disabling a second manager leaves the first in place.
        if (instance == this) {
            instance = null;
        }
    }

    public static void PlaySound(string name) {
        // Needs an enabled manager: with none, instance is null and this throws.
        foreach (AudioSource sound in instance.sounds) {
            if (sound.name == name) {
                sound.Play();
            }
        }
    }
}
