/*
 * Raises the engine sound's pitch with the rigidbody's speed above 2 and swaps to an idle sound
 * object below that speed.
 */
using UnityEngine;

public class CarSound : MonoBehaviour
{
    public GameObject idleAudio;
    AudioSource myAudio;
    float pitch;
    public Rigidbody rb;
    void Start()
    {
        myAudio = GetComponent<AudioSource>();   
    }

    // Update is called once per frame
    void Update()
    {
        if(rb.velocity.magnitude > 2)
        {
        // At speed 20 the pitch is 1 + 20*0.6/20 = 1.6.
        myAudio.pitch = 1+ rb.velocity.magnitude*0.6f / 20.0f;
        myAudio.mute = false;
        idleAudio.SetActive(false);
        }
        else
        {
           idleAudio.SetActive(true);
           myAudio.mute = true;
        }
       
    }
}
