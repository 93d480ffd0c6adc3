/*
 * Orbits the camera around its target. StartRotation saves the camera's offset from the target,
 * and Update turns that offset about the vertical axis by speed degrees a second while facing the
 * target. After 6 seconds it stops: 60 × 6 = 360 degrees, one full turn.
 */
using UnityEngine;

/// <summary>
/// Turns the camera once around the player during the robot transformation's 6 seconds.
/// </summary>
public class RotateCam : MonoBehaviour
{
    public Transform target;
    public float speed = 60f;
    private Vector3 offset;
    private float angle;
    private bool rotating;

    public void StartRotation()
    {
        offset = transform.position - target.position;
        angle = 0;
        rotating = true;
        Invoke("StopRotation", 6);
    }

    void StopRotation()
    {
        rotating = false;
    }

    void Update()
    {
        if (rotating)
        {
            angle += speed * Time.deltaTime;
            transform.position = target.position + Quaternion.Euler(0, angle, 0) * offset;
            transform.LookAt(target);
        }
    }
}
