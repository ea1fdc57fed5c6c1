/*
 * Accumulates one input value per frame in the range -1 to 1. NewFrame zeroes it, and each Update
 * call then adds an axis reading or key state and clamps the sum. For example, holding both the
 * positive and negative keys gives 0.
 */
using UnityEngine;

public class AxisHandler {
    public float output { get; private set; }

    public void NewFrame() {
        output = 0f;
    }

    public void Update(string axis) {
        float axi = Input.GetAxis(axis);
        // Clamping after each call means extra sources can't push the value beyond full
        // deflection. For example, 0.8 plus 1 gives 1.
        output = Mathf.Clamp(output + axi, -1f, 1f);
    }

    public void UpdatePositive(KeyCode positive) {
        float axi = CFInput.GetKey(positive) ? 1f : 0f;
        output = Mathf.Clamp(output + axi, -1f, 1f);
    }

    public void UpdateNegative(KeyCode negative) {
        float axi = CFInput.GetKey(negative) ? -1f : 0f;
        output = Mathf.Clamp(output + axi, -1f, 1f);
    }

    public void Update(KeyCode positive, KeyCode negative) {
        float axi = CFInput.GetKey(positive) ? 1f : 0f;
        axi += CFInput.GetKey(negative) ? -1f : 0f;
        output = Mathf.Clamp(output + axi, -1f, 1f);
    }
}
