/*
 * Drives the player character through intro, sleeping, moving and inactive states. Input from
 * Inputs.horizontal and Inputs.vertical wakes it up and then walks it relative to the camera.
 * While moving, Update runs one of three modes in priority order: a timed sequence on a box it is
 * parented to, a curve-driven jump up and back down, or free walking through the
 * CharacterController. SetRotatingToPos must be called before SetRotating or SetNewRotating,
 * because both read rotatingToPos. Start also picks the active level from PlayerPrefs and enables
 * its entry in lands.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Gruv : MonoBehaviour {
    public float movementSpeed;
    public float movementSpeedBlend = 1f;
    public float turningSpeed = 1f;
    public float speedDamp = 0.2f;
    [Range(0f, 1f)]
    public float footstepsVolume = 1f;
    [Range(0f, 3f)]
    public float footstepsPitch = 1f;

    /// <summary>
    /// Seconds elapsed in the current jump blend. SetRotating and ReturnToGround reset it to 0.
    /// </summary>
    private float blendTime;


    private enum States {
        intro,
        sleeping,
        moving,
        inactive
    }
    private States state;
    public Key key;
    private ModelHolder model;
    private CharacterController physics;
    
    public float wakeUpDuration = 2f;
    [System.Serializable]
    public class BlendValues {
        public AnimationCurve blendCurve;
        public AnimationCurve blendCurveY;
        public float duration = 0.5f;
    }
    public Transform atRotationNode;
    public BlendValues blendUp;
    public BlendValues blendDown;

    private Vector3 fromPos;
    private Vector3 toPos;
    private Vector3 rotatingToPos;

    private float currentSpeed = 0f;

    private bool isRotating = false;
    private bool isReturningBack = false;
    /// <summary>
    /// Null until movement input starts the wake-up; after that it holds the time at which sleeping
    /// switches to moving.
    /// </summary>
    private float? wakeUpAt;
    private bool isNewRotating;
    private bool rotIsWalkingUp;
    private bool rotIsWalkingFoward;
    /// <summary>
    /// Added to rotatingToPos to get the peak of the jump. The default raises the peak 4 units
    /// above the target.
    /// </summary>
    public Vector3 rotationPositionOffset = new Vector3(0f, 4f, 0f);

    private Vector3 rotTopPos;
    private Vector3 rotBotPos;

    private Quaternion rotFromRotation;
    private Quaternion rotToRotation;

    /// <summary>
    /// Static methods go through this reference, so they need an enabled Gruv.
    /// </summary>
    public static Gruv instance { get; private set; }

    private float timeToStopWaiting;

    private bool isBlending {
        get {
            return isRotating || isReturningBack;
        }
    }

    private Vector3 velocity = Vector3.zero;

    public AudioSource footsteps;

    public Transform keyNode;
    public Vector3 startRotation;
    public GameObject[] lands;

    public float waitUnderRot = 0.5f;

    private float rotDuration = 0f;
    public float timeWalkingUp = 0.5f;
    public float timeWalkingForward = 0.5f;

    private void OnEnable() {
        physics = GetComponent<CharacterController>();
        model = GetComponent<ModelHolder>();
        // Only the first enabled Gruv registers; later ones leave instance unchanged.
        if (instance == null) {
            instance = this;
        }
    }

    // Use this for initialization
    void Start() {
        transform.rotation = Quaternion.Euler(startRotation);
        state = States.sleeping;
        // TotalLevel follows the lands array length at each start.
        PlayerPrefs.SetInt("TotalLevel", lands.Length);
        // For example, with 3 lands a stored CurrentLevel of 3 is reset to 0, so the index below
        // stays in range.
        if (!PlayerPrefs.HasKey("CurrentLevel") || PlayerPrefs.GetInt("CurrentLevel") >= PlayerPrefs.GetInt("TotalLevel")) {
            PlayerPrefs.SetInt("CurrentLevel", 0);
        }
        lands[PlayerPrefs.GetInt("CurrentLevel")].SetActive(true);
    }

    private void OnDisable() {
        if (instance == this) {
            instance = null;
        }
    }

    // Update is called once per frame
    void Update() {
        bool walking = false;
        Vector3 move = new Vector3(Inputs.horizontal.output, 0f, Inputs.vertical.output);
        if(state == States.intro) {

        } else if (state == States.sleeping) {
            if (wakeUpAt == null) {
                // Input with magnitude 0.2 or less is ignored as too small.
                if (move.magnitude > 0.2f) {
                    wakeUpAt = Time.time + wakeUpDuration;
                    model.animator.SetTrigger("WakeUp");
                    AudioManager.PlaySound("WakeUp");
                }
            } else {
                // Input is ignored until wakeUpDuration seconds after the trigger.
                if (Time.time >= wakeUpAt.Value) {
                    state = States.moving;
                    wakeUpAt = null;
                }
            }
        } else if (state == States.inactive) {
            model.animator.SetFloat("Speed", 0f);
        } else if (state == States.moving) {
            if (!footsteps.isPlaying) {
                footsteps.Play();
            }
            // The box sequence runs in three phases: waiting until timeToStopWaiting, walking
            // straight up, then walking to rotatingToPos while turning.
            if (isNewRotating) {
                if (rotIsWalkingUp) {
                    rotDuration += Time.deltaTime;
                    model.animator.SetFloat("Speed", 1f, speedDamp, Time.deltaTime);
                    // Progress is rotDuration over timeWalkingUp. For example, 0.25 s of 0.5 s
                    // puts it halfway. Lerp clamps past 1, so overshooting the last frame stays at
                    // the top.
                    transform.position = Vector3.Lerp(rotBotPos, rotTopPos, rotDuration / timeWalkingUp);
                    if (rotDuration > timeWalkingUp) {
                        rotDuration = 0f;
                        rotIsWalkingUp = false;
                        rotIsWalkingFoward = true;
                    }
                } else if (rotIsWalkingFoward) {
                    model.animator.SetFloat("Speed", 1f, speedDamp, Time.deltaTime);
                    rotDuration += Time.deltaTime;
                    transform.position = Vector3.Lerp(rotTopPos, rotatingToPos, rotDuration / timeWalkingForward);
                    transform.rotation = Quaternion.Slerp(rotFromRotation, rotToRotation, rotDuration / timeWalkingForward);
                    if (rotDuration > timeWalkingForward) {
                        // Clearing the parent and then restoring the saved world pose keeps the
                        // character where the box left it.
                        Quaternion worldRotation = transform.rotation;
                        Vector3 worldPosition = transform.position;
                        transform.parent = null;
                        transform.rotation = worldRotation;
                        transform.position = worldPosition;
                        rotDuration = 0f;
                        rotIsWalkingFoward = false;
                        isNewRotating = false;
                        Edge.SetCanDisableIgnore();
                        // Snapping to the exact target removes any leftover from the last partial
                        // slerp.
                        transform.rotation = rotToRotation;
                    }
                } else {
                    model.animator.SetFloat("Speed", 0f, speedDamp, Time.deltaTime);
                    if (Time.time > timeToStopWaiting) {
                        // The top point is the current position raised to the target's height, so
                        // the climb is purely vertical before the forward walk.
                        rotBotPos = transform.position;
                        rotTopPos = rotBotPos;
                        rotTopPos.y = rotatingToPos.y;
                        rotIsWalkingUp = true;
                        rotFromRotation = transform.rotation;
                    }
                   
                }
            } else if (isBlending) {
                model.animator.SetFloat("Speed", 0f);
                blendTime += Time.deltaTime;
                // blendUp drives the rise after SetRotating; blendDown drives the descent started
                // by ReturnToGround.
                BlendValues blendValue = isRotating ? blendUp : blendDown;
                float duration = blendValue.duration;
                AnimationCurve curveX = blendValue.blendCurve;
                AnimationCurve curveY = blendValue.blendCurveY;
                // X and Z share one curve while Y uses its own, so height can progress on a
                // different profile from horizontal travel.
                AnimationCurve curveZ = blendValue.blendCurve;
                float x = curveX.Evaluate(blendTime / duration);
                float y = curveY.Evaluate(blendTime / duration);
                float z = curveZ.Evaluate(blendTime / duration);

                Vector3 newPos = Vector3.zero;
                newPos.x = Mathf.Lerp(fromPos.x, toPos.x, x);
                newPos.y = Mathf.Lerp(fromPos.y, toPos.y, y);
                newPos.z = Mathf.Lerp(fromPos.z, toPos.z, z);
                
                transform.position = newPos;
                // The blend ends once its duration has passed.
                if (blendTime >= duration) {
                    transform.position = toPos;
                    if(isRotating) {
                        // Reaching the peak immediately starts the descent toward rotatingToPos.
                        ReturnToGround();
                    } else if (isReturningBack) {
                        isReturningBack = false;
                        Edge.SetCanDisableIgnore();
                    }
                }

            } else {
                move *= movementSpeed;

                // The input is rotated into world space by the camera's direction transform, so
                // "forward" follows the camera.
                move = CameraScript.instance.direction.TransformDirection(move);

                if (move.magnitude > 0.2f) {
                    // Dividing by the square root of 2 (about 1.414) normalises speed. For
                    // example, with movementSpeed 1, full diagonal input gives 1.414 / 1.414 = 1,
                    // and one full axis gives about 0.707.
                    float newTargetSpeed = move.magnitude / Vector2.one.magnitude;
                    newTargetSpeed = Mathf.Clamp01(newTargetSpeed);
                    walking = true;
                    // Speed eases toward the target by a fraction of Time.deltaTime ×
                    // movementSpeedBlend each frame, so starts are gradual.
                    currentSpeed = Mathf.Lerp(currentSpeed, newTargetSpeed, Time.deltaTime * movementSpeedBlend);

                    model.animator.SetFloat("Speed", currentSpeed, speedDamp, Time.deltaTime);

                    // Scaling by currentSpeed again makes the actual displacement ramp up along
                    // with the animation.
                    move *= currentSpeed;

                    footsteps.volume = currentSpeed * footstepsVolume;
                    footsteps.pitch = footstepsPitch;

                    Quaternion newRotation = transform.rotation;
                    if (move.magnitude > 0.2f) {
                        // The character turns to face opposite the move vector, eased by
                        // turningSpeed.
                        Quaternion toRotation = Quaternion.LookRotation(-move.normalized, Vector3.up);
                        newRotation = Quaternion.Slerp(newRotation, toRotation, Time.deltaTime * turningSpeed);
                        transform.rotation = newRotation;
                    }
                } else {
                    model.animator.SetFloat("Speed", Mathf.Clamp01(move.magnitude), speedDamp, Time.deltaTime);
                    currentSpeed = 0f;
                    move = Vector3.zero;
                }

                // The displacement is per frame, so it is scaled by Time.deltaTime. No gravity is
                // added here.
                physics.Move(move * Time.deltaTime);

            }
        }

        // Footsteps keep playing and are muted by volume rather than stopped.
        if (!walking) {
            footsteps.volume = 0f;
        }

        

    }


    /// <summary>
    /// Only leaves intro; any other state is kept.
    /// </summary>
    public static void SetIntroOver() {
        if(instance.state == States.intro) {
            instance.state = States.sleeping;
        }
    }


    /// <summary>
    /// Passing false jumps straight to moving from any state, skipping the wake-up.
    /// </summary>
    public static void SetInactive(bool inactive) {
        instance.state = inactive ? States.inactive: States.moving;
    }

    /// <summary>
    /// Starts the box sequence. The character is parented to the box with its world pose unchanged,
    /// and Edge ignoring stays on until the forward walk ends. The rotation at this moment becomes
    /// the rotation it turns back to when it steps off.
    /// </summary>
    public void SetNewRotating(Transform box) {
        isNewRotating = true;

        rotIsWalkingUp = false;
        rotIsWalkingFoward = false;

        Vector3 currentPos = transform.position;
        Quaternion currentRot = transform.rotation;
        
        rotToRotation = currentRot;

        transform.parent = box;
        transform.position = currentPos;
        transform.rotation = currentRot;


        Edge.SetIgnore();
        timeToStopWaiting = Time.time + waitUnderRot;
    }

    /// <summary>
    /// Starts the jump from the current position to rotatingToPos plus rotationPositionOffset. Edge
    /// ignoring stays on until the descent finishes.
    /// </summary>
    public void SetRotating() {
        isRotating = true;

        fromPos = transform.position;
        toPos = rotatingToPos + rotationPositionOffset;

        blendTime = 0f;

        Edge.SetIgnore();
        model.animator.SetTrigger("Jump");
    }

    public void SetRotatingToPos(Vector3 pos) {
        rotatingToPos = pos;
    }

    /// <summary>
    /// Turns the finished rise into a descent from the peak to rotatingToPos, restarting the blend
    /// clock.
    /// </summary>
    private void ReturnToGround() {
        isRotating = false;
        isReturningBack = true;
        blendTime = 0f;
        fromPos = toPos;
        toPos = rotatingToPos;
    }
}
