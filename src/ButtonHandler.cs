/*
 * Merges press, hold and release flags for several keys within one frame. NextFrame clears them,
 * and each Update call ORs in one key. Because hold is updated last, each check sees only the keys
 * handled earlier in the same frame.
 */
using UnityEngine;

public class ButtonHandler {
    public bool press { get; private set; }
    public bool hold { get; private set; }
    public bool release { get; private set; }

    public void NextFrame() {
        press = false;
        hold = false;
        release = false;
    }

    public void Update(KeyCode key) {
        bool pressing = Input.GetKeyDown(key);
        bool holding = Input.GetKey(key);
        bool releasing = Input.GetKeyUp(key);

        if (pressing) {
            // A press counts only if no earlier key this frame was already held, unless an earlier
            // press was recorded.
            if (!hold) {
                press = true;
            } else if (hold && press) {
                press = true;
            }
        }

        // A release counts only while no earlier key this frame is still held.
        if (releasing && !hold) {
            release = true;
        }

        hold |= holding;
    }
}
