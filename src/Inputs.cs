using UnityEngine;

/// <summary>
/// Feeds the shared horizontal and vertical axes once a frame from the stick and the D/A, W/S keys; it
/// is added before the behaviours that read them.
/// </summary>
public class Inputs : MonoBehaviour {
    public static readonly AxisHandler horizontal = new AxisHandler();
    public static readonly AxisHandler vertical = new AxisHandler();

    void Update() {
        horizontal.NewFrame();
        horizontal.Update("Horizontal");
        horizontal.Update(KeyCode.D, KeyCode.A);
        vertical.NewFrame();
        vertical.Update("Vertical");
        vertical.Update(KeyCode.W, KeyCode.S);
    }
}
