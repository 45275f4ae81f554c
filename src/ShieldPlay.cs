/*
 * Declares an empty component with no behaviour of its own.
 */
using UnityEngine;
using mulova;

public class ShieldPlay : MonoBehaviour {

}
