using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On each wall collider that keeps the character on its platform. The walls are turned off while the
/// character is carried through a platform turn.
/// </summary>
public class Edge : MonoBehaviour {
    private static readonly List<Edge> edges = new List<Edge>();
    private Collider wall;

    private void OnEnable() {
        wall = GetComponent<Collider>();
        edges.Add(this);
    }

    private void OnDisable() {
        edges.Remove(this);
    }

    public static void SetIgnore() {
        foreach (Edge edge in edges) {
            edge.wall.enabled = false;
        }
    }

    public static void SetCanDisableIgnore() {
        foreach (Edge edge in edges) {
            edge.wall.enabled = true;
        }
    }
}
