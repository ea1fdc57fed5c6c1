// Stand-in for the touch-input plug-in's static CFInput: there are no touch controls here, so a key is
// down when the keyboard's key is.
using UnityEngine;

public static class CFInput {
    public static bool GetKey(KeyCode key) {
        return Input.GetKey(key);
    }
}
