/*
 * Drives a fresh ExampleScene through the stub engine a frame at a time and checks the character's
 * pose, animator parameters, sounds, saved levels and wall colliders. The engine's input,
 * PlayerPrefs and behaviour list are static. Dispose therefore closes the scene, deactivating its
 * objects so later frames skip them, and clears keys, axes and saved ints for the next test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GruvTests : IDisposable {
    private readonly ExampleScene scene = new ExampleScene();
    private Transform character => scene.gruv.transform;

    public void Dispose() {
        scene.Close();
        Input.ResetInputAxes();
        PlayerPrefs.DeleteAll();
    }

    private static void Near(Vector3 expected, Vector3 actual) {
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// +Z is forward in this math, so this gives the way the character faces in world space.
    /// </summary>
    private Vector3 Facing() {
        return character.rotation * new Vector3(0f, 0f, 1f);
    }

    [Fact]
    public void Start_SetsRotationAndShowsSavedLevel() {
        // A start rotation of 90° about Y turns +Z to +X. With CurrentLevel saved as 1, TotalLevel
        // is expected to become 2, the number of lands, with only land 1 shown.
        scene.gruv.startRotation = new Vector3(0f, 90f, 0f);
        PlayerPrefs.SetInt("CurrentLevel", 1);
        scene.Play(1);
        Near(new Vector3(1f, 0f, 0f), Facing());
        Assert.Equal(2, PlayerPrefs.GetInt("TotalLevel"));
        Assert.True(scene.lands[1].activeSelf && !scene.lands[0].activeSelf);
    }

    [Fact]
    public void Start_WrapsLevelSavedBeforeLandsShrank() {
        // The save claims 3 levels and level 2, but the scene has two lands, so level 2 is
        // expected to wrap to 0.
        PlayerPrefs.SetInt("TotalLevel", 3);
        PlayerPrefs.SetInt("CurrentLevel", 2);
        scene.Play(1);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(scene.lands[0].activeSelf);
    }

    [Fact]
    public void WakeUp_OnStickPast02_MovesAfterWakeUpDuration() {
        // A stick value of 0.2 is expected not to wake the character, and 0.5 to wake it. It then
        // stays at the origin for 116 frames, about 1.93 s, and has moved forward 10 frames later.
        Input.SetAxis("Vertical", 0.2f);
        scene.Play(10);
        Assert.False(scene.animator.GetBool("WakeUp") || AudioManager.instance.sounds[0].isPlaying);

        Input.SetAxis("Vertical", 0.5f);
        scene.Play(1);
        Assert.True(scene.animator.GetBool("WakeUp") && AudioManager.instance.sounds[0].isPlaying);
        scene.Play(115);
        Near(Vector3.zero, character.position);
        scene.Play(10);
        Assert.True(character.position.z > 0f);
    }

    [Fact]
    public void Walk_FollowsCameraDirectionThenEasesToStop() {
        scene.Play(1);
        Gruv.SetInactive(false);
        // Turning the camera's direction node 90° about Y makes W walk along +X instead of +Z.
        scene.cameraDirection.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        Input.SetKey(KeyCode.W, true);
        scene.Play(30);
        float speed = scene.animator.GetFloat("Speed");
        scene.Play(30);
        Vector3 walked = character.position;
        Assert.True(walked.x > 0.5f && Math.Abs(walked.z) < 0.01f, $"walked {walked}");
        Assert.True(speed > 0f && scene.animator.GetFloat("Speed") > speed);
        Assert.True(scene.gruv.footsteps.isPlaying && scene.gruv.footsteps.volume > 0f);
        Assert.True(Facing().x < -0.5f);

        // After letting go, 60 frames are expected to bring Speed and footstep volume down with no
        // further movement.
        Input.SetKey(KeyCode.W, false);
        scene.Play(60);
        Near(walked, character.position);
        Assert.True(scene.animator.GetFloat("Speed") < 0.01f && scene.gruv.footsteps.volume == 0f);
    }

    [Fact]
    public void SetInactive_HaltsThenSetsMoving_IntroOverLeavesBoth() {
        scene.Play(1);
        Input.SetKey(KeyCode.W, true);
        Gruv.SetInactive(true);
        Gruv.SetIntroOver();
        scene.Play(30);
        Assert.Equal(0f, scene.animator.GetFloat("Speed"));
        Near(Vector3.zero, character.position);

        Gruv.SetInactive(false);
        Gruv.SetIntroOver();
        scene.Play(30);
        Assert.True(character.position.z > 0f);
    }

    [Fact]
    public void BlendTurn_RisesToOffsetTargetThenComesDownOntoIt() {
        scene.Play(1);
        Gruv.SetInactive(false);
        Vector3 target = new Vector3(0f, 2f, 6f);
        scene.gruv.SetRotatingToPos(target);
        scene.gruv.SetRotating();
        Assert.True(scene.animator.GetBool("Jump"));

        // With the scene's linear blend curves the path is checked every 0.25 s: (0,3,3), then
        // (0,6,6), which is 4 above the target, then (0,4,6) with the walls off, and finally the
        // target at 1 s with the walls back on.
        scene.Play(15);
        Near(new Vector3(0f, 3f, 3f), character.position);
        scene.Play(15);
        Near(new Vector3(0f, 6f, 6f), character.position);
        scene.Play(15);
        Near(new Vector3(0f, 4f, 6f), character.position);
        Assert.False(scene.wall.enabled);
        scene.Play(15);
        Near(target, character.position);
        Assert.True(scene.wall.enabled);
    }

    [Fact]
    public void ThreePhaseTurn_RidesBoxClimbsThenWalksOntoTarget() {
        scene.Play(1);
        Gruv.SetInactive(false);
        Transform box = new GameObject("Box").transform;
        box.position = new Vector3(0f, 0f, 2f);
        Vector3 target = new Vector3(0f, 3f, 4f);
        scene.gruv.SetRotatingToPos(target);
        scene.gruv.SetNewRotating(box);
        // The box is turned after SetNewRotating. 25 frames later the character is expected at
        // (0,2,2) facing -Y, the way 90° about X turns +Z.
        box.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        scene.Play(25);
        Near(new Vector3(0f, 2f, 2f), character.position);
        Near(new Vector3(0f, -1f, 0f), Facing());
        scene.Play(20);
        Assert.True(character.position.y > 2.1f && character.position.y < 2.9f);
        Near(new Vector3(0f, character.position.y, 2f), character.position);
        Assert.False(scene.wall.enabled);

        scene.Play(60);
        Assert.Null(character.parent);
        Near(target, character.position);
        Near(new Vector3(0f, 0f, 1f), Facing());
        Assert.True(scene.wall.enabled);
    }

    [Fact]
    public void Example_PlaysKeyLinesAndReportsUnreadableOnes() {
        // CameraScript keeps the first enabled camera as its instance, so this scene is closed
        // before Run builds its own.
        scene.Close();
        StringWriter output = new StringWriter();
        Program.Run(new StringReader("W 150\nW x\n- 30\n"), output);
        string[] lines = output.ToString().Split(Environment.NewLine);
        Assert.Equal("Land 0 is shown.", lines[0]);
        Assert.StartsWith("W 150: position (0.00, 0.00, 0.2", lines[1]);
        Assert.StartsWith("Can't read \"W x\"", lines[2]);
        Assert.StartsWith("- 30: position (0.00, 0.00, 0.2", lines[3]);
    }
}
