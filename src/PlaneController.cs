/*
 * Flies the player as a plane and runs its guns, camera aim, water effects and the timed change
 * into robot form. Each FixedUpdate first raycasts from the camera to place the crosshair and aim
 * both gun emitters at the hit point. It then calls MUpdate, which reads input for firing, yaw,
 * roll and pitch and applies forward force. RobotTransform starts a chain of Invoke calls at 2 and
 * 6 seconds, then 1 second more. That chain ends with this component disabled and the robot
 * components and controls switched on. OnEnable undoes the state changes made for the plane.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

public class PlaneController : MonoBehaviour
{
    public Animator dragonAnimator;
    public GameObject firePS;
    public float fireRate = 5f;
    public float missileRate = 2f;
    public float rotationSpeedH = 1f;
    public float rotationSpeedV = 1f;
    public float moveSpeed = 500f;
    public float tiltBackSpeed = 5f;
    public Transform planeBody;
    public GameObject planeBtn;
    public GameObject robotBtn;
    public GameObject robotControlles;
    public GameObject planeControlles;
    public GameObject crossHair;
    public Transform mainCam;
    public ParticleSystem[] bullets;
    public GameObject missile;
    public float tiltSpeedMesh = 5f;
    public float tiltBackSpeedMesh = 5f;
    public float missileSpeedAdjustment = 1f;
    public Slider planeSlider;
    public GameObject transformer;
    public GameObject[] disableControlles;
    public GameObject fireButton;
    public GameObject missileButton;
    public AudioSource fireAudio;
    public AudioSource flyAudio;
    public GameObject waterImage;
    public GameObject waterBubbles;
    public GameObject robotModeBtn;
    public RotateCam camScript;
    public AudioClip transformationsound;
    private ThirdPersonUserControl tpu;
    private ThirdPersonCharacter tpc;
    private PlayerController playerController;
    private Animator anime;
    private Rigidbody rb;
    private CapsuleCollider capsuleCollider;
    private bool airShooting;
    private ParticleSystem.EmissionModule bulletFireRate;
    /// <summary>
    /// Layer mask for the aiming raycast in FixedUpdate.
    /// </summary>
    private int layerMask = 513;
    private RaycastHit hit;
    private float h;
    private float v;
    private float forwardInput;
    private GameObject spawnedMissile;
    float nextFireTime;
    /// <summary>
    /// Set during the robot change. It blocks MUpdate and repeated RobotTransform calls, and only
    /// OnEnable clears it.
    /// </summary>
    bool transforming;
    private AudioSource myAudio;
    private bool underWater;
    public static bool isSharkMode;

    

    /// <summary>
    /// Components are cached on every enable, so re-entering plane mode also resets the
    /// transforming flag and the shark mode flag.
    /// </summary>
    void OnEnable()
    {
        tpu = GetComponent<ThirdPersonUserControl>();
        tpc = GetComponent<ThirdPersonCharacter>();
        playerController = GetComponent<PlayerController>();
        anime = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        myAudio = GetComponent<AudioSource>();
        transforming = false;
        EnableAllControlles();
        fireButton.GetComponent<Image>().enabled=false;
        flyAudio.Play();
        fireButton.SetActive(false);
        isSharkMode=false;
        SetFireValue();
    }

    void OnDisable()
    {
        flyAudio.Stop();
    }


    /// <summary>
    /// Maps the stored gun level to bullet damage on the first emitter only: 3 gives 8, 2 gives 6
    /// and 1 gives 5. Any other value, including the 0 that PlayerPrefs returns for a missing key,
    /// leaves the damage unchanged.
    /// </summary>
    void SetFireValue()
    {
        if(PlayerPrefs.GetInt("gunLevel")==3)
        {
            bullets[0].GetComponent<BulletScript>().damage=8;
        }
        else if(PlayerPrefs.GetInt("gunLevel")==2)
        {
            bullets[0].GetComponent<BulletScript>().damage=6;
        }
        else if(PlayerPrefs.GetInt("gunLevel")==1)
        {
            bullets[0].GetComponent<BulletScript>().damage=5;
        }
    }
    void MUpdate()
    {
        if(transforming)
            return;
        // Emitters and sound start only on the press edge and stop on release, because airShooting
        // tracks the held state.
        if(CrossPlatformInputManager.GetButton("FireBullets"))
        {
            if(!airShooting)
            {
                airShooting=true;
                bullets[0].Play();
                bullets[1].Play();
                bullets[0].GetComponent<AudioSource>().Play();
            }
        }
        else if(airShooting)
        {
            airShooting=false;
            bullets[0].Stop();
            bullets[1].Stop();
            bullets[0].GetComponent<AudioSource>().Stop();
            // Each emitter's first child is snapped back to its parent when firing stops.
            bullets[0].transform.GetChild(0).localPosition=Vector3.zero;
            bullets[1].transform.GetChild(0).localPosition=Vector3.zero;
        }
        h = CrossPlatformInputManager.GetAxis("Horizontal");
        // Only input beyond 0.8 turns and rolls the plane. Input between 0 and 0.8 does nothing,
        // and the roll also does not ease back.
        if(h!=0){
            if(h>0.8f){
                transform.eulerAngles=new Vector3(transform.eulerAngles.x,transform.eulerAngles.y+rotationSpeedH,0);
                planeBody.localEulerAngles=new Vector3(0,0,planeBody.localEulerAngles.z-tiltSpeedMesh);
                // ClampAngle reads the right roll as negative, so it is held within -30 to 0.
                planeBody.localEulerAngles=new Vector3(planeBody.localEulerAngles.x,planeBody.localEulerAngles.y,Mathf.Clamp(ClampAngle(planeBody.localEulerAngles.z-tiltSpeedMesh),-30,0));
            }
            else if(h<-0.8f){
                transform.eulerAngles=new Vector3(transform.eulerAngles.x,transform.eulerAngles.y-rotationSpeedH,0);
                planeBody.localEulerAngles=new Vector3(0,0,planeBody.localEulerAngles.z+tiltSpeedMesh);
                // Left roll stays between 0 and 30 degrees, so the raw 0 to 360 Euler value can be
                // clamped directly.
                planeBody.localEulerAngles=new Vector3(planeBody.localEulerAngles.x,planeBody.localEulerAngles.y,Mathf.Clamp(planeBody.localEulerAngles.z+tiltSpeedMesh,0,30));
            }
        }
        else{
            planeBody.localEulerAngles=new Vector3(0,0,Mathf.LerpAngle(planeBody.localEulerAngles.z,0,Time.deltaTime*tiltBackSpeedMesh));
        }
        v = CrossPlatformInputManager.GetAxis("Vertical");
        if(v!=0){
            if(v>0.8f){
                // ClampAngle turns 340 into -20, so pitch stays within about ±50 degrees. For
                // example, at 310 (read as -50) further downward input is ignored.
                if(ClampAngle(transform.eulerAngles.x)<50){
                    transform.eulerAngles=new Vector3(transform.eulerAngles.x+rotationSpeedV,transform.eulerAngles.y,0);
                }
            }
            else if(v<-0.8f){
                if(ClampAngle(transform.eulerAngles.x)>-50){
                    transform.eulerAngles=new Vector3(transform.eulerAngles.x-rotationSpeedV,transform.eulerAngles.y,0);
                }
            }
        }
        else{
            // With no vertical input, pitch and local roll both ease toward zero at tiltBackSpeed.
            transform.localEulerAngles=new Vector3(Mathf.LerpAngle(transform.localEulerAngles.x,0,Time.deltaTime*tiltBackSpeed),transform.localEulerAngles.y,Mathf.LerpAngle(transform.localEulerAngles.z,0,Time.deltaTime*tiltBackSpeed));
        }

        // Only positive throttle pushes the plane, and zero or negative throttle adds no force.
        // This runs from FixedUpdate, so Time.deltaTime is the fixed step.
        if(forwardInput>0)
            rb.AddForce(transform.forward*moveSpeed*forwardInput*Time.deltaTime,ForceMode.Acceleration);
        // The dragon animation plays faster with throttle: an input of 0.4 gives a speed of 1.0.
        dragonAnimator.speed=0.6f+forwardInput;
    }

    void FixedUpdate()
    {
        // The ray can reach 1000 units. When it hits nothing, the crosshair and gun aim keep their
        // last values.
        if(Physics.Raycast(mainCam.position,mainCam.forward, out hit,1000,layerMask))
        {
            crossHair.GetComponent<RectTransform>().position=mainCam.GetComponent<Camera>().WorldToScreenPoint(hit.point);
            if(bullets[0] && bullets[1])
            {
                bullets[0].transform.LookAt(hit.point);
                bullets[1].transform.LookAt(hit.point);
            }
        }
        // Called after aiming so that firing in the same step uses the updated gun direction.
        MUpdate();
    }

    void Update()
    {
        // The missile button starts and stops fireAudio on press and release, and no firing
        // happens here.
        if(CrossPlatformInputManager.GetButtonDown("FireMissile"))
        {
            fireAudio.Play();
        }
        else if(CrossPlatformInputManager.GetButtonUp("FireMissile"))
        {
            fireAudio.Stop();
        }
    }


    /// <summary>
    /// Plays the change sequence: controls and buttons are hidden, the transformer model is placed
    /// 0.8 below the plane, and the plane is frozen as kinematic. EnableBody follows at 2 seconds
    /// and ActuallTransform at 6 seconds.
    /// </summary>
    public void RobotTransform()
    {
        if(!transforming)
        {
            myAudio.PlayOneShot(transformationsound);
            camScript.StartRotation();
            transforming=true;
            DisableAllControlles();
            fireButton.SetActive(false);
            missileButton.SetActive(false);
            fireButton.GetComponent<ButtonHandler>().SetUpState();
            missileButton.GetComponent<ButtonHandler>().SetUpState();

            // Child 1 is treated as the plane model. The water triggers below check it to tell
            // whether plane mode is showing.
            transform.GetChild(1).gameObject.SetActive(false);
            transformer.transform.GetChild(0).gameObject.SetActive(false);
            transformer.transform.GetChild(1).gameObject.SetActive(false);
            
            transformer.transform.position=new Vector3(transform.position.x,transform.position.y-0.8f,transform.position.z);
            transformer.transform.rotation=transform.rotation;
            transformer.SetActive(true);
            transformer.GetComponent<Animator>().SetTrigger("Rev");
            planeSlider.value=0;
            myAudio.Play();
            rb.isKinematic=true;
            Invoke("EnableBody",2);
            Invoke("ActuallTransform",6);
        }
    }

    void EnableBody()
    {
        transformer.transform.GetChild(0).gameObject.SetActive(true);
        transformer.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Swaps to robot mode by enabling the third-person and player components and child 0. It also
    /// switches the camera follow scripts and levels the body to yaw only, then disables this
    /// component.
    /// </summary>
    void ActuallTransform(){

        isSharkMode=false;
        transformer.SetActive(false);
        tpc.enabled=true;
        tpu.enabled=true;
        playerController.enabled=true;
        transform.GetChild(0).gameObject.SetActive(true);
        anime.enabled=true;
        robotBtn.SetActive(false);
        playerController.EnablePlaneButton();
        planeControlles.SetActive(false);
        rb.interpolation=RigidbodyInterpolation.Interpolate;
        // A direction of 1 makes the capsule upright along Y, to suit the standing robot.
        capsuleCollider.direction=1;
        robotControlles.SetActive(true);
        playerController.crossHair.SetActive(false);
        mainCam.GetComponent<CameraSmoothFollow>().enabled=false;
        mainCam.GetComponent<UnityStandardAssets.Utility.SmoothFollow>().enabled=true;
        transform.eulerAngles=new Vector3(0,transform.eulerAngles.y,0);
        enabled=false;
        // Gravity and physics come back one second after the swap, once the upright capsule is
        // set.
        Invoke("ChangeCapsule",1);
        
    }
    void ChangeCapsule()
    {
        rb.useGravity=true;
        rb.isKinematic=false;
    }
    /// <summary>
    /// Stores the throttle, and MUpdate applies it on the next fixed step.
    /// </summary>
    public void PlaneForward(float inputValue)
    {
        forwardInput=inputValue;
    }


    void OnTriggerStay(Collider other)
    {
        if(other.CompareTag("water"))
        {
            underWater=true;
        }
        if(other.CompareTag("seabound"))
        {
            if(rb)
            {
                Debug.Log("in");
            }
            // Inside the sea bounds the view reaches 350 units and the underwater overlay and
            // bubbles show. The robot button is hidden while the plane model is active.
            Camera.main.farClipPlane=350;
            waterBubbles.SetActive(true);
            waterImage.SetActive(true);
            if(transform.GetChild(1).gameObject.activeInHierarchy)
            {
                robotModeBtn.SetActive(false);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.CompareTag("water"))
        {
            underWater=false;
        }
        if(other.CompareTag("seabound"))
        {
            if(rb)
            {
                // Leaving the sea bounds cuts the far clip back to 50 and restores the robot
                // button in plane mode.
                Camera.main.farClipPlane=50;
            }
            waterBubbles.SetActive(false);
            waterImage.SetActive(false);
            if(transform.GetChild(1).gameObject.activeInHierarchy)
            {
                robotModeBtn.SetActive(true);
            }
            Debug.Log("out");
        }
    }

    public void EnableRobotButton()
    {
        // The robot button reappears two seconds after this call.
        Invoke("Enable",2);
    }
    void Enable()
    {
        robotBtn.SetActive(true);
    }

    void DisableAllControlles()
    {
        foreach (var item in disableControlles)
        {
            item.SetActive(false);
        }
    }

    void EnableAllControlles()
    {
        foreach (var item in disableControlles)
        {
            item.SetActive(true);
        }
    }


    /// <summary>
    /// Maps a 0 to 360 Euler angle to a signed one for values above 270. For example, 350 becomes
    /// -10, while 30 stays 30.
    /// </summary>
    float ClampAngle(float angle)
    {
        angle = Mathf.Abs(angle);
        if(angle>270)
        {
            angle-=360;
            return angle;
        }
        else
        {
            return angle;
        }
    }
}
