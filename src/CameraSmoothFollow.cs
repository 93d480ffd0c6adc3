/*
 * Eases the camera toward a point behind or ahead of the target each physics step and turns it to
 * face the target. Distance, height and damping come from the target's CamStats, overwriting
 * inspector values.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 3.0f;
    public float height = 3.0f;
    public float damping = 5.0f;
    public bool smoothRotation = true;
    public bool followBehind = true;
    public float rotationDamping = 10.0f;
    CamStats followStats;

    void Start() {
        followStats = target.GetComponent<CamStats>();
        distance = followStats.distance;
        height = followStats.height;
        damping = followStats.heightDamping;
        rotationDamping = followStats.rotationDamping;
    }
    
    void FixedUpdate () {
        Vector3 wantedPosition;
        if(followBehind) wantedPosition = target.TransformPoint(0, height, -distance);
        else wantedPosition = target.TransformPoint(0, height, distance);
	    
        // Each step closes deltaTime*damping of the gap: with damping 5 and a 0.02 s step, that is
        // 10%.
        transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);

        if (smoothRotation) 
        {
            Quaternion wantedRotation = Quaternion.LookRotation (target.position - transform.position, target.up);
            transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
        }
        else 
            transform.LookAt (target, target.up);
        
        
        RaycastHit hit;
        // If Default-layer geometry (mask 1) lies between target and wanted spot, the camera is
        // pulled to the hit point, in front of the obstacle.
        if (Physics.Linecast(target.position, wantedPosition, out hit, 1))
        {
            transform.position = hit.point;
        }
    }
}
