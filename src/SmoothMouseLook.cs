/*
 * Carries originalRotation, which is checked against the chosen spawn point's angles.
 */
using UnityEngine;

public class SmoothMouseLook : MonoBehaviour
{
    public Quaternion originalRotation;
}
