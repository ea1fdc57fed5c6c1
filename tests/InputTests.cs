/*
 * Checks AxisHandler and ButtonHandler against the stub's Input, setting keys and axes directly
 * with no scene. Dispose clears keys and axes, then plays one frame so the previous-frame key set
 * empties too, leaving no stray press or release for the next test.
 */
using UnityEngine;
using Xunit;

// The engine's stand-in is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InputTests : System.IDisposable {
    public void Dispose() {
        Input.ResetInputAxes();
        MonoBehaviour.PlayFrame(ExampleScene.frameTime);
    }

    [Fact]
    public void AxisHandler_SumsStickAndKeysClamped_PairCancels() {
        AxisHandler axis = new AxisHandler();
        // Stick -0.25 plus held D gives 0.75. A second D update is expected to clamp at 1 rather
        // than reach 1.75.
        Input.SetAxis("Horizontal", -0.25f);
        Input.SetKey(KeyCode.D, true);
        axis.Update("Horizontal");
        axis.UpdatePositive(KeyCode.D);
        Assert.Equal(0.75f, axis.output);
        axis.UpdatePositive(KeyCode.D);
        Assert.Equal(1f, axis.output);
        axis.UpdateNegative(KeyCode.D);
        axis.UpdateNegative(KeyCode.A);
        Assert.Equal(0f, axis.output);

        axis.NewFrame();
        axis.Update(KeyCode.D, KeyCode.A);
        Assert.Equal(1f, axis.output);
        // With D and A both held, the pair is expected to cancel to 0.
        Input.SetKey(KeyCode.A, true);
        axis.NewFrame();
        axis.Update(KeyCode.D, KeyCode.A);
        Assert.Equal(0f, axis.output);
    }

    [Fact]
    public void ButtonHandler_MergesPressHoldAndRelease() {
        ButtonHandler button = new ButtonHandler();
        Input.SetKey(KeyCode.A, true);
        button.Update(KeyCode.A);
        button.Update(KeyCode.D);
        Assert.True(button.press && button.hold && !button.release);

        // The frame rolls A into the previous-frame set, so letting go of it reads as a release.
        MonoBehaviour.PlayFrame(ExampleScene.frameTime);
        Input.SetKey(KeyCode.A, false);
        button.NextFrame();
        button.Update(KeyCode.A);
        Assert.True(!button.press && !button.hold && button.release);
    }

    [Fact]
    public void ButtonHandler_IgnoresPressAndReleaseAfterAnEarlierHeldKey() {
        ButtonHandler button = new ButtonHandler();
        Input.SetKey(KeyCode.A, true);
        Input.SetKey(KeyCode.W, true);
        MonoBehaviour.PlayFrame(ExampleScene.frameTime);
        // A and W now count as held before. W is let go and S pressed, yet only A's hold is
        // expected, since A is updated first.
        Input.SetKey(KeyCode.W, false);
        Input.SetKey(KeyCode.S, true);

        button.Update(KeyCode.A);
        button.Update(KeyCode.S);
        button.Update(KeyCode.W);
        Assert.True(!button.press && button.hold && !button.release);
    }
}
