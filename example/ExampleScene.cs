using UnityEngine;

/// <summary>
/// The example's scene, made of the game's own classes as the engine would load it: the Inputs object
/// first, the camera and its direction node, the sounds, two lands, a platform wall and the character.
/// </summary>
public class ExampleScene {
    public const float frameTime = 1f / 60f;
    public readonly Transform cameraDirection;
    public readonly GameObject[] lands;
    public readonly Collider wall;
    public readonly Animator animator;
    public readonly Gruv gruv;
    private readonly GameObject[] withBehaviours;

    public ExampleScene() {
        GameObject inputs = new GameObject("Inputs");
        inputs.AddComponent<Inputs>();

        GameObject camera = new GameObject("Camera");
        cameraDirection = new GameObject("Direction").transform;
        cameraDirection.parent = camera.transform;
        camera.AddComponent<CameraScript>().direction = cameraDirection;

        GameObject audio = new GameObject("Audio");
        audio.AddComponent<AudioManager>().sounds = new[] { new GameObject("WakeUp").AddComponent<AudioSource>() };

        lands = new[] { new GameObject("Land 0"), new GameObject("Land 1") };
        foreach (GameObject land in lands) {
            land.SetActive(false);
        }

        GameObject edge = new GameObject("Edge");
        wall = edge.AddComponent<Collider>();
        edge.AddComponent<Edge>();

        GameObject character = new GameObject("Gruv");
        character.AddComponent<CharacterController>();
        animator = character.AddComponent<Animator>();
        character.AddComponent<ModelHolder>().animator = animator;
        AudioSource footsteps = character.AddComponent<AudioSource>();
        gruv = character.AddComponent<Gruv>();
        gruv.footsteps = footsteps;
        gruv.movementSpeed = 2f;
        gruv.lands = lands;
        AnimationCurve linear = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        gruv.blendUp = new Gruv.BlendValues { blendCurve = linear, blendCurveY = linear };
        gruv.blendDown = new Gruv.BlendValues { blendCurve = linear, blendCurveY = linear };

        withBehaviours = new[] { inputs, camera, audio, edge, character };
    }

    public void Play(int frames) {
        for (int i = 0; i < frames; i++) {
            MonoBehaviour.PlayFrame(frameTime);
        }
    }

    /// <summary>
    /// Switches the scene off, which clears the statics its behaviours set.
    /// </summary>
    public void Close() {
        foreach (GameObject gameObject in withBehaviours) {
            gameObject.SetActive(false);
        }
    }
}
