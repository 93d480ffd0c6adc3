/*
 * Per-target camera settings that CameraSmoothFollow copies in its Start.
 */
using UnityEngine;

public class CamStats : MonoBehaviour
{
    public float distance;
    public float height;
    public float rotationDamping;
    public float heightDamping;
}
