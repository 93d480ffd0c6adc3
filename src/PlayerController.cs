using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Utility;

/// <summary>
/// Robot mode of the player; the plane button turns the robot back into the plane, undoing what
/// PlaneController.ActuallTransform did.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public GameObject crossHair;
    private PlaneController plane;

    void Awake()
    {
        plane = GetComponent<PlaneController>();
    }

    public void EnablePlaneButton()
    {
        Invoke("Enable", 2);
    }

    void Enable()
    {
        plane.planeBtn.SetActive(true);
    }

    /// <summary>
    /// The plane button's handler; PlaneController's OnEnable restores the rest of plane mode.
    /// </summary>
    public void PlaneTransform()
    {
        plane.planeBtn.SetActive(false);
        GetComponent<ThirdPersonCharacter>().enabled = false;
        GetComponent<ThirdPersonUserControl>().enabled = false;
        enabled = false;
        plane.robotControlles.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(true);
        plane.planeControlles.SetActive(true);
        crossHair.SetActive(true);
        plane.mainCam.GetComponent<SmoothFollow>().enabled = false;
        plane.mainCam.GetComponent<CameraSmoothFollow>().enabled = true;
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.useGravity = false;
        rb.velocity = Vector3.zero;
        plane.enabled = true;
        plane.EnableRobotButton();
    }
}
