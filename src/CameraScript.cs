using UnityEngine;

/// <summary>
/// The game camera; its direction node turns the player's input into world directions.
/// </summary>
public class CameraScript : MonoBehaviour {
    public Transform direction;

    public static CameraScript instance { get; private set; }

    private void OnEnable() {
        if (instance == null) {
            instance = this;
        }
    }

    private void OnDisable() {
        if (instance == this) {
            instance = null;
        }
    }
}
