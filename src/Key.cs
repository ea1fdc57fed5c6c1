using UnityEngine;

/// <summary>
/// A level's key; the character holds one.
/// </summary>
public class Key : MonoBehaviour {
}
