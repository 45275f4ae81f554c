/*
 * An empty behaviour whose RequireComponent makes Unity add a Camera to its object.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PreviewCamera : MonoBehaviour {
}
