/*
 * Turns two transforms from pointer drags: horizontal movement yaws objectToRotateH about the Y
 * axis and vertical movement pitches objectToRotateV within minOrbitY..maxOrbitY. Start seeds the
 * stored angles from the current rotations, so the first drag continues from the scene's pose
 * instead of snapping to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchAim : MonoBehaviour
{

	public Transform objectToRotateH;
	public Transform objectToRotateV;

	public float minOrbitY = -20f;
	public float maxOrbitY = 80f;

	public float orbitXSpeed = 10.0f;
	public float orbitYSpeed = 10.0f;
	public float smoothing = 0.02f;

	private float orbitX = 0.0f;
	private float orbitY = 0.0f;

	private Vector3 orbitPosition;
	private Quaternion orbitRotationH;
	private Vector3 orbitRotationV; 


	void Start ()
	{
		Application.targetFrameRate = 60;
		orbitX = objectToRotateH.localEulerAngles.y;
		orbitY = objectToRotateV.localEulerAngles.x;
		// An upward pitch reads as an angle near 360; it is taken as negative for the clamp.
		if (orbitY > 180f) orbitY -= 360f;
	}

    public void OnDrag(BaseEventData data)
    {
		PointerEventData ped = data as PointerEventData;
		// Drag is scaled by smoothing: a 50-pixel move at 0.02 turns one degree.
		orbitX = orbitX + ped.delta.x * smoothing;	
		// Dragging upward lowers orbitY.
		orbitY = orbitY + ped.delta.y * -1f * smoothing;	

		orbitY = Mathf.Clamp (orbitY, minOrbitY, maxOrbitY);

		orbitRotationH = Quaternion.Euler(0.0f, orbitX, 0.0f);
		objectToRotateH.rotation = orbitRotationH;

		// Only pitch is replaced; the current world yaw and roll are kept.
		orbitRotationV = new Vector3 (orbitY, objectToRotateV.eulerAngles.y, objectToRotateV.eulerAngles.z);
		objectToRotateV.eulerAngles = orbitRotationV;
    }
}
