/*
 * Exposes a Dialog GameObject reference, assigned in the Unity inspector.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour {
    [SerializeField]
    public GameObject Dialog;
}
