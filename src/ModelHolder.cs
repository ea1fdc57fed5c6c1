using UnityEngine;

/// <summary>
/// Holds the animator of the character's model.
/// </summary>
public class ModelHolder : MonoBehaviour {
    public Animator animator;
}
